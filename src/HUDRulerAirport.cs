/*
 * Drives one airport marker on the heading ruler. AwakeCustom binds it to an airport transform and
 * labels it. LateUpdateCustom stores the squared distance to the aircraft and returns it so the
 * caller can find the largest. setAlfa then uses that maximum and the bearing to place the marker
 * horizontally and set the opacity of its label, icon and dot.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

#pragma warning disable 108

public class HUDRulerAirport : MonoBehaviour {

    public TextMeshProUGUI airportIcao;
    public Image airportIcon, imgBolinha;
    [HideInInspector]
    public Transform airportWorldTransform;

    private RectTransform myRectTransform;
    public float dist;

    public void AwakeCustom(Transform airportTransform) {
        airportIcao.text = airportTransform.name;
        airportWorldTransform = airportTransform;
        this.gameObject.name = airportTransform.name + "_icon";
        myRectTransform = GetComponent<RectTransform>();
    }

    public float LateUpdateCustom(Transform aircraftTransform) {
        dist = (airportWorldTransform.position - aircraftTransform.position).sqrMagnitude;
        return dist;
    }

    public void setAlfa(float maxDist, Transform aircraftTransform) {
        // Bearing from aircraft to airport in yaw terms: 0 when the airport lies along +z and 90
        // along +x, since atan2 measures from +x toward +z.
        float angle = -Mathf.Atan2(airportWorldTransform.position.z - aircraftTransform.position.z, airportWorldTransform.position.x - aircraftTransform.position.x) * Mathf.Rad2Deg + 90;
        float aircraftHeading = aircraftTransform.eulerAngles.y;
        // Heading minus bearing, wrapped to -180..180; positive when the airport is to the left of
        // the nose.
        float diffToAircraft = Mathf.DeltaAngle(angle, aircraftHeading);

        float diffToAircraftAbs = Mathf.Abs(diffToAircraft);

        // Beyond 70 degrees off the nose, label and icon are hidden and the position is left as it
        // was.
        if (diffToAircraftAbs > 70) {
            Color c = airportIcao.color;
            c.a = 0;
            airportIcao.color = c;

            c = airportIcon.color;
            c.a = 0;
            airportIcon.color = c;
        }
        else if (diffToAircraftAbs < 5) {
            Color c = airportIcao.color;
            c.a = 1;
            airportIcao.color = c;

            c = airportIcon.color;
            c.a = 0;
            airportIcon.color = c;

            Vector2 position = myRectTransform.anchoredPosition;
            // Linear mapping where 70 degrees reaches 280 units; e.g. 35 degrees puts the marker
            // at x = -140.
            position.x = diffToAircraft / 70 * -280;
            myRectTransform.anchoredPosition = position;
        }
        else {
            Color c = airportIcao.color;
            c.a = 0;
            airportIcao.color = c;

            c = airportIcon.color;
            if (dist > maxDist) c.a = 0.2f;
            else c.a = Mathf.Lerp(1, 0.2f, dist / maxDist);
            airportIcon.color = c;

            Vector2 position = myRectTransform.anchoredPosition;
            position.x = diffToAircraft / 70 * -280;
            myRectTransform.anchoredPosition = position;
        }

        // The dot copies the label's colour, so it shows only in the within-5-degree case.
        imgBolinha.color = airportIcao.color;
    }
}
