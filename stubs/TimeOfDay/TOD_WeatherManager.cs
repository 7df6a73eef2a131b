// Stand-in for Time of Day's TOD_WeatherManager with the studio's additions (Medium rain, the weather presets):
// the rain, cloud cover and atmosphere of the sky, and Preset, which sets all three as the preset's name means.
using UnityEngine;

public class TOD_WeatherManager : MonoBehaviour
{
    public enum RainType { None, Light, Medium, Heavy }
    public enum CloudType { None, Few, Scattered, Broken, Overcast }
    public enum AtmosphereType { Clear, Storm, Dust, Fog }
    public enum WeatherPreset { Clear, Cirrus, Scattered, Broken, Overcast, LowVisibility, Foggy, Stormy }

    /// <summary>
    /// Nothing reads FadeTime here, and setting the fields changes no sky; the real manager eases
    /// the sky toward the chosen weather over FadeTime seconds.
    /// </summary>
    public float FadeTime = 10f;
    public RainType Rain = RainType.None;
    public CloudType Clouds = CloudType.None;
    public AtmosphereType Atmosphere = AtmosphereType.Clear;

    [SerializeField] WeatherPreset preset = WeatherPreset.Clear;

    public WeatherPreset Preset
    {
        get { return preset; }
        set
        {
            preset = value;
            switch (value)
            {
                case WeatherPreset.Clear: Set(RainType.None, CloudType.None, AtmosphereType.Clear); break;
                case WeatherPreset.Cirrus: Set(RainType.None, CloudType.Few, AtmosphereType.Clear); break;
                case WeatherPreset.Scattered: Set(RainType.None, CloudType.Scattered, AtmosphereType.Clear); break;
                case WeatherPreset.Broken: Set(RainType.None, CloudType.Broken, AtmosphereType.Clear); break;
                case WeatherPreset.Overcast: Set(RainType.None, CloudType.Overcast, AtmosphereType.Clear); break;
                case WeatherPreset.LowVisibility: Set(RainType.None, CloudType.Overcast, AtmosphereType.Dust); break;
                case WeatherPreset.Foggy: Set(RainType.None, CloudType.Overcast, AtmosphereType.Fog); break;
                case WeatherPreset.Stormy: Set(RainType.Heavy, CloudType.Overcast, AtmosphereType.Storm); break;
            }
        }
    }

    void Set(RainType rain, CloudType clouds, AtmosphereType atmosphere)
    {
        Rain = rain;
        Clouds = clouds;
        Atmosphere = atmosphere;
    }
}
