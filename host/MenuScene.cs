using UnityEngine;

/// <summary> Builds MenuScene as the Unity scene holds it. </summary>
public static class MenuScene
{
    public static void Build()
    {
    }
}
