using System;
using Cinemachine;
using UnityEngine;
using Xunit;

/// <summary>
/// The missions (J19-J22), flown in GameScene as the menu starts them: GAME_MODE MISSION with the chosen mission
/// prefab and aircraft, the player's input as host commands, and warps with GameManager.WarpAircraft.
/// </summary>
public class MissionTests
{
    const string FirstFlight = "Private 1 - First Flight", School = "Private 2 - Flight School", Bus = "Exhibition 1 - Bus Landing";
    const string AirShow = "Exhibition 2 - Air Show", Patrol = "War 1 - Air Patrol", Escort = "War 2 - Escort";

    static void Fly(string mission, float elevator = 0.3f, string controller = "JOYSTICK")
    {
        Scene.Load("GameScene", ("GAME_MODE", "MISSION"), ("OPTIONS_CONTROLLER", controller),
            ("MISSION_SELECTED_PREFAB", mission), ("MISSION_AIRCRAFT", "cessna_182"));
        Assert.Equal(mission, Mission.Instance.name);
        stick = elevator;
        Do("axis ELEVATOR " + elevator);
    }

    static string Do(FormattableString command) { return Scene.Do(FormattableString.Invariant(command)); }

    static string Do(string command) { return Scene.Do(command); }

    /// <summary> The running module's object, or "end" past the last one. </summary>
    static string Current()
    {
        Mission m = Mission.Instance;
        return m.index < m.modules.Count ? m.modules[m.index].name : "end";
    }

    /// <summary> Where a mission object is, without the world offset (what WarpAircraft takes). </summary>
    static Vector3 Spot(string path, Vector3 shift = default)
    {
        return Mission.Instance.transform.Find(path).position - GameManager.WorldOffset + shift;
    }

    static void Warp(Vector3 p) { Do($"call GameManager GameManager WarpAircraft {p.x},{p.y},{p.z}"); }

    static void Wait(float seconds) { Do($"wait {seconds}"); }

    /// <summary> Where the player holds the stick (ELEVATOR, positive pushes the nose down). </summary>
    static float stick;

    /// <summary>
    /// The player holds the nose at a pitch (degrees, up positive) with the stick, finding the stick position that holds
    /// it as a pilot would, for a while, or until the mission reaches a module, or the aircraft is destroyed.
    /// </summary>
    static void FlyLevel(float seconds, string until = null, float pitchTo = 0)
    {
        float prev = Pitch();
        for (float t = 0; t < seconds && Current() != until && !Aircraft.destroyed; t += 0.1f)
        {
            float pitch = Pitch(), error = pitch - pitchTo;
            stick = Mathf.Clamp(stick + 0.02f * error, -1f, 1f);
            Do($"axis ELEVATOR {Mathf.Clamp(stick + 0.1f * error + 0.5f * (pitch - prev), -1f, 1f)}");
            prev = pitch;
            Wait(0.1f);
        }
    }

    static float Pitch() { return -Mathf.DeltaAngle(0, Aircraft.aircraftTransform.eulerAngles.x); }

    static TGAircraft Aircraft { get { return GameManager.instance.aircraft; } }

    static void AssertFailed()
    {
        Assert.Contains("MissionComplete(Clone)/Line1: FAILED", Do("texts"));
        Scene.NoErrors();
    }

    [Fact]
    public void J19_MissionRunsItsModulesInOrderAndEnds()
    {
        // A new player flies with tilt: the mission starts behind the calibration screen, which a tap closes.
        GameManager.FirstAccelerometerPlay = true;
        Fly(FirstFlight, 0.3f, "ACCELEROMETER");
        Assert.Contains("CalibrateScreen/Text:", Do("texts"));
        Assert.Contains("clicked", Do("click GAME_UI/Bkg/CalibrateScreen"));
        LandingHelperWorld square = GameManager.instance.aircraftUI.landingHelperWorld;
        Assert.Equal("Waypoint 1", Current());
        Assert.Contains("ChatBox/Text: Fly through the waypoint ahead.", Do("texts"));
        Assert.True(LandingHelper.Instance.objectivePin.enabled && square.landingSquareImage.enabled);
        Assert.True(Vector3.Distance(square.landingSquare.position, Mission.Instance.transform.Find("Waypoint 1").position) < 1);
        // The waypoint behind on the right puts the marker on the right; a hint whose end step completes within its
        // delay is not shown.
        Vector3 start = GameManager.AircraftPosition;
        Warp(Spot("Waypoint 1", new Vector3(-100, 0, 300)));
        Wait(0.1f);
        Assert.True(LandingHelper.Instance.transform.localPosition.x > 0);
        Warp(start);
        var hint = new GameObject("Hint").AddComponent<HUDIndicatorModule>();
        hint.startDelay = 1;
        hint.target = HUDIndicator.HUDObjects.SliderThrottle;
        hint.endsWith = Mission.Instance.transform.Find("Waypoint 2").GetComponent<Module>();
        Mission.Instance.modules.Insert(Mission.Instance.index + 1, hint);

        FlyLevel(12, "Waypoint 2");
        Assert.Equal("Waypoint 2", Current());
        Assert.InRange(Mission.MissionTime, Time.timeSinceLevelLoad - 0.05f, Time.timeSinceLevelLoad + 0.05f);
        Assert.True(LandingHelper.Instance.objectivePin.enabled && !square.landingSquareImage.enabled);

        Warp(Spot("Waypoint 2"));
        Assert.Equal("Landing", Current());
        Assert.Contains("Land on the runway and stop the airplane.", Do("texts"));
        Do($"set {GameScene.ThrottleSlider} Slider value 0");
        FlyLevel(4);
        Assert.Equal(0, UnityEngine.Object.FindObjectOfType<HUDIndicator>().GetComponent<UnityEngine.UI.Image>().fillAmount);
        Warp(Spot("Landing", new Vector3(0, 2, -300)));
        Do("axis WHEEL_BRAKE 1");
        FlyLevel(20, "end");
        Assert.Equal("end", Current());
        Assert.Equal(1, PlayerPrefs.GetInt("MISSION_" + FirstFlight));
        float time = Mission.MissionTime;
        Wait(6.5f);
        Assert.Equal(time, Mission.MissionTime);
        Assert.Contains("SCREEN END/Title: MISSION ACCOMPLISHED", Do("texts"));
        Scene.NoErrors();

        // Fly again and leave the map: after 15 s of warnings the aircraft blows up and the mission fails 5 s later.
        Assert.Contains("clicked", Do("click \"GAME_UI/Bkg/SCREEN END/ButtonsAccomplished/ButtonRestart\""));
        Assert.Equal("Waypoint 1", Current());
        Warp(GameManager.AircraftPosition + new Vector3(0, 0, -6500));
        Wait(2);
        Assert.Contains("ChatBox/Text: You're leaving the simulation area", Do("texts"));
        Wait(13.5f);
        Assert.False(Aircraft.destroyed);
        Wait(1);
        Assert.True(Aircraft.destroyed);
        Wait(5.5f);
        AssertFailed();
    }

    [Fact]
    public void J20_StepsCompleteOrFailByTheirOwnRule()
    {
        // Distance from waypoint: not within 600 m of the training area in 15 s.
        Fly(School);
        Assert.Equal("Distance From Area", Current());
        Assert.Contains("Distance from training area", Do("texts"));
        Warp(Spot("Start", new Vector3(0, 0, -3000)));
        FlyLevel(15.5f);
        AssertFailed();

        // Reaching it completes it; leaving the check area for 5 s fails.
        Fly(School);
        Warp(Spot("Check Area", new Vector3(0, 0, -500)));
        Assert.Equal("Check Area", Current());
        Warp(Spot("Check Area", new Vector3(0, 0, 1500)));
        FlyLevel(4.5f);
        Assert.Contains("Fail Timer:", Do("texts"));
        FlyLevel(1);
        AssertFailed();

        // 4 s in the area completes it; below 600 ft for 3 s fails the fly over.
        Fly(School);
        Warp(Spot("Check Area", new Vector3(0, 0, -300)));
        FlyLevel(4.3f);
        Assert.Equal("Fly Over", Current());
        Warp(Spot("Check Area", new Vector3(0, -200, 0)));
        FlyLevel(3.3f);
        AssertFailed();

        // 4 s above completes the fly over; above 1500 ft for 3 s fails the fly under.
        Fly(School);
        Warp(Spot("Check Area", new Vector3(0, 0, -300)));
        FlyLevel(8.6f);
        Assert.Equal("Fly Under", Current());
        Warp(Spot("Check Area", new Vector3(0, 300, 0)));
        FlyLevel(3.3f);
        AssertFailed();

        // Flown hands off from the start, the steps complete on the way north; the autopilot turns to 270 and flies to
        // the fix, where it is switched off.
        Fly(School, 0f);
        Wait(27);
        Assert.Equal("Approach Fix", Current());
        TGAutoPilot autopilot = Aircraft.autoPilot;
        Assert.True(autopilot.headingController.enabled && autopilot.altitudeController.enabled && autopilot.throttleController.enabled);
        Assert.Equal(270f, autopilot._desiredHeading);
        Wait(8);
        Assert.InRange(Aircraft.instrumentsManager.GetHeadingDegrees(), 250f, 340f);
        Wait(44);
        Assert.Equal("Landing", Current());
        Assert.False(autopilot.headingController.enabled || autopilot.altitudeController.enabled || autopilot.throttleController.enabled);
        Scene.NoErrors();

        // Landing on the moving bus: 3 s on its roof with the wheels down completes it.
        Fly(Bus, 0f);
        Transform bus = Mission.Instance.transform.Find("Landing On Vehicle/Bus");
        Assert.Equal("Landing On Vehicle", Current());
        Do("key G");
        Do($"set {GameScene.ThrottleSlider} Slider value 0.5");
        FlyLevel(3.2f);
        Do("axis ELEVATOR 1");
        Warp(bus.position - GameManager.WorldOffset + new Vector3(0, MissionPrefabs.BusDeck + Aircraft.groundPosition.y + 0.2f, -3));
        // On the roof the player brakes when ahead of its middle and gives throttle when behind.
        for (int i = 0; i < 40 && Current() != "end"; i++)
        {
            bool ahead = Vector3.Dot(Aircraft.transform.position - bus.position, bus.forward) > -2;
            Do("axis WHEEL_BRAKE " + (ahead ? 1 : 0));
            Do($"set {GameScene.ThrottleSlider} Slider value {(ahead ? 0 : 0.4f)}");
            Wait(0.1f);
        }
        Assert.Equal("end", Current());
        Assert.Equal(bus, Aircraft.transform.parent);
        Assert.Contains("MissionComplete(Clone)/Line1: ACCOMPLISHED", Do("texts"));
        Scene.NoErrors();
    }

    [Fact]
    public void J21_CombatAndEscort()
    {
        Fly(Patrol);
        var group = Mission.Instance.transform.Find("Enemy Group").GetComponent<EnemyGroupModule>();
        Transform enemy1 = group.transform.Find("Enemy 1"), enemy2 = group.transform.Find("Enemy 2");
        Vector3 from = enemy1.position - GameManager.WorldOffset;
        FlyLevel(1.2f);
        Assert.True((enemy1.position - GameManager.WorldOffset - from).z > 40);
        Assert.Equal(enemy1, group.NearestTarget);
        Assert.True(UnityEngine.Object.FindObjectOfType<FSTargetHUD>().GetComponent<UnityEngine.UI.Image>().enabled);
        Assert.Contains("ChatBox/Text: Destroyed: 0/2", Do("texts"));
        Assert.Contains("clicked", Do("click " + GameScene.Hud + "/ButtonFireMissile"));
        FlyLevel(3.5f);
        Assert.True(enemy1.GetComponent<FSWayPointFollow>().IsDestroyed);
        Assert.Contains("ChatBox/Text: Destroyed: 1/2", Do("texts"));
        FlyLevel(1);
        Assert.Equal(enemy2, group.NearestTarget);
        Do("click " + GameScene.Hud + "/ButtonFireMissile");
        FlyLevel(5);
        Assert.True(enemy2.GetComponent<FSWayPointFollow>().IsDestroyed);
        Assert.Equal("end", Current());
        Assert.Contains("MissionComplete(Clone)/Line1: ACCOMPLISHED", Do("texts"));
        Scene.NoErrors();

        // An enemy behind on the right puts the target marker on the right.
        Fly(Patrol);
        Vector3 start = GameManager.AircraftPosition;
        FlyLevel(1.2f);
        Warp(Spot("Enemy Group/Enemy 1", new Vector3(-30, 0, 100)));
        Wait(0.1f);
        Assert.True(UnityEngine.Object.FindObjectOfType<FSTargetHUD>().transform.localPosition.x > 0);

        // Staying more than 5 km from the enemies warns every 3 s and fails after 15 s.
        Warp(start + new Vector3(0, 0, -6000));
        FlyLevel(3.2f);
        Assert.Contains("MissionFeedback/Message: You are getting too far from the enemies.", Do("texts"));
        FlyLevel(12.2f);
        AssertFailed();

        // The escort ends with the cargo plane's path; it fails when the player stays 1500 m behind for 10 s.
        Fly(Escort);
        Assert.Equal("Escorting", Current());
        FlyLevel(15);
        Assert.Equal("Escorting", Current());
        FlyLevel(15, "end");
        Assert.Equal("end", Current());
        Assert.Contains("MissionComplete(Clone)/Line1: ACCOMPLISHED", Do("texts"));
        Scene.NoErrors();

        // With a step after the escort, the cargo plane slows to a stop at its path's end.
        Fly(Escort);
        Mission.Instance.modules.Add(new GameObject("Hold").AddComponent<WaypointModule>());
        FlyLevel(30, "Hold");
        FlyLevel(21);
        Assert.True(Mission.Instance.transform.Find("Escorting/Cargo Plane").GetComponent<FSWayPointFollow>().Stop);

        Fly(Escort);
        FlyLevel(2);
        Warp(GameManager.AircraftPosition + new Vector3(0, 0, -2500));
        FlyLevel(9);
        Assert.Equal("Escorting", Current());
        FlyLevel(1.5f);
        AssertFailed();
    }

    [Fact]
    public void J22_CinematicsMoveTheCutsceneCamerasAndHandBack()
    {
        Fly(AirShow);
        FlyLevel(5);
        Assert.Equal("Airplane Cinematic", Current());
        var rig = UnityEngine.Object.FindObjectOfType<CutsceneManager>();
        var brain = Camera.main.GetComponent<CinemachineBrain>();
        Assert.True(brain.enabled);
        Assert.Equal(rig.cameraOrbit.cameraBase, brain.ActiveVirtualCamera);
        Vector3 seen = Camera.main.transform.position;
        Assert.InRange(Vector3.Distance(seen, GameManager.AircraftTransform.position), 20f, 30f);
        float bias = rig.cameraOrbit.orbitalTransposer.m_Heading.m_HeadingBias;
        FlyLevel(1);
        Assert.InRange(rig.cameraOrbit.orbitalTransposer.m_Heading.m_HeadingBias - bias, 35f, 45f);

        FlyLevel(2.5f);
        Assert.Equal("Track Cinematic", Current());
        Assert.Equal(rig.cameraDrone.cameraBase, brain.ActiveVirtualCamera);
        seen = Camera.main.transform.position;
        FlyLevel(1);
        Assert.InRange(Vector3.Distance(seen, Camera.main.transform.position), 90f, 110f);
        Vector3 toAircraft = (GameManager.AircraftTransform.position - Camera.main.transform.position).normalized;
        Assert.True(Vector3.Dot(Camera.main.transform.forward, toAircraft) > 0.99f);

        FlyLevel(6);
        Assert.Equal("Waypoint Finish", Current());
        Assert.False(brain.enabled);
        Assert.True(Vector3.Distance(Camera.main.transform.position, GameManager.AircraftTransform.position) < 30);
        Warp(Spot("Waypoint Finish"));
        Assert.Equal("end", Current());
        Scene.NoErrors();

        // A static shot with no arc holds its framing for its time, then hands on.
        Fly(AirShow);
        var shot = Mission.Instance.transform.Find("Airplane Cinematic").GetComponent<AirplaneCinematicModule>();
        shot.shotStyle = AirplaneCinematicModule.AirplaneShots.Static;
        shot.arc = 0;
        FlyLevel(9, "Track Cinematic");
        Assert.Equal("Track Cinematic", Current());
    }
}
