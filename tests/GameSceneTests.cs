/*
 * Plays GameScene through the Scene test driver as a flight started from the menu would, then
 * checks the aircraft, its inputs and the HUD. Each test first calls Fly to store the player
 * preferences a free flight from KLAS needs and to load the scene. It then sends script commands
 * such as wait, tilt, axis, key, set, click and texts through Scene.Do, and reads state back from
 * GameManager.instance.aircraft. Number pulls an integer out of the HUD text dump that the texts
 * command returns, and Deflection reads a surface's current angle, so shown values and surface
 * angles can be compared with the inputs given.
 */
using System.Linq;
using System.Text.RegularExpressions;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;

public class GameSceneTests
{
    /// <summary>
    /// Path prefix for HUD objects, with the separator already added so tests can append child
    /// names.
    /// </summary>
    const string Hud = GameScene.Hud + "/";
    /// <summary>
    /// Opens with a double quote and leaves it open; each use appends a child path and the closing
    /// quote, so the whole path, spaces included, reaches the command parser as one argument.
    /// </summary>
    const string Paused = "\"GAME_UI/Bkg/SCREEN PAUSE/Background/SimulationPaused/";

    static TGAircraft Aircraft { get { return GameManager.instance.aircraft; } }

    /// <summary> GameScene as the menu's Fly button leaves it: a free flight from KLAS with the given choices. </summary>
    static void Fly(string controller, params (string, object)[] choices)
    {
        // Set before loading because J03 expects the calibration screen that a first tilt flight
        // shows.
        GameManager.FirstAccelerometerPlay = true;
        // The fixed free-flight choices come first and the caller's pairs are appended after them
        // before Scene.Load stores them.
        var prefs = new (string, object)[] { ("GAME_MODE", "FREEFLIGHT"), ("FREEFLIGHT_CITY", "lasvegas"), ("FREEFLIGHT_AIRPORT", "KLAS"), ("OPTIONS_CONTROLLER", controller) };
        Scene.Load("GameScene", prefs.Concat(choices).ToArray());
    }

    static int Number(string texts, string path)
    {
        // Matches the escaped path, then ": " and an optionally negative integer, so a dump line
        // ".../Header/Altitude: 4" gives 4.
        Match m = Regex.Match(texts, Regex.Escape(path) + @": (-?\d+)");
        // On failure the whole text dump goes into the message so the missing entry can be seen.
        Assert.True(m.Success, path + " not shown in\n" + texts);
        return int.Parse(m.Groups[1].Value);
    }

    static float Deflection(TGControllerSurface axis)
    {
        // First throws if the aircraft has no surface for the axis; the sign is dropped so tests
        // compare magnitudes only.
        return Mathf.Abs(Aircraft.controlSurfaces.First(s => s.AxisName == axis).input_angle);
    }

    [Fact]
    public void J01_FreeFlightStartsAtTheChosenSpawnPointWithFuelAndWeight()
    {
        Fly("JOYSTICK", ("DESIRED_SPAWNPOINT", 1), ("MENU_FREE_FLIGHT_LAST_AIRCRAFT_SELECTED", "cessna_182"), ("MENU_FREE_FLIGHT_LAST_LIVERY_OF_cessna_182", 1));
        // Fuel and payload go into MenuConfigs after Fly, and the scene is loaded again so the
        // flight starts with them.
        GameManager.MenuConfigs.Fuel = 0.5f;
        GameManager.MenuConfigs.Payload = 0.25f;
        Scene.Do("load GameScene");
        Scene.Do("wait 2");
        Scene.NoErrors();

        TGAircraft a = Aircraft;
        Assert.Equal("cessna_182(Clone)", a.name);
        Assert.Equal(a.aircraftConfig.liveryList[1].livery, a.aircraftReplayManager.liveryName);
        Vector3 spawn = CityPrefabs.KlasSpawnPositions[1], at = GameManager.AircraftPosition;
        // Horizontal distance only; it may be up to the absolute z of groundPosition plus 0.3.
        Assert.InRange(new Vector2(at.x - spawn.x, at.z - spawn.z).magnitude, 0, Mathf.Abs(a.groundPosition.z) + 0.3f);
        Assert.InRange(Mathf.DeltaAngle(a.transform.eulerAngles.y, CityPrefabs.KlasSpawnRotations[1]), -0.5f, 0.5f);
        Assert.Equal(a.wheels.Length, a.instrumentsManager.GetWheelGroundedCount());
        // The height above the spawn point must lie within 0.2 of groundPosition.y, so the
        // aircraft rests on its wheels rather than dropping or floating.
        Assert.InRange(at.y - spawn.y, a.groundPosition.y - 0.2f, a.groundPosition.y + 0.2f);
        // Half the tank was asked for; the lower bound of 0.49 leaves room for fuel already
        // burned.
        Assert.InRange(a.fuelManager.currentCapacity / a.fuelManager.maxCapacity, 0.49f, 0.5f);
        Vector2 w = a.weight_RigidBody;
        // Mass interpolates between the two weight_RigidBody values by payload: with 1000 and 1400
        // and payload 0.25, 1000 + 0.25 * 400 = 1100.
        Assert.Equal(w.x + 0.25f * (w.y - w.x), a.aircraftRigidBody.mass, 2);
    }

    [Fact]
    public void J03_KeysAxesTiltJoystickAndSlidersMoveTheSurfaces()
    {
        Fly("ACCELEROMETER");
        TGInputManager input = Aircraft.inputManager;
        // The first tilt flight asks for calibration once the fade is over: the pose held then is level.
        Scene.Do("tilt 0 -0.6 -0.8");
        Scene.Do("wait 3.5");
        // A time scale of 0 shows the flight is held while the calibration screen waits.
        Assert.Equal(0, Time.timeScale);
        Scene.Do("click GAME_UI/Bkg/CalibrateScreen");
        Scene.Do("wait 0.5");
        // Once calibrated, the pose held at the click reads as zero elevator.
        Assert.InRange(input.GetInput(TGControllerSurface.ELEVATOR), -0.01f, 0.01f);
        Scene.Do("tilt 0.5 -0.8 -0.33");
        Scene.Do("wait 0.5");
        Assert.InRange(input.GetInput(TGControllerSurface.AILERON), 0.45f, 0.55f);
        Assert.True(input.GetInput(TGControllerSurface.ELEVATOR) < -0.2f);
        // Full aileron input is 20 degrees of deflection, so input 0.5 gives 10.
        Assert.Equal(20 * input.GetInput(TGControllerSurface.AILERON), Deflection(TGControllerSurface.AILERON), 2);

        Scene.Do("tilt 0 -0.6 -0.8");
        Scene.Do("axis ELEVATOR 0.5");
        Scene.Do("key F");
        Scene.Do("set " + Hud + "SliderRudder Slider value 0.6");
        Scene.Do("set " + Hud + "SliderTrim Slider value -0.5");
        Scene.Do("wait 0.5");
        Assert.InRange(input.GetInput(TGControllerSurface.ELEVATOR), 0.49f, 0.51f);
        // The F key moves the flaps one step, to position 1.
        Assert.Equal(1, Aircraft.instrumentsManager.GetFlapPosition());
        Assert.Equal(0.6f * 20, Deflection(TGControllerSurface.RUDDER), 2);
        // Trim -0.5 gives half of 10 degrees, a trim angle of 5 in magnitude.
        Assert.Equal(0.5f * 10, Mathf.Abs(Aircraft.controlSurfaces.First(s => s.AxisName == TGControllerSurface.ELEVATOR).trim_angle), 2);

        // The virtual joystick, chosen on the pause screen: its right edge is full right aileron.
        Scene.Do("axis ELEVATOR 0");
        Scene.Do("click " + Hud + "ButtonPause");
        Scene.Do("click " + Paused + "Controller/ButtonJoystick\"");
        Scene.Do("click " + Paused + "ButtonResume\"");
        var joystick = Scene.Find<HUDJoystick>(Hud + "Joystick");
        Vector3 corner = joystick.transform.position;
        // The press lies 300 px right and 150 px up from the joystick's position; the aileron
        // input is expected to be clamped at exactly 1 there.
        joystick.OnPointerDown(new PointerEventData(EventSystem.current) { position = new Vector2(corner.x + 300, corner.y + 150) });
        Scene.Do("wait 0.1");
        Assert.Equal(1, input.GetInput(TGControllerSurface.AILERON));
        Assert.Equal(20, Deflection(TGControllerSurface.AILERON), 2);
        joystick.OnPointerUp(new PointerEventData(EventSystem.current));
        Scene.Do("wait 0.1");
        // Releasing the stick brings the aileron input back to exactly 0.
        Assert.Equal(0, input.GetInput(TGControllerSurface.AILERON));
        Scene.NoErrors();
    }

    [Fact]
    public void J04_HudShowsTheInstrumentsAndATakeoffRoll()
    {
        Fly("JOYSTICK");
        Scene.Do("wait 3.5");
        string texts = Scene.Do("texts");
        Assert.Contains(Hud + "Compass/Heading: 000", texts);
        // On the ground at KLAS the header altitude must read between 3 and 6.
        Assert.InRange(Number(texts, Hud + "Header/Altitude"), 3, 6);
        Assert.InRange(Number(texts, Hud + "Header/RPM"), 300, 800);
        // The 182's fixed gear: grey lamps and no gear buttons.
        Assert.All(Scene.Find<HUDGearState>(Hud + "GearState").gearStates, lamp => Assert.Equal(Color.gray, lamp.color));
        Assert.False(HostCommands.Find(Hud + "Gear").activeSelf);
        // The flap lever snaps to the aircraft's detents (0, 10, 20, 30) and shows the angle.
        Scene.Do("set " + Hud + "SliderFlap Slider value 0.7");
        // 0.7 is nearest the detent at 2/3 of four evenly spaced stops (0, 1/3, 2/3, 1), which is
        // flap position 2 and 20 degrees.
        Assert.Equal(2 / 3f, Scene.Find<Slider>(Hud + "SliderFlap").value, 4);
        Assert.Equal("20", Scene.Find<ReverseNumberFont>(Hud + "SliderFlap/Degrees").getText());
        Assert.Equal(2, Aircraft.instrumentsManager.GetFlapPosition());
        // The engine drawer's gauge shows the fuel in percent.
        Scene.Do("click " + Hud + "DrawerEngine/ButtonOpen");
        Scene.Do("wait 2");
        // A new flight starts with full fuel, so the gauge reads 99 or 100.
        Assert.InRange(int.Parse(Scene.Find<ReverseNumberFont>(Hud + "DrawerEngine/Mask/Drawer/Fuel/Percent").getText()), 99, 100);

        Scene.Do("set " + GameScene.ThrottleSlider + " Slider value 1");
        Scene.Do("wait 4");
        string early = Scene.Do("texts");
        Scene.Do("wait 4");
        string later = Scene.Do("texts");
        Scene.NoErrors();
        // Speed after 4 s must be at least 10 and at least 10 below speed after 8 s, so the
        // aircraft is still accelerating.
        Assert.InRange(Number(early, Hud + "Header/Speed"), 10, Number(later, Hud + "Header/Speed") - 10);
        Assert.True(Number(early, Hud + "Header/RPM") > 2000);
        Assert.True(Number(later, Hud + "Header/RPM") >= Number(early, Hud + "Header/RPM"));
        // After 8 s at full throttle the aircraft has rolled more than 100 along z from the start.
        Assert.True(GameManager.AircraftPosition.z > 100);
    }
}
