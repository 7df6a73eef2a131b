using UnityEngine;

/// <summary> Builds GameScene as the Unity scene holds it. </summary>
public static class GameScene
{
    public static void Build()
    {
    }
}
