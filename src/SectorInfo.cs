/*
 * Component holding one sector's road, building and airport records.
 */
using UnityEngine;

[System.Serializable]
public class SectorInfo : MonoBehaviour
{
    public RoadInfo[] roads;
    public BuildingInfo[] buildings;
    public AirportInfoSerializable[] airports;
}
