/*
 * Component holding a list of building placement records with the same fields as BuildingInfo.
 */
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class TempBuildingInfos : MonoBehaviour
{
    public List<TempBuildingInfo> buildings;

}

[System.Serializable]
public class TempBuildingInfo {

    public int buildingType;
    public Vector3 Position;
    public Vector3 Rotation;
    public Vector3 LocalScale;
}
