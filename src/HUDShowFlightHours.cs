/*
 * Formats two second counts as clock text for the flight-hours label: updateFlightHours converts
 * each to whole minutes, and getClock turns minutes into text.
 */
using UnityEngine;
using TMPro;

#pragma warning disable 108

public class HUDShowFlightHours : MonoBehaviour {

    public TextMeshProUGUI textHours;

	void Start () {
	}

    public void updateFlightHours(float totalHours, float timeOfThisFlight) {
        // Ten extra seconds are added to this flight before display.
        timeOfThisFlight += 10;

        string totalClock = getClock((int)totalHours / 60);
        string flightClock = getClock((int)timeOfThisFlight / 60);

        textHours.text = "FLIGHT HOURS TOTAL: " + totalClock + "  IN THIS FLIGHT: " + flightClock;
    }

    /// <summary>
    /// Under an hour gives e.g. "45 MIN"; otherwise zero-padded hours and minutes, so 125 gives
    /// "02:05".
    /// </summary>
    public string getClock(int totalMinutes) {
        int hours = totalMinutes / 60;
        int min = totalMinutes - (hours * 60);

        if (hours <= 0) return min + " MIN";

        string hours_s = hours < 10 ? "0" + hours : "" + hours;
        string min_s = min < 10 ? "0" + min : "" + min;
        return hours_s + ":" + min_s;
    }
}
