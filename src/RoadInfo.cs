/*
 * Serializable record pairing a mesh name with an integer road type.
 */
using UnityEngine;

[System.Serializable]
public class RoadInfo {
    public string meshname;
    public int roadType;
}
