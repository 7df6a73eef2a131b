// Stand-in for Time of Day's TOD_NightParameters: the night cloud colour along the sun's depth below the horizon
// (0 at the horizon, 1 straight below).
using System;
using UnityEngine;

[Serializable]
public class TOD_NightParameters
{
    public Gradient CloudColor = new Gradient();

    public TOD_NightParameters()
    {
        CloudColor.SetKeys(
            new[] { new GradientColorKey(new Color(0.35f, 0.36f, 0.42f), 0f), new GradientColorKey(new Color(0.09f, 0.1f, 0.14f), 1f) },
            new[] { new GradientAlphaKey(1f, 0f), new GradientAlphaKey(1f, 1f) });
    }
}
