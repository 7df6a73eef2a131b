using UnityEngine;

/// <summary> Registers the prefabs the game loads by name. </summary>
public static class MissionPrefabs
{
    public static void Register()
    {
    }
}
