using System;
using System.Globalization;
using UnityEngine;
using Xunit;

/// <summary>
/// The flying jobs (J02, J05-J09) in GameScene: the aircraft prefabs on the real parts, flown through the HUD and the
/// player's axes by the host's commands.
/// </summary>
public class FlightTests
{
    const string Hud = GameScene.Hud + "/";
    const string Runway = "lasvegas/lasvegas_airports/KLAS/Runway 01R-19L";

    static TGAircraft A { get { return GameManager.instance.aircraft; } }
    static TGInstrumentsManager Gauges { get { return A.instrumentsManager; } }

    /// <summary>
    /// A free flight from KLAS runway 01R in the given aircraft. The phone is held level and calibrated on the screen the
    /// first tilt flight shows; the stick is then the keyboard's axes, which add to the tilt.
    /// </summary>
    static void Fly(string aircraft, params (string, object)[] more)
    {
        GameManager.FirstAccelerometerPlay = true;
        var prefs = new (string, object)[] { ("GAME_MODE", "FREEFLIGHT"), ("FREEFLIGHT_CITY", "lasvegas"), ("FREEFLIGHT_AIRPORT", "KLAS"),
            ("OPTIONS_CONTROLLER", "ACCELEROMETER"), ("MENU_FREE_FLIGHT_LAST_AIRCRAFT_SELECTED", aircraft) };
        Scene.Load("GameScene", Concat(prefs, more));
        Scene.Do("tilt 0 -0.6 -0.8");
        Scene.Do("wait 3.5");
        Scene.Do("click GAME_UI/Bkg/CalibrateScreen");
        Scene.Do("wait 0.5");
        Scene.NoErrors();
    }

    static (string, object)[] Concat((string, object)[] a, (string, object)[] b)
    {
        var all = new (string, object)[a.Length + b.Length];
        a.CopyTo(all, 0);
        b.CopyTo(all, a.Length);
        return all;
    }

    static string F(float v) { return v.ToString("0.###", CultureInfo.InvariantCulture); }

    static void Throttle(float v) { Scene.Do("set " + Hud + "SliderThrottle Slider value " + F(v)); }

    static TGControlSurface Elevator { get { return Array.Find(A.controlSurfaces, c => c.AxisName == TGControllerSurface.ELEVATOR); } }
    static float Heading { get { return Mathf.DeltaAngle(0f, Gauges.GetHeadingDegrees()); } }
    static float Climb { get { return Gauges.GetRateOfClimbMPS(); } }
    static Vector3 OnRunway { get { return HostCommands.Find(Runway).transform.InverseTransformPoint(A.transform.position); } }

    /// <summary>
    /// The player's hands on the stick: every 0.1 s the elevator holds a climb rate (or is left alone when climb is null) and
    /// the ailerons a bank (from a heading when bank is null), until done() or the time runs out.
    /// </summary>
    static void Hands(float seconds, Func<bool> done, Func<float?> climb, Func<float?> bank, Func<float> heading = null)
    {
        float t = 0f;
        while (t < seconds && !done())
        {
            float? vs = climb(), b = bank();
            if (b == null)
                b = Mathf.Clamp(Mathf.DeltaAngle(Heading, heading()) * 2.5f, -25f, 25f);
            // The faster the aircraft, the less the stick moves the elevator (its keyboard response), so the hand goes further.
            float gain = 0.15f / Elevator.KeyboardResponse.Evaluate(Gauges.GetAirspeedKnots());
            if (vs != null)
                Scene.Do("axis ELEVATOR " + F(Mathf.Clamp((Climb - vs.Value) * gain, -1f, 1f)));
            float ail = Mathf.Clamp((b.Value - Gauges.GetBankDegreesSigned()) * 0.04f, -1f, 1f);
            Scene.Do("axis AILERON " + F(ail));
            Scene.Do("wait 0.1");
            t += 0.1f;
        }
    }

    /// <summary> Heading that brings the aircraft back over the runway's centre line (runway heading 000). </summary>
    static float ToCentreLine() { return Mathf.Clamp(-OnRunway.x * 0.25f, -20f, 20f); }

    /// <summary> Climb rate that brings the aircraft to a height over the ground. </summary>
    static float? Hold(float height) { return Mathf.Clamp((height - Gauges.GetAltitudeMeters()) * 0.3f, -4f, 4f); }

    [Fact]
    public void J02_TakesOffClimbsTurnsStallsAndLandsOnTheRunway_HelicopterLifts()
    {
        Fly("cessna_182");
        Throttle(1f);
        Hands(30f, () => Gauges.GetAirspeedKnots() > 55f, () => null, () => 0f);
        Scene.Do("axis ELEVATOR -0.5");
        Scene.Do("wait 3");
        Assert.Equal(0, Gauges.GetWheelGroundedCount());
        Hands(30f, () => Gauges.GetAltitudeMeters() > 40f, () => Hold(45f), () => null, ToCentreLine);
        Assert.True(Gauges.GetAltitudeMeters() > 40f, "climbs");

        // Stick fully back with the power off: the wing stalls and the warning sounds; stick free and power on to recover.
        Throttle(0f);
        Scene.Do("axis AILERON 0");
        Scene.Do("axis ELEVATOR -1");
        for (float t = 0; t < 15f && !Gauges.GetAirplaneStalling(); t += 0.1f)
            Scene.Do("wait 0.1");
        Assert.True(Gauges.GetAirplaneStalling(), "stalls");
        Assert.True(A.soundsManager.stallWarning[0].audioSource.isPlaying, "stall warning");
        Scene.Do("axis ELEVATOR 0");
        Throttle(1f);
        Scene.Do("wait 1");
        Hands(15f, () => Climb > 0f && Gauges.GetAirspeedKnots() > 60f, () => Gauges.GetAirspeedKnots() > 55f ? 0f : (float?)null, () => 0f);
        Assert.False(Gauges.GetAirplaneStalling());
        Assert.False(A.soundsManager.stallWarning[0].audioSource.isPlaying);

        // A bank to the right with the ailerons turns the aircraft.
        Throttle(0.6f);
        Hands(3f, () => false, () => Hold(45f), () => 30f);
        float bank = Gauges.GetBankDegreesSigned(), heading = Heading;
        Assert.True(bank > 20f, "banks right: " + bank);
        Assert.True(heading > 5f, "turns right: " + heading);

        // Power off, flaps down, back to the centre line on the way down the glide; flare, touch down, brake to a stop.
        Throttle(0f);
        Scene.Do("key F");
        Scene.Do("key F");
        Hands(40f, () => Gauges.GetAltitudeMeters() < 5f, () => -3f, () => null, ToCentreLine);
        Hands(15f, () => Gauges.GetWheelGroundedCount() == A.wheels.Length, () => -0.6f, () => null, ToCentreLine);
        Scene.Do("axis ELEVATOR 0");
        Scene.Do("axis AILERON 0");
        Scene.Do("call GAME_UI HUDManager onBrakePress true");
        Scene.Do("wait 15");
        Assert.False(A.destroyed);
        Assert.InRange(Gauges.GetAirspeedKnots(), 0f, 2f);
        Assert.Equal(A.wheels.Length, Gauges.GetWheelGroundedCount());
        Assert.Equal("Runway 01R-19L", A.wheels[1].wheelHit.collider.name);
        Scene.NoErrors();

        // The helicopter climbs off the pad on its rotor.
        Fly("bell_206");
        Assert.Equal(A.wheels.Length, Gauges.GetWheelGroundedCount());
        Throttle(1f);
        Scene.Do("wait 6");
        Assert.True(A.rotors[0].CurrentRPM > 0.8f * A.rotors[0].MaxRPM);
        Assert.Equal(0, Gauges.GetWheelGroundedCount());
        Assert.True(Gauges.GetAltitudeMeters() > 10f, "helicopter climbs: " + Gauges.GetAltitudeMeters());
        // At twice the speed a frame spans two physics steps; each press of the engine switch still turns the rotor once.
        Scene.Do("click " + Hud + "ButtonPause");
        Scene.Do("set " + Paused + "SimulationSpeed\" Slider value 2");
        Scene.Do("click " + Paused + "ButtonResume\"");
        foreach (var state in new[] { TGRotor.RotorStateEnum.OFF, TGRotor.RotorStateEnum.RUNNING, TGRotor.RotorStateEnum.OFF })
        {
            Scene.Do("key I");
            Scene.Do("wait 0.1");
            Assert.Equal(state, A.rotors[0].engineState);
        }
        Scene.NoErrors();

        // The a320 settles on its wheels at the spawn instead of bouncing on them.
        Fly("a320");
        float bounce = 0f;
        for (int i = 0; i < 20; i++)
        {
            Scene.Do("wait 0.1");
            bounce = Mathf.Max(bounce, Mathf.Abs(A.aircraftRigidBody.velocity.y));
        }
        Assert.True(bounce < 0.03f, "bounce " + bounce);
        Scene.NoErrors();
    }

    /// <summary> Takes off from 01R at full power and climbs straight out to a height over the ground. </summary>
    static void TakeOff(float height, float rotateKnots = 55f)
    {
        Throttle(1f);
        Hands(60f, () => Gauges.GetAirspeedKnots() > rotateKnots, () => null, () => 0f);
        Scene.Do("axis ELEVATOR -0.5");
        Hands(10f, () => Gauges.GetAltitudeMeters() > 10f, () => null, () => 0f);
        Hands(60f, () => Gauges.GetAltitudeMeters() > height - 5f, () => Hold(height), () => null, () => 0f);
    }

    const string AutoPilot = Hud + "DrawerAutoPilot/Mask/Drawer/";

    /// <summary> Holds an arrow of the autopilot drawer's row for a while, as a finger on it does. </summary>
    static void Arrow(string row, int direction, float seconds)
    {
        Scene.Do("call \"" + AutoPilot + row + "\" AutoPilotTypeController OnClickArrow " + direction);
        Scene.Do("wait " + F(seconds));
        Scene.Do("call \"" + AutoPilot + row + "\" AutoPilotTypeController OnArrowUp");
    }

    /// <summary> The a320 flying north from a point of the city at a speed, on the drawer's altitude and speed holds. </summary>
    static HUDAutoPilot A320Holding(string at, int speed)
    {
        Fly("a320");
        Scene.Do("call GameManager GameManager WarpAircraft " + at);
        Scene.Do("set \"a320(Clone)\" Rigidbody velocity 0,0," + speed);
        Scene.Do("wait 0.5");
        Scene.Do("click " + Hud + "DrawerAutoPilot/ButtonOpen");
        Scene.Do("click " + AutoPilot + "ALTITUDE/Enable");
        Scene.Do("click " + AutoPilot + "SPEED/Enable");
        return Scene.Find<HUDAutoPilot>(Hud + "DrawerAutoPilot");
    }

    /// <summary> The mean climb rate over a while. </summary>
    static float ClimbOver(float seconds)
    {
        float from = Gauges.GetAltitudeMeters(false);
        Scene.Do("wait " + F(seconds));
        return (Gauges.GetAltitudeMeters(false) - from) / seconds;
    }

    [Fact]
    public void J05_AutopilotHoldsAltitudeSpeedHeadingAndClimbRate()
    {
        Fly("cessna_182");
        TakeOff(100f);
        Throttle(0.7f);
        Hands(8f, () => false, () => Hold(100f), () => 0f);
        Scene.Do("axis ELEVATOR 0");
        Scene.Do("axis AILERON 0");

        // The drawer opens on the present altitude, speed and heading; each switch holds its value.
        Scene.Do("click " + Hud + "DrawerAutoPilot/ButtonOpen");
        var drawer = Scene.Find<HUDAutoPilot>(Hud + "DrawerAutoPilot");
        float altitude = drawer.altitudeValue, speed = drawer.SpeedValue;
        Assert.InRange(altitude, 90f, 110f);
        Scene.Do("click " + AutoPilot + "ALTITUDE/Enable");
        Scene.Do("click " + AutoPilot + "SPEED/Enable");
        Scene.Do("click " + AutoPilot + "HEADING/Enable");
        Arrow("HEADING", 1, 0.5f);
        Arrow("SPEED", -1, 0.3f);
        float heading = drawer.HeadingValue;
        speed = drawer.SpeedValue;
        Assert.InRange(heading, 25f, 40f);
        Scene.Do("wait 30");
        Assert.InRange(Gauges.GetAltitudeMeters(false), altitude - 10f, altitude + 10f);
        Assert.InRange(Gauges.GetAirspeedKMH(), speed - 8f, speed + 8f);
        Scene.Do("wait 20");
        Assert.InRange(Mathf.DeltaAngle(heading, Gauges.GetHeadingDegrees()), -3f, 3f);

        // Turned about on the heading: the aircraft comes round at the altitude it holds.
        float level = Gauges.GetAltitudeMeters(false);
        Arrow("HEADING", 1, 2.3f);
        Scene.Do("wait 90");
        Assert.InRange(Mathf.DeltaAngle(drawer.HeadingValue, Gauges.GetHeadingDegrees()), -3f, 3f);
        Assert.InRange(Gauges.GetAltitudeMeters(false), level - 10f, level + 10f);

        // A higher altitude: the aircraft climbs toward it at no more than the drawer's vertical speed; a higher vertical
        // speed climbs faster.
        Arrow("ALTITUDE", 1, 1.5f);
        Assert.True(drawer.altitudeValue > altitude + 80f);
        Scene.Do("wait 3");
        float slow = ClimbOver(5f);
        Assert.InRange(slow, 0.5f, drawer.VerticalSpeedValue);
        Arrow("VERTICAL SPEED", 1, 0.1f);
        Assert.True(drawer.VerticalSpeedValue > 7f);
        Scene.Do("wait 3");
        Assert.InRange(ClimbOver(5f), slow + 0.8f, drawer.VerticalSpeedValue);

        // The a320 at 250 kt, turned about on the heading: it comes round near the altitude it holds, inside the city.
        drawer = A320Holding("-9000,800,3400", 130);
        Scene.Do("click " + AutoPilot + "HEADING/Enable");
        Scene.Do("wait 20");
        level = Gauges.GetAltitudeMeters(false);
        Arrow("HEADING", 1, 2.3f);
        Scene.Do("wait 180");
        Assert.InRange(Mathf.DeltaAngle(drawer.HeadingValue, Gauges.GetHeadingDegrees()), -3f, 3f);
        Assert.InRange(Gauges.GetAltitudeMeters(false), level - 100f, level + 100f);

        // The a320 at 290 kt: its altitude hold brings it down to a lower altitude rather than letting it climb away.
        A320Holding("0,800,-9000", 150);
        Arrow("ALTITUDE", -1, 5f);
        Scene.Do("wait 45");
        Assert.InRange(Gauges.GetAltitudeMeters(false), 350f, 700f);

        // An integral gain switched off leaves the controller's output a number.
        var pid = new TGPIDController(1f, 0.5f, 0f);
        pid.setI(0f);
        Assert.Equal(1f, pid.getOutput(0f, 1f));

        // The helicopter has no autopilot, and no drawer for one.
        Fly("bell_206");
        Assert.False(Scene.Active(Hud + "DrawerAutoPilot"));
        Scene.NoErrors();
    }

    const string EngineDrawer = Hud + "DrawerEngine";

    [Fact]
    public void J06_EnginesSwitchFromTheDrawer_FuelBurnsDumpsAndRunsOut()
    {
        Fly("a320");
        TGEngine first = A.aircraftEngines[0], second = A.aircraftEngines[1];
        Assert.Equal(TGEngine.EngineStateEnum.RUNNING, first.engineState);
        Scene.Do("click " + EngineDrawer + "/ButtonOpen");
        var engine1 = Scene.Find<HUDOnOffComponent>(EngineDrawer + "/Mask/Drawer/OnOffItem(Clone)");
        Assert.Equal("ENGINE 1", engine1.label.text);

        // Engine 1 off: it spins down through its shutdown while engine 2 runs on; then back on through its start.
        Scene.Do("click " + EngineDrawer + "/Mask/Drawer/OnOffItem(Clone)");
        Assert.Equal(HUDOnOffComponent.OnOffState.Off, engine1.state);
        Assert.Equal(TGEngine.EngineStateEnum.SHUTTING_DOWN, first.engineState);
        Scene.Do("wait 10");
        Assert.Equal(TGEngine.EngineStateEnum.OFF, first.engineState);
        Assert.Equal(TGEngine.EngineStateEnum.RUNNING, second.engineState);
        Assert.True(first.GetRPM() < 0.5f * first.IdleRPM);
        Scene.Do("click " + EngineDrawer + "/Mask/Drawer/OnOffItem(Clone)");
        Assert.Equal(TGEngine.EngineStateEnum.STARTING, first.engineState);
        Scene.Do("wait 16");
        Assert.Equal(TGEngine.EngineStateEnum.RUNNING, first.engineState);
        Assert.InRange(first.GetRPM(), 0.8f * first.IdleRPM, 1.2f * first.IdleRPM);

        // Full power against the brakes burns fuel; the gauge follows.
        Scene.Do("call GAME_UI HUDManager onBrakePress true");
        Throttle(1f);
        Scene.Do("wait 8");
        float fuel = A.fuelManager.currentCapacity;
        Scene.Do("wait 5");
        float burn = (fuel - A.fuelManager.currentCapacity) / 5f;
        Assert.InRange(burn, 1f, 10f);
        Assert.InRange(Gauges.GetAirspeedKnots(), 0f, 1f);
        Throttle(0f);
        Scene.Do("wait 1");
        var drawer = Scene.Find<HUDEngine>(EngineDrawer);
        Assert.Equal(A.fuelManager.GetFuelNormalized(), drawer.FuelSlider.value, 2);

        // The fuel dump button empties the tanks many times faster.
        fuel = A.fuelManager.currentCapacity;
        Scene.Do("call " + EngineDrawer + " HUDEngine OnFuelPressed");
        Scene.Do("wait 2");
        Scene.Do("call " + EngineDrawer + " HUDEngine OnFuelReleased");
        float dump = (fuel - A.fuelManager.currentCapacity) / 2f;
        Assert.True(dump > 10f * burn, "dump " + dump + " burn " + burn);
        Assert.False(A.fuelManager.fuelDump.instantiatedParticleTransform.GetComponentInChildren<ParticleSystem>().isPlaying);

        // Dumped dry, both engines stop, and engine 1 no longer starts. Engine 2 has no sound manager, as an engine may.
        second.soundManager = null;
        Scene.Do("set \"a320(Clone)\" TGFuelManager currentCapacity 100");
        Scene.Do("call " + EngineDrawer + " HUDEngine OnFuelPressed");
        Scene.Do("wait 14");
        Assert.True(A.fuelManager.currentCapacity <= 0f);
        Assert.Equal(TGEngine.EngineStateEnum.OFF, first.engineState);
        Assert.Equal(TGEngine.EngineStateEnum.OFF, second.engineState);
        Scene.Do("click " + EngineDrawer + "/Mask/Drawer/OnOffItem(Clone)");
        Scene.Do("click " + EngineDrawer + "/Mask/Drawer/OnOffItem(Clone)");
        Scene.Do("wait 5");
        Assert.Equal(TGEngine.EngineStateEnum.OFF, first.engineState);
        Scene.NoErrors();
    }

    const string Paused = "\"GAME_UI/Bkg/SCREEN PAUSE/Background/SimulationPaused/";
    const string Failures = Paused + "Failures/";
    const string DamageViewer = Hud + "DamageViewer/";

    /// <summary> Pauses, switches a failure on the pause screen, resumes, and lets the engine settle. </summary>
    static void Failure(string button)
    {
        Scene.Do("click " + Hud + "ButtonPause");
        Assert.Equal(0f, Time.timeScale);
        Scene.Do("click " + Failures + button + "\"");
        Scene.Do("click \"GAME_UI/Bkg/SCREEN PAUSE/Background/SimulationPaused/ButtonResume\"");
        Scene.Do("wait 6");
    }

    /// <summary> The warning icon of a failure blinks: seen both on and off over a second. </summary>
    static bool Blinks(string icon)
    {
        var image = Scene.Find<UnityEngine.UI.Image>(DamageViewer + icon);
        bool on = false, off = false;
        for (int i = 0; i < 10; i++)
        {
            Scene.Do("wait 0.1");
            on |= image.enabled;
            off |= !image.enabled;
        }
        return on && off;
    }

    [Fact]
    public void J07_FailuresFromThePauseScreenActOnTheEngineAndBlink()
    {
        Fly("cessna_182");
        TGEngine engine = A.aircraftEngines[0];
        Scene.Do("call GAME_UI HUDManager onBrakePress true");
        Throttle(1f);
        Scene.Do("wait 6");
        float full = engine.GetRPM();
        Assert.InRange(full, 0.95f * engine.MaxRPM, engine.MaxRPM);
        Assert.False(Scene.Find<UnityEngine.UI.Image>(DamageViewer + "Box").enabled);

        // Each failure takes its share of the power (damage none), plays its smoke or flames and blinks its warning.
        float span = engine.MaxRPM - engine.IdleRPM;
        Failure("Engine Damage");
        Assert.InRange(engine.GetRPM(), full - 20f, full + 20f);
        Assert.True(engine.engineDamage.instantiatedParticleTransform.GetComponentInChildren<ParticleSystem>().isPlaying);
        Assert.True(Blinks("EngineDamage"));
        Failure("Engine Fire");
        Assert.InRange(engine.GetRPM(), engine.IdleRPM + 0.75f * span - 30f, engine.IdleRPM + 0.75f * span + 30f);
        Assert.True(engine.engineFire.instantiatedParticleTransform.GetComponentInChildren<ParticleSystem>().isPlaying);
        Assert.True(Blinks("EngineFire"));
        Assert.True(HostCommands.Find(Failures.Trim('"') + "Engine Fire/BkgSelecaoOn").activeSelf);
        Failure("Oil Leak");
        Assert.InRange(engine.GetRPM(), engine.IdleRPM + 0.25f * span - 30f, engine.IdleRPM + 0.25f * span + 30f);
        Assert.True(Blinks("OilLeak"));
        Failure("Piston Failure");
        Assert.InRange(engine.GetRPM(), engine.IdleRPM - 30f, engine.IdleRPM + 30f);
        Assert.True(engine.pistonFailure.instantiatedParticleTransform.GetComponentInChildren<ParticleSystem>().isPlaying);
        Assert.True(Blinks("PistonFailure"));
        Assert.True(Scene.Find<UnityEngine.UI.Image>(DamageViewer + "Box").enabled);

        // Switched off again, the engine gets its power back and the warning goes.
        Failure("Engine Fire");
        Failure("Oil Leak");
        Failure("Piston Failure");
        Failure("Engine Damage");
        Assert.InRange(engine.GetRPM(), full - 30f, full + 30f);
        Assert.False(engine.engineFire.instantiatedParticleTransform.GetComponentInChildren<ParticleSystem>().isPlaying);
        Assert.False(Scene.Find<UnityEngine.UI.Image>(DamageViewer + "Box").enabled);
        Assert.False(Scene.Find<UnityEngine.UI.Image>(DamageViewer + "EngineFire").enabled);
        Assert.False(HostCommands.Find(Failures.Trim('"') + "Engine Fire/BkgSelecaoOn").activeSelf);
        Scene.NoErrors();
    }

    [Fact]
    public void J08_LightsGearFlapsSpoilersDoorsBrakeAndPushback()
    {
        Fly("a320");

        // Doors open and close on the ground (O), closed as soon as they are open; a replay from before shows both.
        Scene.Do("key O");
        for (int i = 0; i < 600 && A.doors.isDoorOpening; i++)
            Scene.Do("key O");
        Assert.True(A.doors.normalizedAnimationPosition >= 1f);
        Assert.True(A.cockpit.myAnimation.GetFloat("doors") >= 1f);
        Scene.Do("wait 5");
        Assert.True(A.doors.normalizedAnimationPosition <= 0f);
        A.aircraftReplayManager.SetReplayTime(GameManager.WorldOffset, 0.5f);
        Scene.Do("wait 9");
        Assert.False(A.doors.isDoorOpening);
        A.aircraftReplayManager.SetReplayTime(GameManager.WorldOffset);

        // Lights: the drawer's first switch is the navigation lights, on from the start; the L key flips every light.
        Scene.Do("click " + Hud + "DrawerLight/ButtonOpen");
        var navigation = Scene.Find<HUDOnOffComponent>(Hud + "DrawerLight/Mask/Drawer/OnOffItem(Clone)");
        TGAircraftLight nav = A.lights[0], landing = Array.Find(A.lights, l => l.lightType == TGAircraftLight.LightTypes.Landing);
        Assert.Equal("NAVIGATION", navigation.label.text);
        Assert.True(nav.lightIsOn);
        Scene.Do("click " + Hud + "DrawerLight/Mask/Drawer/OnOffItem(Clone)");
        Assert.Equal(HUDOnOffComponent.OnOffState.Off, navigation.state);
        Assert.False(nav.lightIsOn);
        Assert.False(nav.childLightParts[0].instantiatedParticleTransform.GetComponentInChildren<ParticleSystem>().isPlaying);
        Assert.False(landing.lightIsOn);
        Scene.Do("key L");
        Assert.True(nav.lightIsOn && landing.lightIsOn);
        Assert.True(landing.childLightParts[0].instantiatedParticleTransform.GetComponentInChildren<ParticleSystem>().isPlaying);

        // Pushback: the button shows at rest on the ground; held, the engines push the aircraft backwards. The brake stops it.
        var pushback = Scene.Find<UnityEngine.UI.Image>(Hud + "ButtonPushback");
        Assert.True(pushback.enabled);
        Scene.Do("call " + Hud + "ButtonPushback PushbackAirplane PushBackPressed true");
        Scene.Do("wait 4");
        Assert.True(Vector3.Dot(A.aircraftRigidBody.velocity, A.transform.forward) < -0.5f, "pushed back");
        Scene.Do("call " + Hud + "ButtonPushback PushbackAirplane PushBackPressed false");
        Scene.Do("call GAME_UI HUDManager onBrakePress true");
        Scene.Do("wait 0.1");
        Assert.True(A.wheels[1].myWheelCollider.brakeTorque > 0f);
        Scene.Do("wait 4");
        Assert.InRange(Gauges.GetAirspeedKnots(), 0f, 0.5f);
        Scene.Do("call GAME_UI HUDManager onBrakePress false");
        Scene.Do("wait 0.1");
        Assert.Equal(0f, A.wheels[1].myWheelCollider.brakeTorque);

        // Flaps: F and H step them (slats follow), the lever sets them and shows the angle.
        TGFlap flap = A.flaps[0], slat = Array.Find(A.flaps, f => f.flapType == TGFlap.FlapType.Leading);
        Scene.Do("key F");
        Scene.Do("key F");
        Scene.Do("wait 7");
        Assert.Equal(2, flap.flapPosition);
        Assert.Equal(15f, flap.actualFlapAngle, 1);
        Assert.Equal(20f, slat.actualFlapAngle, 1);
        Scene.Do("set " + Hud + "SliderFlap Slider value 1");
        Scene.Do("wait 7");
        Assert.Equal(30f, flap.actualFlapAngle, 1);
        Assert.Equal(0.3f, Scene.Find<HUDFlap>(Hud + "SliderFlap").reverseFont.otherValue, 2);
        Scene.Do("key H");
        Scene.Do("wait 7");
        Assert.Equal(15f, flap.actualFlapAngle, 1);
        Scene.Do("key H");
        Scene.Do("key H");
        Scene.Do("key H");
        Assert.False(flap.flapIsOpen);

        // Spoilers: the HUD switch raises them, P lowers them.
        Scene.Do("click " + Hud + "ButtonSpoiler");
        Scene.Do("wait 2");
        Assert.True(A.spoilers[0].isOpen);
        Assert.Equal(1f, A.spoilers[0].normalizedAnimationPosition, 2);
        Assert.True(A.spoilers[0].GetCL() < 0f && A.spoilers[0].GetCD() > 0f);
        Scene.Do("key P");
        Scene.Do("wait 2");
        Assert.False(A.spoilers[0].isOpen);
        Assert.Equal(0f, A.spoilers[0].GetCD(), 3);

        // Gear: once airborne, the gear-up button raises it, the lamps go grey and the button turns to gear down; G lowers it.
        TakeOff(60f, 145f);
        Throttle(0.5f);
        var lamp = Scene.Find<UnityEngine.UI.Image>(Hud + "GearState/Left");
        Scene.Do("click " + Hud + "Gear/ButtonGearUp");
        Assert.Equal(TGLandingGear.TGLandingGearState.CLOSING, Gauges.GetLandingGearState());
        Assert.Equal("GEAR UP", Scene.Find<TMPro.TextMeshProUGUI>(Hud + "Names/Gear").text);
        Hands(10f, () => false, () => Hold(60f), () => 0f);
        Assert.Equal(TGLandingGear.TGLandingGearState.CLOSED, Gauges.GetLandingGearState());
        Assert.False(A.wheels[1].myWheelCollider.enabled);
        Assert.Equal(128f / 255f, lamp.color.g, 2);
        Assert.True(HostCommands.Find(Hud + "Gear/ButtonGearDown").activeSelf);
        Scene.Do("key G");
        Assert.Equal(TGLandingGear.TGLandingGearState.OPENING, Gauges.GetLandingGearState());
        Hands(10f, () => false, () => Hold(60f), () => 0f);
        Assert.Equal(TGLandingGear.TGLandingGearState.OPEN, Gauges.GetLandingGearState());
        Assert.True(A.wheels[1].myWheelCollider.enabled);
        Assert.Equal(250f / 255f, lamp.color.g, 2);
        Scene.NoErrors();
    }

    const string Revive = "GAME_UI/Bkg/ReviveAirplanePanel/";

    /// <summary>
    /// Power off, held level until slow (where the stick reaches furthest), then stick full forward until the aircraft
    /// hits the ground and is destroyed.
    /// </summary>
    static void DiveIntoTheGround()
    {
        Throttle(0f);
        float height = Gauges.GetAltitudeMeters();
        Hands(30f, () => Gauges.GetAirspeedKnots() < 58f, () => Hold(height), () => 0f);
        Scene.Do("axis AILERON 0");
        Scene.Do("axis ELEVATOR 1");
        for (float t = 0; t < 60f && !A.destroyed; t += 0.1f)
            Scene.Do("wait 0.1");
        Scene.Do("axis ELEVATOR 0");
    }

    [Fact]
    public void J09_CrashReviveGiveUpAndLeavingTheMap()
    {
        Fly("cessna_182");
        TakeOff(60f);

        // A dive into the desert: the hard contact destroys the aircraft, which explodes and stops its engine.
        DiveIntoTheGround();
        Assert.True(A.destroyed);
        Assert.Equal(TGEngine.EngineStateEnum.OFF, A.aircraftEngines[0].engineState);
        Assert.True(A.explosion.instantiatedParticleTransform.GetComponentInChildren<ParticleSystem>().particleCount > 0);
        Assert.True(A.soundsManager.crashSound[0].audioSource.isPlaying);
        float crash = A.aircraftReplayManager.crashData[A.aircraftReplayManager.crashData.Count - 1].time;
        Vector3 before = A.aircraftReplayManager.GetPositionAtTime(crash - 10f, GameManager.WorldOffset);

        // The revive offer comes 5 s later; the video ad puts the aircraft back where it was 10 s before the crash, flying.
        Scene.Do("wait 5.5");
        Assert.True(HostCommands.Find(Revive).activeSelf);
        int ads = TGTools.Ads.fullAdsShown.Count;
        Scene.Do("click " + Revive + "ButtonRevive");
        Assert.Equal(ads + 1, TGTools.Ads.fullAdsShown.Count);
        Assert.False(A.destroyed);
        Assert.False(HostCommands.Find(Revive).activeSelf);
        Assert.InRange((A.transform.position - before).magnitude, 0f, 2f);
        Assert.InRange(Gauges.GetAirspeedMS(), 50f, 60f);
        Assert.Equal(TGEngine.EngineStateEnum.RUNNING, A.aircraftEngines[0].engineState);
        Hands(3f, () => false, () => 0f, () => 0f);
        Assert.False(A.destroyed);
        Assert.True(Gauges.GetAltitudeMeters() > 20f);

        // Crashed again and given up: the flight ends on the failed screen.
        DiveIntoTheGround();
        Scene.Do("wait 5.5");
        Scene.Do("click " + Revive + "ButtonGiveUp");
        Assert.False(HostCommands.Find(Revive).activeSelf);
        Assert.True(HostCommands.Find("GAME_UI/Bkg/SCREEN END").activeInHierarchy);
        Assert.Equal(0f, Time.timeScale);
        Scene.NoErrors();

        // Flown up to the north edge of the city's grid: the warning shows, and 15 s later the aircraft is destroyed;
        // revived, it is back just inside the grid at the height it left, heading south.
        Fly("cessna_182");
        TakeOff(60f);
        Scene.Do("call GameManager GameManager WarpAircraft 0,300,9450");
        Assert.Equal("", Scene.Find<TMPro.TextMeshProUGUI>("GAME_UI/Bkg/ChatBox/Text").text);
        Hands(5f, () => false, () => 0f, () => 0f);
        Assert.Contains("leaving the simulation area", Scene.Find<TMPro.TextMeshProUGUI>("GAME_UI/Bkg/ChatBox/Text").text);
        Assert.False(A.destroyed);
        Hands(14f, () => A.destroyed, () => 0f, () => 0f);
        Assert.True(A.destroyed);
        Assert.True(GameManager.instance.explodedOutsideMap);
        Scene.Do("wait 5.5");
        Scene.Do("click " + Revive + "ButtonRevive");
        Assert.False(A.destroyed);
        Assert.InRange(GameManager.AircraftPosition.z, 8500f, 9000f);
        Assert.InRange(Mathf.DeltaAngle(Gauges.GetHeadingDegrees(), 180f), -1f, 1f);
        Assert.InRange(Gauges.GetAltitudeMeters(), 290f, 310f);
        Hands(3f, () => false, () => 0f, () => 0f);
        Assert.False(A.destroyed);
        Scene.NoErrors();
    }
}
