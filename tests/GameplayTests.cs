using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>
/// Issue 6 in GameScene: cameras (J10), best moments (J11), sounds and callouts (J12), pause (J13) and flight
/// hours (J14), each driven by host commands as the player gives them.
/// </summary>
public class GameplayTests
{
    const string Hud = "GAME_UI/Bkg/HUD";
    const string Paused = "GAME_UI/Bkg/SCREEN PAUSE/Background/SimulationPaused";

    static void Fly(string aircraft = "cessna_182", params (string, object)[] prefs)
    {
        var all = new List<(string, object)> { ("OPTIONS_CONTROLLER", "JOYSTICK"), ("MENU_FREE_FLIGHT_LAST_AIRCRAFT_SELECTED", aircraft) };
        all.AddRange(prefs);
        Scene.Load("GameScene", all.ToArray());
    }

    static TGAircraft Aircraft { get { return GameManager.instance.aircraft; } }

    /// <summary> Full throttle down the runway, then a pull on the stick until airborne. </summary>
    static void TakeOff()
    {
        Scene.Do("set " + Hud + "/SliderThrottle Slider value 1");
        Scene.Do("wait 12");
        Scene.Do("axis ELEVATOR -0.5");
        Scene.Do("wait 6");
        Scene.Do("axis ELEVATOR 0");
    }

    [Fact]
    public void J10_CameraButtonCyclesTheViewsAndResetsADraggedView()
    {
        Fly();
        TGCameraManager cameras = GameManager.instance.cameraManager;
        string[] names = cameras.GetCameraNames();
        Assert.Equal(new[] { "Follow", "Cockpit", "Clear" }, names.Take(3));
        Assert.Equal(new[] { "Tower", "Cinematic" }, names.Skip(names.Length - 2));
        Assert.True(names.Length > 5);   // the aircraft's own views between them
        for (int i = 1; i <= names.Length; i++)
        {
            Scene.Do("click " + Hud + "/Camera");
            int index = i % names.Length;
            Assert.Equal(index, cameras.GetCameraActive());
            Assert.Equal(names[index], Scene.Text(Hud + "/Names/Camera"));
            Assert.Equal(names[index] == "Cockpit", TGAircraftSoundManager.isInsideCockpit);
        }

        // Back on the follow camera: a drag turns the view and the button becomes "reset view".
        Transform center = HostCommands.Find("camera_target_center").transform;
        Scene.Do("mouse 0 down");
        Scene.Do("axis \"Mouse X\" 1");
        Scene.Do("wait 0.5");
        Scene.Do("axis \"Mouse X\" 0");
        Scene.Do("mouse 0 up");
        Scene.Do("wait 0.1");
        HUDCamera button = Scene.Find<HUDCamera>(Hud + "/Camera");
        Assert.True(button.ResetAvailable);
        Assert.Same(button.ResetCameraIcon, button.MyImg.sprite);
        Assert.True(Mathf.Abs(Mathf.DeltaAngle(Aircraft.transform.eulerAngles.y, center.eulerAngles.y)) > 30);
        Scene.Do("click " + Hud + "/Camera");
        Assert.False(button.ResetAvailable);
        Assert.Same(button.CameraIcon, button.MyImg.sprite);
        Assert.Equal(0, cameras.GetCameraActive());
        Assert.True(Mathf.Abs(Mathf.DeltaAngle(Aircraft.transform.eulerAngles.y, center.eulerAngles.y)) < 1);
        Scene.NoErrors();
    }

    static string F(float v) { return v.ToString(System.Globalization.CultureInfo.InvariantCulture); }

    /// <summary>
    /// The player's hands for some seconds: stick toward the attitude that gives the climb rate wanted for the
    /// altitude (in m above the ground), throttle to hold that rate; toward the ground, a flare from 6 m.
    /// </summary>
    static void Hold(float seconds, float altitude)
    {
        for (float t = 0; t < seconds; t += 0.1f)
        {
            Rigidbody body = Aircraft.aircraftRigidBody;
            float height = Aircraft.instrumentsManager.GetAltitudeMeters();
            float climb = Mathf.Clamp((altitude - height) / 3f, -3f, 3f);
            float pitch = -Mathf.DeltaAngle(0, Aircraft.transform.eulerAngles.x);
            float pitchRate = -Aircraft.transform.InverseTransformDirection(body.angularVelocity).x * Mathf.Rad2Deg;
            bool flare = altitude == 0 && height < 6;
            float wanted = flare ? 3f : Mathf.Clamp(3f + 1.5f * (climb - body.velocity.y), -6f, 12f);
            float throttle = flare ? 0f : Mathf.Clamp(0.4f + 0.3f * (climb - body.velocity.y), 0f, 1f);
            Scene.Do("axis ELEVATOR " + F(Mathf.Clamp(0.2f * (pitch - wanted) + 0.15f * pitchRate, -1f, 1f)));
            Scene.Do("set " + Hud + "/SliderThrottle Slider value " + F(throttle));
            Scene.Do("wait 0.1");
        }
    }

    [Fact]
    public void J11_BestMomentsReplayTheFlightWithCutsAndCaptionsThenReturn()
    {
        Fly("a320");
        Scene.Do("key F");
        Scene.Do("set " + Hud + "/SliderThrottle Slider value 1");
        Scene.Do("axis ELEVATOR -1");
        for (int i = 0; i < 600 && Aircraft.instrumentsManager.GetAltitudeMeters() < 10; i++)
            Scene.Do("wait 0.1");
        Hold(3, 15);
        Scene.Do("key G");                      // gear up
        Hold(7, 15);
        for (int i = 0; i < 4; i++)
            Scene.Do("key F");                  // flaps full
        Hold(7, 15);
        Scene.Do("key G");                      // gear down
        float gearDown = Aircraft.flightUpdateTime;
        Hold(7, 15);
        while (!Aircraft.wheels.Any(w => w.isGrounded) && Aircraft.flightUpdateTime < 150)
            Hold(0.1f, 0);
        Scene.Do("axis ELEVATOR 0.3");
        Scene.Do("set " + Hud + "/SliderThrottle Slider value 0");
        Scene.Do("key P");                      // spoilers
        // Rolls out until the middle of the flight falls just before the gear came down, so that the reel's
        // "middle of the flight" shot gives way to the gear's.
        Scene.Do("wait " + F(Mathf.Max(8f, 2 * gearDown - 4 - Aircraft.flightUpdateTime)));
        Assert.False(Aircraft.destroyed);
        Scene.NoErrors();

        Vector3 pressed = Aircraft.transform.position - GameManager.WorldOffset;
        Scene.Do("click " + Hud + "/ButtonPause");
        Scene.Do("click \"" + Paused + "/ButtonBestMoments\"");
        TGCameraManager cameras = GameManager.instance.cameraManager;
        var info = GameObject.FindObjectOfType<InfoBoxBehaviour>();
        Assert.True(Aircraft.isReplay);
        Assert.Equal(1f, Time.timeScale);
        Assert.False(Scene.Find<Canvas>("GAME_UI").enabled);
        Assert.True(TGTools.RecordGameplay.isRecording);
        var shots = new List<string>();
        for (int frame = 0; frame < 60 * 40 && Aircraft.isReplay; frame++)
        {
            string shot = info.upperText.text + " @ " + cameras.cameras[cameras.GetCameraActive()].settings.cameraName;
            if (shots.Count == 0 || shots[shots.Count - 1] != shot)
                shots.Add(shot);
            EngineLoop.Step();
        }
        Assert.Equal(new[] { "Taking-Off @ Wing", "Retracting Gears @ Gear", "Opening Flaps @ Wing", "Lowering Gears @ Gear", "Landing @ Wing" }, shots);

        // Back to the flight: the follow camera, the HUD, the recording stopped, the clock running.
        Assert.False(Aircraft.isReplay);
        Assert.True(Vector3.Distance(pressed, Aircraft.transform.position - GameManager.WorldOffset) < 0.5f);
        Assert.Equal(0, cameras.GetCameraActive());
        Assert.True(Scene.Find<Canvas>("GAME_UI").enabled);
        Assert.False(info.gameObject.activeSelf);
        Assert.False(TGTools.RecordGameplay.isRecording);
        Assert.Equal(1, TGTools.RecordGameplay.recordingsStopped);
        float flown = Aircraft.flightUpdateTime;
        Scene.Do("wait 1");
        Assert.True(Aircraft.flightUpdateTime > flown + 0.9f);
        Scene.NoErrors();
    }

    [Fact]
    public void J12_SoundsFollowTheAircraftAndTGSayCallsOutClipByClip()
    {
        Fly();
        Scene.Do("wait 1");
        TGAircraftSoundManager sounds = Aircraft.soundsManager;
        TGEngineSoundManager engine = Aircraft.aircraftEngines[0].GetComponent<TGEngineSoundManager>();
        AudioSource running = engine.combustionSounds[0].audioSource, wind = sounds.windAudios[0].audioSource;
        Assert.True(running.isPlaying && wind.isPlaying);
        float idleVolume = running.volume, idlePitch = running.pitch;
        Assert.True(wind.volume < 0.01f);

        // Full throttle: the engine gets louder and higher, the wind rises with the speed.
        Scene.Do("set " + Hud + "/SliderThrottle Slider value 1");
        Scene.Do("wait 6");
        Assert.True(running.volume > idleVolume && running.pitch > idlePitch);
        Assert.True(wind.volume > 0.02f && wind.pitch > 0);
        // Full back stick on the roll rears the nose past the stall angle: the warning sounds until released.
        Scene.Do("axis ELEVATOR -1");
        for (int i = 0; i < 60 && !sounds.stallWarning[0].audioSource.isPlaying; i++)
            Scene.Do("wait 0.1");
        Assert.True(sounds.stallWarning[0].audioSource.isPlaying);
        Scene.Do("axis ELEVATOR 1");
        Scene.Do("wait 2");
        Assert.False(sounds.stallWarning[0].audioSource.isPlaying);
        Scene.Do("key F");
        Assert.True(sounds.flaps[0].audioSource.isPlaying);
        Scene.Do("key O");
        Assert.True(sounds.exitOpen[0].audioSource.isPlaying);
        // The engine switch: the running loop stops, the shutdown plays.
        Scene.Do("click \"" + Hud + "/DrawerEngine/Mask/Drawer/OnOffItem(Clone)\"");
        Assert.False(running.isPlaying);
        Assert.True(engine.shutDownSounds[0].audioSource.isPlaying);

        // Gear up once airborne (the jet's gear retracts).
        Fly("a320");
        Scene.Do("set " + Hud + "/SliderThrottle Slider value 1");
        Scene.Do("axis ELEVATOR -1");
        for (int i = 0; i < 600 && Aircraft.instrumentsManager.GetAltitudeMeters() < 10; i++)
            Scene.Do("wait 0.1");
        Scene.Do("key G");
        Assert.True(Aircraft.soundsManager.gearUp[0].audioSource.isPlaying);
        Assert.False(Aircraft.soundsManager.gearDown[0].audioSource.isPlaying);

        // The callouts, reached through GameManager.TgSay.
        Assert.Equal("TGSay Manager", Scene.Do("get - GameManager TgSay"));
        var say = Scene.Find<TGSay>("TGSay Manager");
        Assert.Equal(new[] { "turn_right_to_0", "instructor_number_2", "instructor_number_7", "instructor_number_0", "degrees_0" },
            Say("sayDegrees 270 true true", say));
        Assert.Equal("Turn right to 270 degrees.", say.getText());
        // Below 3500 ft, so a climb; the tower speaks.
        Assert.Equal(new[] { "climb_to_1", "tower_number_3", "thousand_1", "tower_number_5", "hundred_1", "feet_1" },
            Say("sayAltitude 3500 true false", say));
        Assert.Equal("Climb to 3500 feets.", say.getText());
        // Thirty-five thousand twenty-one: the tens clip for the ten thousands, the units clip for the thousands.
        Assert.Equal(new[] { "reach_the_speed_of_0", "instructor_number_21", "instructor_number_5", "thousand_0", "instructor_number_20", "instructor_number_1", "kilometers_per_hour_0" },
            Say("saySpeed 35021 true true", say));
        Assert.Equal("Reach the speed of 35021 kilometers per hour.", say.getText());
        Scene.NoErrors();
    }

    /// <summary> Asks for a callout and lists the clips as they start, until the message is complete. </summary>
    static List<string> Say(string call, TGSay say)
    {
        var clips = new List<string>();
        bool done = false;
        Action complete = () => done = true;
        say.OnMessageComplete += complete;
        Scene.Do("call \"TGSay Manager\" TGSay " + call);
        AudioSource voice = say.myAudio;
        bool wasPlaying = false;
        AudioClip lastClip = null;
        float lastTime = 0f;
        for (int frame = 0; frame < 600 && !done; frame++)
        {
            if (voice.isPlaying && (!wasPlaying || voice.clip != lastClip || voice.time < lastTime))
                clips.Add(voice.clip.name);
            wasPlaying = voice.isPlaying;
            lastClip = voice.clip;
            lastTime = voice.time;
            EngineLoop.Step();
        }
        say.OnMessageComplete -= complete;
        Assert.True(done);
        return clips;
    }

    [Fact]
    public void J13_PauseStopsTimeAndItsScreenResumesRestartsAndLeaves()
    {
        Fly();
        Scene.Do("wait 1");
        Scene.Do("click " + Hud + "/ButtonPause");
        Assert.Equal(0f, Time.timeScale);
        Assert.True(Scene.Active("GAME_UI/Bkg/SCREEN PAUSE"));
        Assert.False(TGTools.Ads.bannerVisible);
        float flown = Aircraft.flightUpdateTime;
        Scene.Do("wait 1");
        Assert.Equal(flown, Aircraft.flightUpdateTime);

        // Simulation speed is chosen on the pause screen and applies on resume.
        Scene.Do("set \"" + Paused + "/SimulationSpeed\" Slider value 4");
        Assert.Equal("4X", Scene.Text(Paused + "/SimulationSpeedText"));
        Scene.Do("click \"" + Paused + "/ButtonResume\"");
        Assert.Equal(4f, Time.timeScale);
        Assert.False(Scene.Active("GAME_UI/Bkg/SCREEN PAUSE"));
        Assert.True(TGTools.Ads.bannerVisible);

        // Left idle on the runway, the game pauses itself after 5 minutes.
        Scene.Do("wait 70");
        Assert.False(Scene.Active("GAME_UI/Bkg/SCREEN PAUSE"));
        Scene.Do("wait 7");
        Assert.True(Scene.Active("GAME_UI/Bkg/SCREEN PAUSE"));
        Assert.Equal(0f, Time.timeScale);

        Scene.Do("click \"" + Paused + "/ButtonRestart\"");
        Assert.Equal("GameScene", EngineLoop.CurrentScene);
        Assert.Equal(1f, Time.timeScale);
        Assert.True(Aircraft.flightUpdateTime < 0.1f);
        Scene.Do("wait 1");
        Scene.Do("click " + Hud + "/ButtonPause");
        Scene.Do("click \"" + Paused + "/ButtonMenu\"");
        Assert.Equal("MenuScene", EngineLoop.CurrentScene);
        Assert.Equal(1f, Time.timeScale);
        Assert.InRange(PlayerPrefs.GetFloat("TOTAL_FLIGHT_HOURS"), 77.5f, 78.5f);   // both flights counted: 77 s and 1 s
        Scene.NoErrors();
    }

    [Fact]
    public void J14_FlightHoursCountSaveRankReportAndDoubleByVideo()
    {
        // 9 h 59 min 10 s flown before: this flight of over a minute makes 10 h, the rank Private.
        Fly("cessna_182", ("TOTAL_FLIGHT_HOURS", 35950f));
        Assert.Equal(GameManager.PlayerRanks.Student, GameManager.PlayerRank);
        TakeOff();
        Scene.Do("wait 43");
        Assert.InRange(GameManager.FlightTime, 60f, 62f);
        Assert.InRange(PlayerPrefs.GetFloat("CACHED_FLIGHT_HOURS"), 59.9f, 60.1f);   // the 60 s autosave

        // A dive into the ground: the clock stops.
        Scene.Do("axis ELEVATOR 1");
        Scene.Do("set " + Hud + "/SliderThrottle Slider value 0");
        for (int i = 0; i < 50 && !Aircraft.destroyed; i++)
            Scene.Do("wait 1");
        Assert.True(Aircraft.destroyed);
        float flown = GameManager.FlightTime;
        Scene.Do("wait 6");
        Assert.Equal(flown, GameManager.FlightTime);

        // Giving up shows the end of flight screen with this flight's minutes; the total goes to the leaderboard.
        Scene.Do("click GAME_UI/Bkg/ReviveAirplanePanel/ButtonGiveUp");
        int minutes = (int)(flown / 60);
        Assert.Equal(minutes + " MIN", Scene.Text("GAME_UI/Bkg/SCREEN END/Hours/TimePlayed"));
        Assert.Equal(minutes + " MIN", Scene.Text("GAME_UI/Bkg/SCREEN END/Hours/Total"));
        float total = PlayerPrefs.GetFloat("TOTAL_FLIGHT_HOURS");
        Assert.InRange(total, 35950f + flown - 1, 35950f + flown + 1);
        Assert.Equal((long)total, TGTools.Social.reportedScores[TGTools.TGLeaderBoardID.hours]);
        Assert.Equal(GameManager.PlayerRanks.Private, GameManager.PlayerRank);
        // Billing answers unpaid: no club bonus, the club is offered.
        Assert.False(Scene.Active("GAME_UI/Bkg/SCREEN END/Hours/Member"));
        Assert.True(Scene.Active("GAME_UI/Bkg/SCREEN END/Hours/NotMember"));
        Scene.Do("wait 1");
        Assert.True(Scene.Find<RectTransform>("GAME_UI/Bkg/SCREEN END/Hours/WatchVideo/ButtonWatchVideo").localScale.x > 1f);   // pulses while paused

        // The rewarded video doubles the flight's time.
        Scene.Do("click \"GAME_UI/Bkg/SCREEN END/Hours/WatchVideo/ButtonWatchVideo\"");
        Assert.Equal(minutes + " MIN", Scene.Text("GAME_UI/Bkg/SCREEN END/Hours/VideoWatched/Text"));
        Assert.Equal(2 * minutes + " MIN", Scene.Text("GAME_UI/Bkg/SCREEN END/Hours/Total"));
        Assert.Equal(total + minutes * 60, PlayerPrefs.GetFloat("TOTAL_FLIGHT_HOURS"));
        Scene.NoErrors();

        // At exactly 10 h the hours screen shows the helicopter earned, as the Fly button grants it.
        Scene.Load("MenuScene", ("TOTAL_FLIGHT_HOURS", 36000f));
        Assert.True(Scene.Active("Menu Canvas/Flight Hours Screen/helicoptercivil/Earned"));
    }
}
