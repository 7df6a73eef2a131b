/*
 * Turns a 0–24 hour slider into a 12-hour clock label and passes the raw slider value to the sky
 * cycle's hour. On enable, InitHour loads the stored hour into the slider and shows it. While
 * InitHour runs, a flag makes ChangeTime return at once. Each later ChangeTime call updates the
 * label and sky and stores the value in the game config.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;
public class MenuWeatherTime : MonoBehaviour {
    public Slider timeSlider;
    public TextMeshProUGUI timeText;
    TOD_Sky skydome;
    int hour;
    int minute;
    string amPm;
    bool initializing;

    private void Awake() {
        skydome = GameObject.FindObjectOfType<TOD_Sky>();
    }

    void OnEnable() {
        InitHour();
    }

    public void InitHour() {
        initializing = true;
        timeSlider.value = GameManager.MenuConfigs.SkyHour;
        hour = (int)timeSlider.value;
        // A value of 24 counts as midnight with no minutes.
        hour = hour == 24 ? 0 : hour;
        float hourFraction = timeSlider.value == 24 ? 0 : timeSlider.value - hour;
        // Example: 13.75 gives hour 13, fraction 0.75 and minute 45, shown below as 1:45 PM.
        minute = Mathf.FloorToInt(hourFraction * 60);
        // Hour 0 shows as 12 AM, hour 12 as 12 PM, and hours 13–23 drop by 12.
        if (hour >= 0 && hour < 1) {
            amPm = "AM";
            hour = 12;
        }
        else if (hour >= 1 && hour < 12) {
            amPm = "AM";
        }
        else if (hour >= 12 && hour < 13) {
            amPm = "PM";
            hour = 12;
        }
        else if (hour >= 13) {
            amPm = "PM";
            hour -= 12;
        }

        skydome.Cycle.Hour = timeSlider.value;
        timeText.text = hour + ":" + (minute.ToString()).PadLeft(2, '0') + "\n" + amPm;
        initializing = false;
    }

    public void ChangeTime() {
        if (initializing) {
            return;
        }

        hour = (int)timeSlider.value;
        hour = hour == 24 ? 0 : hour;
        float hourFraction = timeSlider.value == 24 ? 0 : timeSlider.value - hour;
        // Example: a fraction of 0.5 gives 3000, and integer division by 100 leaves 30 minutes.
        minute = (int)(hourFraction * 100 * 60) / 100;

        if (hour >= 0 && hour < 1) {
            amPm = "AM";
            hour = 12;
        }
        else if (hour >= 1 && hour < 12) {
            amPm = "AM";
        }
        else if (hour >= 12 && hour < 13) {
            amPm = "PM";
            hour = 12;
        }
        else if (hour >= 13) {
            amPm = "PM";
            hour -= 12;
        }

        skydome.Cycle.Hour = timeSlider.value;
        timeText.text = hour + ":" + (minute.ToString()).PadLeft(2, '0') + "\n" + amPm;

        GameManager.MenuConfigs.SkyHour = timeSlider.value;
    }
}
