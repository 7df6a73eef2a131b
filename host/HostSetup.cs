using UnityEngine;

/// <summary>
/// Registers with the engine stand-in what the Unity project would hold: the scenes the game loads
/// and the prefabs it loads by name. The tests use the same registrations.
/// </summary>
public static class HostSetup
{
    public static void Register()
    {
        EngineLoop.RegisterScene("GameScene", GameScene.Build);
        EngineLoop.RegisterScene("MenuScene", MenuScene.Build);
        AircraftPrefabs.Register();
        CityPrefabs.Register();
        GamePrefabs.Register();
        MissionPrefabs.Register();
        MenuPrefabs.Register();
        MultiplayerParts.Register();
    }
}
