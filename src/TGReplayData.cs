/*
 * Holds one timed replay event; FindPreviousEvent scans a list from index 1 and returns the index
 * just before the first later event.
 */
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public struct TGReplayData
{
    public float time;
    public int[] eventData;

    public static int FindPreviousEvent(List<TGReplayData> list, float time)
    {
        for (int i = 1; i < list.Count; i++)
        {
            if (list[i].time > time)
            { 
                return i - 1;
            }
        }
        return list.Count - 1;
    }
}
