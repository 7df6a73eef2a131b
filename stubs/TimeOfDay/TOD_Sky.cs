// Stand-in for Time of Day's TOD_Sky (plain): the sky's time and date (Cycle), the day and night cloud colours, and
// the sun computed from them with a plain sun model at the equator: hour angle 15 degrees an hour from noon,
// declination from the day of the year, cos(zenith) = cos(declination) * cos(hour angle). It is night while the
// sun is below the horizon (zenith over 90 degrees: from about 18h to 6h). Instance is the enabled sky. Each frame it
// lights the scene as the sky does: the directional light under it shines with the sun's height (cos of the zenith),
// down to a dim moonlight at night.
using System;
using UnityEngine;

public class TOD_Sky : MonoBehaviour
{
    public static TOD_Sky Instance { get; private set; }

    public TOD_CycleParameters Cycle = new TOD_CycleParameters();
    public TOD_DayParameters Day = new TOD_DayParameters();
    public TOD_NightParameters Night = new TOD_NightParameters();

    void Awake()
    {
        Instance = this;
    }

    void OnEnable()
    {
        Instance = this;
    }

    void OnDisable()
    {
        if (Instance == this)
            Instance = null;
    }

    /// <summary>Angle in degrees between straight up and the sun.</summary>
    public float SunZenith
    {
        get
        {
            double hourAngle = (Cycle.Hour - 12.0) * 15.0 * Math.PI / 180.0;
            double declination = -23.44 * Math.Cos(2.0 * Math.PI * (Cycle.Date.DayOfYear + 9) / 365.0) * Math.PI / 180.0;
            double cosZenith = Math.Cos(declination) * Math.Cos(hourAngle);
            return (float)(Math.Acos(Math.Max(-1.0, Math.Min(1.0, cosZenith))) * 180.0 / Math.PI);
        }
    }

    public bool IsNight => SunZenith > 90f;

    internal override void EngineFrame(float dt)
    {
        foreach (Light light in GetComponentsInChildren<Light>())
            if (light.type == LightType.Directional)
                light.intensity = Mathf.Max(0.05f, Mathf.Cos(SunZenith * Mathf.Deg2Rad));
    }
}
