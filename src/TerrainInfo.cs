/*
 * Serializable placement and material data for one terrain mesh, including an edge distance. It
 * also holds tiling and offset pairs for four land-cover layers.
 */
using UnityEngine;

[System.Serializable]
public class TerrainInfo
{
    public string meshName;
    public Vector3 Position;
    public Vector3 Rotation;
    public Vector3 LocalScale;
    public int materialIndex;

    public float edgeDistance;

    public Vector2 DevelopedHighTiling;
    public Vector2 DevelopedHighOffset;

    public Vector2 CultivatedCropsTiling;
    public Vector2 CultivatedCropsOffset;

    public Vector2 DevelopedLowTiling;
    public Vector2 DevelopedLowOffset;

    public Vector2 WetlandsTiling;
    public Vector2 WetlandsOffset;
}
