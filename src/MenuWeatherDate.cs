/*
 * Runs a date picker built from three snapping scroll lists for month, day and year, where year
 * page 0 is 1950. On enable, InitDate reads the stored sky date, clamps the year to 1950–2050,
 * sets each list's starting page, shows the date and pushes it to the sky cycle. ChangeTotalDays
 * hides day pages past the selected month's length. SaveDate turns the selected pages back into a
 * date and writes it to the sky cycle and the game config.
 */
using System;
using UnityEngine;
using TMPro;
using UnityEngine.UI.Extensions;

public class MenuWeatherDate : MonoBehaviour {
    public TextMeshProUGUI dateText;
    public VerticalScrollSnap monthScrollSnap, dayScrollSnap, yearScrollSnap;

    /// <summary>
    /// Days per month in a common year, with January at index 0; February at index 1 gains a day in
    /// leap years in ChangeTotalDays.
    /// </summary>
    int[] days = new int[12] { 31, 28, 31, 30, 31, 30, 31, 31, 30, 31, 30, 31 };
    TOD_Sky skybox;
    int month, day, year;

    /// <summary>
    /// Uses the Gregorian rule: 2024 and 2000 are leap years, 1900 is not.
    /// </summary>
    bool CheckLeap(int year) {
        if (year % 4 == 0) {
            if (year % 100 != 0 || year % 400 == 0) {
                return true;
            }
        }

        return false;
    }

    public void ChangeTotalDays() {      
        int month = monthScrollSnap._currentPage;
        // Example: month page 1 (February) with year page 50 gives year 2000, which is leap, so 29
        // days.
        int daysInMonth = month != 1 ? days[month] : CheckLeap(yearScrollSnap._currentPage + 1950) ? days[month] + 1 : days[month]; 
        // If the day list already has that many pages, the layout is left untouched.
        if (dayScrollSnap.ChildObjects.Length == daysInMonth) {
            return;
        }

        for (int i = 0; i < dayScrollSnap._screensContainer.childCount; i++) {
            dayScrollSnap._screensContainer.GetChild(i).gameObject.SetActive(i < daysInMonth);
        }

        // Once pages are toggled, the snap re-reads its active children, then rebuilds its layout
        // and current page, so only the remaining days can be chosen.
        dayScrollSnap.InitialiseChildObjectsFromScene(true);
        dayScrollSnap.UpdateLayout(true);
        dayScrollSnap.ForcePageUpdate();
    }

    public void SaveDate() {
        day = dayScrollSnap._currentPage + 1;
        month = monthScrollSnap._currentPage + 1;
        year = yearScrollSnap._currentPage + 1950;
        DateTime date = new DateTime(year, month, day);
        dateText.text = date.GetDateTimeFormats()[7];
        skybox.Cycle.Day = day;
        skybox.Cycle.Month = month;
        skybox.Cycle.Year = year;

        GameManager.MenuConfigs.SkyDay = day;
        GameManager.MenuConfigs.SkyMonth = month;
        GameManager.MenuConfigs.SkyYear = year;
    }

    private void Awake() {
        skybox = FindObjectOfType<TOD_Sky>();
    }

    void OnEnable() {
        InitDate();
    }

    public void InitDate() {
        day = GameManager.MenuConfigs.SkyDay;
        month = GameManager.MenuConfigs.SkyMonth;
        year = GameManager.MenuConfigs.SkyYear;

        if (year < 1950) {
            year = 1950;
        } else if (year > 2050) {
            year = 2050;
        }

        // Pages are zero-based, so day 1 is page 0 and 1950 is year page 0.
        dayScrollSnap.StartingScreen = day - 1;
        monthScrollSnap.StartingScreen = month - 1;
        yearScrollSnap.StartingScreen = year - 1950;

        DateTime date = new DateTime(year, month, day);
        dateText.text = date.GetDateTimeFormats()[7];

        skybox.Cycle.Day = day;
        skybox.Cycle.Month = month;
        skybox.Cycle.Year = year;
    }
}
