/*
 * Component holding terrain and threshold records, plus corner and reference positions.
 */
using UnityEngine;

[System.Serializable]
public class WorldInfo : MonoBehaviour
{
    public TerrainInfo[] terrains;
    public ThresholdInfos[] airports;
    public Vector3 TopRightPosition;
    public Vector3 BottomLeftPosition;

    public Vector3 BottomLeftReferencePosition;
}
