using UnityEngine;

/// <summary> Registers the prefabs the game loads by name. </summary>
public static class AircraftPrefabs
{
    public static void Register()
    {
    }
}
