/*
 * Scrolls a compass ruler and readout with the aircraft heading and manages one marker per airport
 * that has runways. AwakeCustom must run first: it records the ruler's width and resting position
 * and spawns the markers. Each LateUpdateCustom then writes the three-digit heading, shifts the
 * ruler, and updates the markers in two passes, because every marker's opacity depends on the
 * largest distance among them all.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;
using TMPro;

#pragma warning disable 108

public class HUDRuller : MonoBehaviour {

    public TextMeshProUGUI txtCompass;
    public RectTransform ruller;
    public GameObject airportIconPrefab;

    private TGAircraft aircraft;
    private Vector2 firstPositionRuller, desloc;
    private float rullerWidth, offset;
    private List<HUDRulerAirport> airportIcons;
    
    private int previousAngle = -1;

    /// <summary>
    /// Cycles every ruler child inactive and back active, leaving all of them active.
    /// </summary>
    void Start () {
        for (int i = 0; i < ruller.childCount; ++i)
        {
            ruller.GetChild(i).gameObject.SetActive(false);
            ruller.GetChild(i).gameObject.SetActive(true);
        }
    }

    public void AwakeCustom(TGAircraft aircraft, AirportInfo[] airports) {
        this.aircraft = aircraft;

        rullerWidth = ruller.sizeDelta.x;
        firstPositionRuller = Vector2.zero;
        desloc = Vector2.zero;

        firstPositionRuller = ruller.anchoredPosition;
        offset = 0;

        airportIcons = new List<HUDRulerAirport>();
        for (int i = 0; i < airports.Length; i++) {
            if (airports[i].runways.Length == 0) continue;

            HUDRulerAirport airportBehaviour = Instantiate(airportIconPrefab).GetComponent<HUDRulerAirport>();
            airportBehaviour.AwakeCustom(airports[i].transform);
            // Markers go under the ruler's grandparent with local values kept, so they do not move
            // when the ruler scrolls.
            airportBehaviour.transform.SetParent(ruller.parent.parent, false);
            airportIcons.Add(airportBehaviour);
        }
    }

    public void LateUpdateCustom() {
        float headingDegrees = 0;
        if(aircraft != null)
            headingDegrees = aircraft.instrumentsManager.GetHeadingDegrees();

        float headingEuler = Clamp0360(headingDegrees);

        int currentAngle = (int)headingEuler;
        // The text is rebuilt only when the whole degree changes; ToString("D3") pads, e.g. 7
        // becomes "007".
        if (currentAngle != previousAngle) {
            txtCompass.text = currentAngle.ToString("D3");
            previousAngle = currentAngle;
        }

        // Uses the raw heading folded into 0..180, so the ruler repeats every 180 degrees: 270
        // gives 90, a shift of half the ruler width.
        headingDegrees = (headingDegrees > 180) ? headingDegrees - 180 : headingDegrees;
        float percentage = headingDegrees / 180;
        offset = rullerWidth * percentage;

        desloc = firstPositionRuller;
        desloc.x -= offset;
        ruller.anchoredPosition = desloc;

        // Starts below any squared distance, so the first marker always becomes the maximum.
        float maxDist = float.MinValue;
        for (int i = 0; i < airportIcons.Count; i++) {
            float newDist = airportIcons[i].LateUpdateCustom(aircraft.aircraftTransform);
            maxDist = newDist > maxDist ? newDist : maxDist;
        }

        for (int i = 0; i < airportIcons.Count; i++) {
            airportIcons[i].setAlfa(maxDist, aircraft.aircraftTransform);
        }
    }

    float Clamp0360(float eulerAngles)
    {
        // E.g. 370 gives 370 - 720 = -350, then 10; -10 gives -10, then 350; 360 gives 0.
        float result = eulerAngles - Mathf.CeilToInt(eulerAngles / 360f) * 360f;
        if (result < 0)
        {
            result += 360f;
        }
        return result;
    }
}
