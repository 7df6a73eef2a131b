/*
 * Static helpers that each write a summary line to the Unity console and send one custom event
 * through Unity Analytics, one for free flights, one for missions and one for replays. Each call
 * builds a new dictionary, and its keys are the parameter names sent with the event. The methods
 * are static, so callers need no instance of this MonoBehaviour.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Analytics;

public class TGAnalyticsManager : MonoBehaviour
{
    public static void SendAnalyticEventFreeFlight(string cityName, string airportName, string spawnPointName, int flightHour, int payload, string weather, int windSpeed, int windDegrees)
    {
        // The log line covers every argument except cityName, which is still sent under City;
        // labels and values run together without separators.
        Debug.Log("AnalyticFreeFlight Sent:: aName: " + airportName + "SpName: " + spawnPointName + "Hour: " + flightHour.ToString() + "PLoad: " + payload.ToString() + "Weather: " + weather + "Wind: " + windSpeed.ToString() + "windDegr: " + windDegrees.ToString());

        AnalyticsEvent.Custom("FREE_FLIGHT", new Dictionary<string, object>
            {
                { "City", cityName }, 
                { "Airport", airportName }, 
                { "SpawnPointName", spawnPointName },
                { "FlightHour", flightHour },
                { "Payload", payload },
                { "Weather", weather },
                { "WindSpeed", windSpeed },
                { "WindDegrees", windDegrees }
            });
    }

    public static void SendAnalyticEventMission(string missionType, int missionNumber, string airplaneType, string missionTitle)
    {
        // The four values are joined with no separators, so the log line is only a rough trace of
        // what was sent.
        Debug.Log("Analytic mission Sent:: " + missionType + missionNumber + airplaneType + missionTitle);
        AnalyticsEvent.Custom("MISSION", new Dictionary<string, object>
            {
                { "MissionType", missionType },
                { "MissionNumber", missionNumber },
                { "AirplaneType", airplaneType },
                { "MissionTitle", missionTitle }
            });
    }

    public static void SendAnalyticEventReplay(int replayUsed)
    {
        Debug.Log("Analytics Replay Sent:: " + replayUsed);
        // A single integer parameter, ReplayUsed, is the whole payload of the REPLAY event.
        AnalyticsEvent.Custom("REPLAY", new Dictionary<string, object>
            {
                { "ReplayUsed", replayUsed }
            });
    }

}
