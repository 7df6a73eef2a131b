/*
 * Holds plain serializable data: per-runway settings for two thresholds, each with a name,
 * position, rotation, ground offset and lighting, strobe and PAPI type indices, plus a record
 * holding an airport name.
 */
using UnityEngine;

[System.Serializable]
public class RunwayInfo
{
    public float WidthMultiplier = 2f;

    public bool centerlineLights;
    public bool edgeLights;

    public string threshold1;

    public Vector3 Threshold1Position;
    public float Threshold1Rotation;

    public Vector3 Threshold1StartPosition;//offset from ground

    /// <summary>
    /// In the Inspector the Range attributes limit the lighting, strobe and PAPI indices to 0-12,
    /// 0-3 and 0-6.
    /// </summary>
    [Range(0, 12)]
    public int threshold1lightingType;
    [Range(0, 3)]
    public int threshold1strobeType;
    [Range(0, 6)]
    public int threshold1papiType;

    public string threshold2;

    public Vector3 Threshold2Position;
    public float Threshold2Rotation;
    public Vector3 Threshold2StartPosition;
    [Range(0, 12)]
    public int threshold2lightingType;
    [Range(0, 3)]
    public int threshold2strobeType;
    [Range(0, 6)]
    public int threshold2papiType;



    public GameObject SpawnGameobjectRunway1;
    public GameObject SpawnGameobjectRunway2;
}

[System.Serializable]
public class AirportInfoSerializable
{
    public string airportName;

}
