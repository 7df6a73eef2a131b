// Stand-in for Time of Day's TOD_DayParameters: the daytime cloud colour along the sun's zenith (0 overhead,
// 1 at the horizon).
using System;
using UnityEngine;

[Serializable]
public class TOD_DayParameters
{
    public Gradient CloudColor = new Gradient();

    public TOD_DayParameters()
    {
        CloudColor.SetKeys(
            new[] { new GradientColorKey(new Color(1f, 1f, 1f), 0f), new GradientColorKey(new Color(1f, 0.97f, 0.92f), 0.7f), new GradientColorKey(new Color(1f, 0.8f, 0.62f), 1f) },
            new[] { new GradientAlphaKey(1f, 0f), new GradientAlphaKey(1f, 1f) });
    }
}
