using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The weather rig of GameScene: the Time of Day sky dome (time, weather, wind, sun), the rain manager with its
/// screen drops, thunder and ground drops, the cloud system, the wind system, the fog on the camera, and the
/// light that copies the sun. GameScene.Build calls Build once the main camera exists.
/// </summary>
public static class WorldSky
{
    public static void Register()
    {
        EngineLoop.RegisterPrefab("EffectOnCamera", EffectOnCamera);
        EngineLoop.RegisterPrefab("Weather/Thunder", Thunder);
    }

    public static void Build()
    {
        Camera cam = Camera.main;
        cam.gameObject.AddComponent<TOD_Camera>();
        var fog = cam.gameObject.AddComponent<TOD_Fog>();
        fog.cam = cam;
        fog.camtr = cam.transform;
        fog._material = Resources.Load<Material>("Fog");

        var sky = new GameObject("Sky Dome");
        sky.AddComponent<TOD_Sky>();
        var weather = sky.AddComponent<TOD_WeatherManager>();
        var wind = sky.AddComponent<TOD_Animation>();
        wind.WindSpeed = 0f;
        // A day of the sky lasts a day of flight.
        sky.AddComponent<TOD_Time>().DayLengthInMinutes = 24 * 60;
        var sun = Ui.Child(sky, "Light").AddComponent<Light>();
        sun.type = LightType.Directional;
        sun.shadows = LightShadows.Hard;
        RenderSettings.sun = sun;
        Ui.Child(sky, "Sun").AddComponent<TOD_Billboard>().Size = 20f;
        Ui.Child(sky, "Moon").AddComponent<TOD_Billboard>().Size = 10f;

        // The city and cockpit shading light follows the sun's brightness without casting shadows.
        var shade = new GameObject("Shading Light").AddComponent<Light>();
        shade.type = LightType.Point;
        var copy = shade.gameObject.AddComponent<CopyDirectionalLightParameters>();
        copy.sourceLight = sun;
        copy.destLight = shade;

        new GameObject("Cloud System").AddComponent<TGCloudSystem>().updateInterval = 1f;
        new GameObject("Wind System").AddComponent<TGWindSystem>();

        BuildRain(sky, weather, wind);
    }

    static void BuildRain(GameObject sky, TOD_WeatherManager weather, TOD_Animation wind)
    {
        var go = new GameObject("TOD_RainManager");
        var rain = go.AddComponent<TOD_RainManager>();
        rain.weatherManager = weather;
        rain.todAnimation = wind;
        rain.ThunderPrefab = Resources.Load<GameObject>("Weather/Thunder");
        rain.ThunderSounds = new[] { Clip("thunder_01", 6f), Clip("thunder_02", 8f) };
        rain.RainAudio = Clip("rain_loop", 4f);
        rain.TimeBetweenThunders = 6f;
        rain.DisableThunder = 1f;
        rain.MediumRainThunderMultiplier = 3f;
        rain.ThunderMinAndMaxDistance = new Vector2(800f, 4000f);
        rain.TimesToBlinkBtweenValues = new Vector2(1f, 3f);
        rain.RandomDelayTimers = new Vector2(0.05f, 0.2f);
        rain.MinMaxAlphaOfWhite = new Vector2(0.3f, 0.8f);
        rain.ThunderVolumes = new Vector2(0.6f, 1f);

        GameObject canvas = Ui.Canvas("RaindropCanvas");
        canvas.transform.SetParent(go.transform, true);
        rain.raindropScreenEffect = Ui.Add<RawImage>(canvas, "RainEffectPanel");
        rain.ThunderWhiteOBJ = Ui.Add<RawImage>(canvas, "ThunderWhite");
        GameObject drops = Ui.Node(canvas, "Raindrops");
        var sources = new Image[3];
        for (int i = 0; i < sources.Length; i++)
        {
            sources[i] = Ui.Image(drops, "Raindrop" + i);
            sources[i].color = new Color(1f, 1f, 1f, 0f);
        }
        rain.screenRaindrops = new TOD_RainManager.RaindropManagement
        {
            MaxRaindrop = 24,
            startAlpha = 0.8f,
            minScale = new Vector2(12f, 16f),
            maxScale = new Vector2(48f, 64f),
            gravityPower = new Vector2(0f, -10f),
            minDuration = 1.5f,
            maxDuration = 4f,
            sourceImages = sources,
        };

        rain.groundRaindrops = Ui.Child(go, "GroundRaindrops").AddComponent<ParticleSystem>();

        // The falling rain hangs under the sky, which does not turn; TOD_Rain keeps it in front of the camera.
        var rainSheet = Ui.Child(sky, "Rain").AddComponent<TOD_Rain>();
        rainSheet.todAnimation = wind;
        Ui.Child(rainSheet.gameObject, "RainSheet").AddComponent<ParticleSystem>();
        Ui.Child(rainSheet.gameObject, "Wind").AddComponent<ParticleSystem>();
        rain.tod_rain = rainSheet;

        var ripple = Ui.Child(go, "WaterRipple").AddComponent<TOD_WaterRipple>();
        ripple.gameObject.AddComponent<ParticleSystem>();
        rain.todRipple = ripple;
    }

    /// <summary> The overlay put in front of the camera inside the overcast layer, which TurboClouds lays from
    /// 1000 m, 500 m thick (TGCloudSystem's overcast base height and size). </summary>
    static GameObject EffectOnCamera()
    {
        var go = new GameObject("EffectOnCamera");
        var mesh = new Mesh { name = "Quad" };
        mesh.bounds = new Bounds(Vector3.zero, new Vector3(1f, 1f, 0f));
        go.AddComponent<MeshFilter>().sharedMesh = mesh;
        Material material = Resources.Load<Material>("CloudOnCamera");
        material.color = new Color(0.85f, 0.87f, 0.9f, 1f);
        go.AddComponent<MeshRenderer>().sharedMaterial = material;
        var effect = go.AddComponent<TGEffectCloudOnCamera>();
        effect.height = 1000f;
        effect.size = 500f;
        go.transform.localScale = new Vector3(20f, 12f, 1f);
        return go;
    }

    static GameObject Thunder()
    {
        var go = new GameObject("Thunder");
        var mesh = new Mesh { name = "Bolt" };
        mesh.bounds = new Bounds(new Vector3(0f, 400f, 0f), new Vector3(60f, 800f, 1f));
        go.AddComponent<MeshFilter>().sharedMesh = mesh;
        go.AddComponent<MeshRenderer>().sharedMaterial = Resources.Load<Material>("Bolt");
        go.SetActive(false);
        return go;
    }

    static AudioClip Clip(string name, float length)
    {
        return new AudioClip { name = name, length = length };
    }
}
