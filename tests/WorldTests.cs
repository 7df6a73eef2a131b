/*
 * Runs GameScene with menu settings or mission preferences and checks world systems over simulated
 * time: sky and weather, the floating origin and streaming of city cells, airport trucks, and the
 * landing helper. FlyWith loads the scene once to get a GameManager, writes each MenuConfigs field
 * through set commands, then loads the scene again so the new start reads those values. Warp moves
 * the aircraft through GameManager.WarpAircraft. Tests change shared state such as
 * MenuConfiguration.UseSystemTime and WorldOffset, and the weather test restores the time setting
 * in finally.
 */
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// Weather and sky (J15), the floating origin and the city grid's streaming (J16), the airport's service trucks (J17)
/// and the landing helper (J18), in GameScene from the host's builders.
/// </summary>
public class WorldTests
{
    /// <summary>
    /// Every load passes the joystick controller preference, so input setup is the same in each
    /// test.
    /// </summary>
    static readonly (string, object) Joystick = ("OPTIONS_CONTROLLER", "JOYSTICK");
    const string City = "lasvegas/";
    /// <summary>
    /// KVGT is the airport outside the starting cells that the streaming test loads.
    /// </summary>
    const string Kvgt = City + "lasvegas_airports/KVGT";

    /// <summary> The menu's flight setup as MenuConfigs holds it when the Fly button loads GameScene. </summary>
    static void FlyWith(params string[] menuConfigs)
    {
        Scene.Load("GameScene", Joystick);
        foreach (string c in menuConfigs)
            Scene.Do("set GameManager GameManager MenuConfigs." + c);
        Scene.Do("load GameScene");
    }

    static void Warp(float x, float y, float z)
    {
        // The invariant culture keeps a dot decimal, because a comma decimal would be split as
        // another coordinate by the command's comma list.
        Scene.Do(string.Format(System.Globalization.CultureInfo.InvariantCulture, "call GameManager GameManager WarpAircraft {0},{1},{2}", x, y, z));
    }

    [Fact]
    public void J15_MenuWeatherTimeAndWindReachTheSky_AStormRainsThundersAndCloudsTheCity()
    {
        try
        {
            // The asserts trace each input: Stormy gives heavy rain, hour 22 gives a night sky and
            // a dim light, and the wind gives speed 0.5 and a rain tilt.
            FlyWith("WeatherPreset Stormy", "SkyHour 22", "windSpeed 0.5", "windDegrees 90");
            Scene.Do("wait 2");
            var weather = Scene.Find<TOD_WeatherManager>("Sky Dome");
            Assert.Equal(TOD_WeatherManager.WeatherPreset.Stormy, weather.Preset);
            Assert.Equal(TOD_WeatherManager.RainType.Heavy, weather.Rain);
            var sky = Scene.Find<TOD_Sky>("Sky Dome");
            Assert.InRange(sky.Cycle.Hour, 22f, 22.01f);
            Assert.True(sky.IsNight);
            Assert.True(Scene.Find<Light>("Shading Light").intensity < 0.1f, "the lights follow the night sky");
            Assert.Equal(0.5f, Scene.Find<TOD_Animation>("Sky Dome").WindSpeed);
            // The rain's forward axis must be 22 to 23 degrees off vertical.
            Assert.InRange(Vector3.Angle(Scene.Find<Transform>("Sky Dome/Rain").localRotation * Vector3.forward, Vector3.up), 22f, 23f);

            var rain = Scene.Find<AudioSource>("TOD_RainManager/RainAudioSource");
            Assert.True(rain.isPlaying && rain.volume > 0.1f, "rain fades in");
            Assert.True(HostCommands.Find("TOD_RainManager/GroundRaindrops").activeSelf);
            // The ripple plane sits at about 0.2 m.
            Assert.InRange(HostCommands.Find("WaterRipple").transform.position.y, 0.19f, 0.21f);
            Assert.NotNull(Scene.Find<TOD_Camera>("Main Camera").sky);
            Assert.Contains(HostCommands.Find("TOD_RainManager/RaindropCanvas/Raindrops").GetComponentsInChildren<Image>(), i => i.color.a > 0f);

            Bounds bounds = Scene.Find<CityInfo>("lasvegas").bounds;
            // tcClouds.quads is static; every quad must lie between 1150 and 1350 m and inside the
            // city's horizontal bounds, with one child under Turbo Clouds per quad.
            Assert.True(tcClouds.quads.Count > 20, "overcast over the city");
            Assert.All(tcClouds.quads, q => Assert.True(q.pos.y > 1150f && q.pos.y < 1350f && Mathf.Abs(q.pos.x - bounds.center.x) < bounds.extents.x && Mathf.Abs(q.pos.z - bounds.center.z) < bounds.extents.z));
            Assert.Equal(tcClouds.quads.Count, HostCommands.Find(City + "Turbo Clouds").transform.childCount);

            // A further 4.5 s lets the storm spawn an active Thunder clone and play its sound.
            Scene.Do("wait 4.5");
            Assert.Contains(EngineLoop.AllGameObjects, go => go.name == "Thunder(Clone)" && go.activeSelf);
            Assert.True(Scene.Find<AudioSource>("TOD_RainManager/ThunderAudioSource").isPlaying);

            // The rain stops: the drops on the screen fade out to the last.
            weather.Rain = TOD_WeatherManager.RainType.None;
            // After 4.5 s with no rain, every drop image must be fully transparent, not only most
            // of them.
            Scene.Do("wait 4.5");
            Assert.All(HostCommands.Find("TOD_RainManager/RaindropCanvas/Raindrops").GetComponentsInChildren<Image>(), i => Assert.Equal(0f, i.color.a));

            // A windsock hands the sky its wind in the range the menu's wind has.
            var sock = new GameObject("Windsock").AddComponent<TGWindSock>();
            (sock.myAnimation, sock.pivot, sock.actualSpeed, sock.desiredSpeed) = (sock.gameObject.AddComponent<Animator>(), sock.transform, 0.5f, 0.5f);
            // The windsock gets an Animator, a pivot and equal actual and desired speeds of 0.5;
            // after 0.1 s the sky's wind speed must match to 3 decimals.
            Scene.Do("wait 0.1");
            Assert.Equal(0.5f, Scene.Find<TOD_Animation>("Sky Dome").WindSpeed, 3);
            Scene.NoErrors();
        }
        finally
        {
            // The menu configuration is static, so system time is turned back on even when an
            // assert fails, for the tests that follow.
            GameManager.MenuConfiguration.UseSystemTime = true;
        }
    }

    /// <summary> The overcast layer lies from 1000 to 1500 m. Its upper half is above the rain, from whichever side the
    /// camera comes in; the weather comes back on the way down through the lower half. </summary>
    [Fact]
    public void ClimbingThroughTheOvercastLeavesTheRainBelowItsMiddle()
    {
        FlyWith("WeatherPreset Stormy");
        Scene.Do("wait 1.5");
        var weather = Scene.Find<TOD_WeatherManager>("Sky Dome");
        Material effect = Scene.Find<MeshRenderer>("Main Camera/EffectOnCamera(Clone)").material;
        // The heights are above the layer (1700), in its upper half (1350) and in its lower half
        // (1100), in orders that reach 1350 from above and from below.
        float[] heights = { 1700f, 1350f, 1100f, 1350f, 1100f, 1350f, 1700f, 1350f, 1100f };
        var rain = new TOD_WeatherManager.RainType[heights.Length];
        var veiled = new bool[heights.Length];
        for (int i = 0; i < heights.Length; i++)
        {
            // Warp jumps with no flight in between, so each reading depends only on the height and
            // the path of jumps before it.
            Warp(0f, heights[i], 0f);
            Scene.Do("wait 0.5");
            rain[i] = weather.Rain;
            veiled[i] = effect.color.a > 0.3f;
        }
        var heavy = TOD_WeatherManager.RainType.Heavy;
        var none = TOD_WeatherManager.RainType.None;
        // The first 1700 reading keeps heavy rain because the layer has not yet been crossed;
        // after climbing out at index 6 it reads none. Every 1350 reading is none and every 1100
        // reading heavy, whatever side it was reached from.
        Assert.Equal(new[] { heavy, none, heavy, none, heavy, none, none, none, heavy }, rain);
        // The camera effect's alpha is above 0.3 at both heights inside the layer and below it at
        // 1700.
        Assert.Equal(new[] { false, true, true, true, true, true, false, true, true }, veiled);
        // Only the rain type changes with height; the storm atmosphere stays.
        Assert.Equal(TOD_WeatherManager.AtmosphereType.Storm, weather.Atmosphere);
        Scene.NoErrors();
    }

    [Fact]
    public void J16_FlyingAwayRecentresTheWorld_TheGridStreamsAirportsBuildingsTreesAndGround()
    {
        Scene.Load("GameScene", Joystick);
        // After 1.1 s the cells round the spawn are loaded: the building has its model child, the
        // tree area and sector 5_5 have meshes, and KVGT's airport is not loaded.
        Scene.Do("wait 1.1");
        Assert.Equal(1, HostCommands.Find(City + "Buildings/predioespelhado").transform.childCount);
        Assert.NotNull(Scene.Find<MeshFilter>(City + "Trees/TreeArea0").sharedMesh);
        Assert.NotNull(Scene.Find<MeshFilter>(City + "Sectors/sector_5_5").sharedMesh);
        Assert.Null(Scene.Find<AirportInfo>(Kvgt).MyAirport);

        // Full throttle down runway 01R: 1000 m from the spawn the world moves back under the aircraft.
        Scene.Do("set " + GameScene.Hud + "/SliderThrottle Slider value 1");
        Transform aircraft = GameManager.AircraftTransform, city = HostCommands.Find("lasvegas").transform;
        Vector3 before = GameManager.AircraftPosition;
        // The loop stops as soon as WorldOffset leaves zero, after at most 120 half-second waits,
        // and before keeps the position from one wait earlier.
        for (int i = 0; i < 120 && GameManager.WorldOffset == Vector3.zero; i++)
        {
            before = GameManager.AircraftPosition;
            Scene.Do("wait 0.5");
        }
        // The shift comes 1000 to 1030 m along z; the city root moves by the same offset, and the
        // aircraft ends up within 30 m of the origin.
        Assert.InRange(GameManager.WorldOffset.z, -1030f, -1000f);
        Assert.Equal(GameManager.WorldOffset, city.position);
        Assert.InRange(aircraft.position.z, 0f, 30f);
        // AircraftPosition continues across the shift, gaining under 30 m in the last wait rather
        // than dropping back by the offset.
        Assert.InRange(GameManager.AircraftPosition.z - before.z, 0f, 30f);

        // Beyond the first 30 s loads are asynchronous. The warp puts the aircraft over KVGT, outside the active cells.
        Warp(-2000f, 300f, 6000f);
        // The 1.2 s wait covers the asynchronous loads, and the old cells are released as the new
        // ones arrive.
        Scene.Do("wait 1.2");
        var kvgt = Scene.Find<AirportInfo>(Kvgt);
        Assert.NotNull(kvgt.MyAirport);
        var terminal = kvgt.MyAirport.transform.Find("Terminal").GetComponent<MeshRenderer>();
        Assert.True(terminal.enabled && terminal.sharedMaterial.name == "terminal_glass");
        // The props are placed at the airport's own position.
        Assert.Equal(kvgt.transform.position, kvgt.MyProps.transform.position);
        Assert.Equal(1, HostCommands.Find(City + "Buildings/igreja").transform.childCount);
        // The loaded mesh's name starts with the cell name, and its material is named exactly
        // after the cell.
        Assert.StartsWith("sector_4_8", Scene.Find<MeshFilter>(City + "Sectors/sector_4_8").sharedMesh.name);
        Assert.Equal("sector_4_8", Scene.Find<MeshRenderer>(City + "Sectors/sector_4_8").sharedMaterial.name);
        // The spawn-area cells are released: the building child is gone and the meshes are
        // cleared.
        Assert.Equal(0, HostCommands.Find(City + "Buildings/predioespelhado").transform.childCount);
        Assert.Null(Scene.Find<MeshFilter>(City + "Trees/TreeArea0").sharedMesh);
        Assert.Null(Scene.Find<MeshFilter>(City + "Sectors/sector_5_5").sharedMesh);

        // In the first 30 s the airport and its materials load at once, the hangar's with its tiling.
        Scene.Load("GameScene", Joystick);
        Warp(-2000f, 300f, 6000f);
        Scene.Do("wait 1.2");
        Assert.Equal(new Vector2(4f, 2f), Scene.Find<AirportInfo>(Kvgt).MyAirport.transform.Find("Hangar").GetComponent<MeshRenderer>().sharedMaterial.mainTextureScale);
        Scene.NoErrors();
    }

    [Fact]
    public void J17_ServiceTrucksDriveTheTaxiRoadsAndTurnAtTheirEnds()
    {
        Scene.Load("GameScene", Joystick);
        var life = Scene.Find<AirportLifeManager>(City + "lasvegas_airports/KLAS/AirportLife");
        life.cars = new TaxiRouteTruck[0];  // as a first frame without trucks leaves it
        Scene.Do("wait 0.1");
        Assert.Equal(5, life.edges.Length);
        GameManager.WorldOffset = new Vector3(0f, 0f, -1000f);
        // After WorldOffset changes, edge 0 must still start at Node0's current world position.
        Assert.Equal(life.transform.Find("Node0").position, life.edges[0].start);
        // After the wait, cars holds a truck again, which the loop follows.
        var truck = life.cars[0];
        var edges = new System.Collections.Generic.HashSet<int>();
        var headings = new System.Collections.Generic.HashSet<string>();
        // Forty half-second samples, 20 s in all; each checks that the truck lies within 0.5 m of
        // its edge's line, faces along it, and is headed for the end when direction is 1 or for
        // the start otherwise.
        for (int i = 0; i < 40; i++)
        {
            Scene.Do("wait 0.5");
            AirportLifeManager.TaxiRoutingEdge edge = life.edges[truck.currentEdge];
            Vector3 along = (edge.end - edge.start).normalized, from = truck.transform.position - edge.start;
            Assert.True(Vector3.Cross(along, from).magnitude < 0.5f, "on the road");
            Assert.InRange(Mathf.Abs(Vector3.Dot(truck.transform.forward, along)), 0.999f, 1.001f);
            Assert.Equal(truck.direction == 1 ? edge.end : edge.start, truck.currentDestination);
            edges.Add(truck.currentEdge);
            // The heading is the edge axis times the truck's direction, rounded to steps such as
            // 1,0 or 0,-1; three distinct headings need a corner and a turn at the dead end.
            headings.Add((int)System.Math.Round(along.x * truck.direction) + "," + (int)System.Math.Round(along.z * truck.direction));
        }
        Assert.True(edges.Count >= 2 && headings.Count >= 3, "turns at the corners and at the dead end");

        // Path distances from 30 m along edge 0: node 2 is 100 m away past node 1, node 3 80 m back past node 0.
        life.CalculatePath(life.edges[0].start + new Vector3(30f, 0f, 0f));
        // The distances are rounded to whole metres before comparing, so small float error passes.
        Assert.Equal(new[] { 100, 80 }, System.Array.ConvertAll(life.edges[2].values, v => (int)System.Math.Round(v)));
        Scene.NoErrors();
    }

    [Fact]
    public void J18_TheLandingHelperShowsTheMissionTargetAndHidesWithoutOne()
    {
        const string helper = GameScene.Hud + "/LandingHelper";
        Scene.Load("GameScene", Joystick);
        Scene.Do("wait 1.5");
        // With no mission the helper image, its DISTANCE text and the world square are all off.
        Assert.False(Scene.Find<Image>(helper).enabled);
        Assert.DoesNotContain("DISTANCE", Scene.Do("texts"));
        Assert.False(Scene.Find<Image>("LandingHelperWorld(Clone)/LandingSquare").enabled);

        // A mission load gives a target, so the helper shows the distance and an ETA starting 00:.
        Scene.Load("GameScene", Joystick, ("GAME_MODE", "MISSION"), ("MISSION_SELECTED_PREFAB", "Private 1 - First Flight"), ("MISSION_AIRCRAFT", "cessna_182"));
        Scene.Do("wait 1.5");
        Assert.True(Scene.Find<Image>(helper).enabled);
        Assert.Contains(helper + "/Distance: DISTANCE: ", Scene.Do("texts"));
        Assert.Contains(helper + "/ETA: ETA: 00:", Scene.Do("texts"));
        var square = Scene.Find<Image>("LandingHelperWorld(Clone)/LandingSquare");
        Assert.True(square.enabled);
        // Exact Vector3 equality: the square sits on a WaypointModule's position itself.
        Assert.Contains(Object.FindObjectsOfType<WaypointModule>(), m => m.transform.position == square.transform.position);
        // A mission brings its own weather (WeatherScene on the mission), not the menu's.
        Assert.Equal(TOD_WeatherManager.WeatherPreset.Scattered, Scene.Find<TOD_WeatherManager>("Sky Dome").Preset);
        Scene.NoErrors();
    }
}
