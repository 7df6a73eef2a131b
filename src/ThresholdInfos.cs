/*
 * Serializable record of a named position with a single float rotation.
 */
using UnityEngine;

[System.Serializable]
public class ThresholdInfos {
    public string thresholdName;
    public Vector3 Position;
    public float rotation;
}
