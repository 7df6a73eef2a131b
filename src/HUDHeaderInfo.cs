/*
 * Polls the assigned aircraft's instruments manager on a fixed timer and writes altitude, speed
 * and engine RPM into three TextMeshPro labels. It picks metric or imperial readings and unit
 * suffixes from GameManager.MenuConfigs.MesurementSystem. Each reading has a cached previous
 * integer, and a change of unit system clears the altitude and speed caches so those labels are
 * rewritten with the new suffix.
 */
using UnityEngine;
using TMPro;

/// <summary>
/// Refreshes altitude, speed and RPM labels every 0.1 s while an aircraft is assigned; labels are
/// only rewritten when the truncated integer value (or the unit system) changes.
/// </summary>
public class HUDHeaderInfo : MonoBehaviour
{
    public TextMeshProUGUI textAltitude;
    public TextMeshProUGUI textSpeed;
    public TextMeshProUGUI textRpm;
    [HideInInspector]
    public TGAircraft aircraft;
    const float interval = 0.1f;
    float time;
    int Altitude;
    int Speed;
    int Rpm;

    int previousAltitude;
    int previousSpeed;
    int previousRpm;
    GameManager.MenuConfiguration.MeasurementSystems? previousSystem;

    void Update()
    {
        // With no aircraft assigned the timer does not advance, so the labels keep whatever they
        // last showed.
        if (aircraft != null)
        {
            time += Time.deltaTime;
            if (time >= interval)
            {
                // Subtracting instead of zeroing carries the overshoot, so a frame that brings
                // time to 0.13 leaves 0.03. At most one refresh runs per frame: a 0.25 s frame
                // leaves 0.15, and the next frame refreshes again.
                time -= interval;

                // A new unit system (or the first pass) rewrites altitude and speed even when the
                // integers stay the same.
                if (previousSystem != GameManager.MenuConfigs.MesurementSystem)
                {
                    previousSystem = GameManager.MenuConfigs.MesurementSystem;
                    previousAltitude = previousSpeed = int.MinValue;
                }

                switch (GameManager.MenuConfigs.MesurementSystem)
                {
                    case GameManager.MenuConfiguration.MeasurementSystems.Metric:
                        // The cast truncates toward zero, so 12.9 m shows as 12 m, and a change
                        // from 12.1 to 12.8 rewrites nothing.
                        Altitude = (int)aircraft.instrumentsManager.GetAltitudeMeters(false);
                        if (Altitude != previousAltitude)
                        {
                            textAltitude.text = Altitude + " m";
                            previousAltitude = Altitude;
                        }

                        Speed = (int)aircraft.instrumentsManager.GetAirspeedKMH();
                        if (Speed != previousSpeed)
                        {
                            textSpeed.text = Speed + " km/h";
                            previousSpeed = Speed;
                        }
                        break;

                    case GameManager.MenuConfiguration.MeasurementSystems.Imperial:
                        Altitude = (int)aircraft.instrumentsManager.GetAltitudeFeet(false);
                        if (Altitude != previousAltitude)
                        {
                            textAltitude.text = Altitude + " ft";
                            previousAltitude = Altitude;
                        }

                        Speed = (int)aircraft.instrumentsManager.GetAirspeedMPH();
                        if (Speed != previousSpeed)
                        {
                            textSpeed.text = Speed + " mph";
                            previousSpeed = Speed;
                        }
                        break;

                    // Any other measurement system leaves altitude and speed untouched while RPM
                    // still updates below.
                    default:
                        break;
                }

                Rpm = (int)aircraft.instrumentsManager.GetEngineRPM();
                // previousRpm is not reset on a unit change because its label has no unit. It
                // starts at 0, so a first reading of 0 rpm leaves the label as authored.
                if (Rpm != previousRpm)
                {
                    textRpm.text = Rpm + " rpm";
                    previousRpm = Rpm;
                }
            }
        }
    }
}
