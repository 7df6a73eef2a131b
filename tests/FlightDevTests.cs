// TEMPORARY development harness of the aircraft helper (to be deleted).
using System;
using System.IO;
using System.Text;
using UnityEngine;
using Xunit;
using Xunit.Abstractions;

public class DevDriver : MonoBehaviour
{
    public TGAircraft aircraft;
    public static Func<float, string> script;
    void Update() { aircraft.UpdateCustom(Time.deltaTime, Vector3.zero); }
    void FixedUpdate() { aircraft.FixedUpdateCustom(); }
}

public class FlightDevTests
{
    readonly ITestOutputHelper output;
    public FlightDevTests(ITestOutputHelper o) { output = o; }

    static TGAircraft Boot(string name, float payload = 0f)
    {
        EngineLoop.Reset();
        PlayerPrefs.Clear();
        HostSetup.Register();
        EngineLoop.RegisterScene("FlightDev", () =>
        {
            var cam = new GameObject("Main Camera");
            cam.tag = "MainCamera";
            cam.AddComponent<Camera>();
            var sun = new GameObject("Sun").AddComponent<Light>();
            sun.type = LightType.Directional;
            RenderSettings.sun = sun;
            var ground = new GameObject("runway");
            ground.layer = 27;
            ground.tag = "Asphalt";
            var box = ground.AddComponent<BoxCollider>();
            box.size = new Vector3(20000f, 2f, 20000f);
            ground.transform.position = new Vector3(0f, -1f, 0f);
            new GameObject("driver").AddComponent<DevDriver>();
        });
        EngineLoop.LoadScene("FlightDev");
        var prefab = Resources.Load<GameObject>(name);
        var go = UnityEngine.Object.Instantiate(prefab);
        var a = go.GetComponent<TGAircraft>();
        a.transform.position = new Vector3(0f, a.groundPosition.y + 0.05f, 0f);
        a.StartCustom(true);
        a.instrumentsManager.SetWeightKG(a.weight_RigidBody.x + (a.weight_RigidBody.y - a.weight_RigidBody.x) * payload);
        a.SetVolumes(1, 1);
        UnityEngine.Object.FindObjectOfType<DevDriver>().aircraft = a;
        EngineLoop.Step();
        return a;
    }

    string State(TGAircraft a)
    {
        var t = a.transform;
        return string.Format("t={0,5:0.0} pos=({1,7:0.0},{2,6:0.0},{3,7:0.0}) kt={4,5:0.0} vs={5,5:0.0} pitch={6,5:0.0} bank={7,5:0.0} hdg={8,5:0.0} rpm={9,5:0} thr={10:0.00} el={11:0.00} gnd={12} stall={13} fuel={14:0.0} eng={15}",
            Time.time, t.position.x, t.position.y, t.position.z, a.instrumentsManager.GetAirspeedKnots(), a.aircraftRigidBody.velocity.y,
            -Mathf.DeltaAngle(0, t.eulerAngles.x), a.instrumentsManager.GetBankDegreesSigned(), t.eulerAngles.y, a.aircraftEngines[0].CurrentRPM,
            a.inputManager.GetInput(TGControllerSurface.THROTTLE), a.inputManager.GetInput(TGControllerSurface.ELEVATOR),
            a.instrumentsManager.GetWheelGroundedCount(), a.instrumentsManager.isStalling, a.fuelManager.currentCapacity, a.aircraftEngines[0].engineState) + string.Format(" angv={0:0.00} ail={1:0.00}", a.angularVelocity, a.inputManager.GetInput(TGControllerSurface.AILERON));
    }

    void Run(TGAircraft a, float seconds, Action each = null, float every = 1f)
    {
        int frames = (int)(seconds * 60), per = (int)(every * 60);
        for (int i = 0; i < frames; i++)
        {
            each?.Invoke();
            EngineLoop.Step();
            if (i % per == 0) output.WriteLine(State(a));
        }
        foreach (var e in EngineLoop.Exceptions) output.WriteLine("EXC " + e);
        EngineLoop.Exceptions.Clear();
    }

    void Hold(TGAircraft a, TGControllerSurface s, float v) { a.inputManager.SetInput(s, v, true); }

    [Fact]
    public void DevCessnaSits()
    {
        var a = Boot("cessna_182");
        Run(a, 3f);
    }

    [Fact]
    public void DevCessnaTakeoff()
    {
        var a = Boot("cessna_182");
        float el = 0;
        Run(a, 60f, () =>
        {
            Hold(a, TGControllerSurface.THROTTLE, 1f);
            float kt = a.instrumentsManager.GetAirspeedKnots();
            el = kt > 50 && a.transform.position.y < 30 ? -0.4f : 0f;
            Input.SetAxis("ELEVATOR", el);
        });
    }

    // a crude pilot: holds a vertical speed with the elevator (P on vs error + pitch damping)
    float Pitch(TGAircraft a) { return -Mathf.DeltaAngle(0, a.transform.eulerAngles.x); }

    [Fact]
    public void DevCessnaCircuit()
    {
        var a = Boot("cessna_182");
        string phase = "roll";
        float thr = 1f, ail = 0f, el = 0f, brake = 0f; float t0 = 0;
        Run(a, 150f, () =>
        {
            float kt = a.instrumentsManager.GetAirspeedKnots(), alt = a.instrumentsManager.GetAltitudeMeters(), vs = a.aircraftRigidBody.velocity.y;
            float bank = a.instrumentsManager.GetBankDegreesSigned();
            float targetVs = 0;
            switch (phase)
            {
                case "roll": thr = 1; el = kt > 52 ? -0.5f : 0; if (alt > 5) phase = "climb"; break;
                case "climb": targetVs = 4; if (alt > 80) { phase = "turn"; t0 = Time.time; } break;
                case "turn": targetVs = 0; thr = 0.7f; ail = Mathf.Clamp((30 - bank) * 0.03f, -1, 1); if (Time.time - t0 > 15) { phase = "level"; t0 = Time.time; } break;
                case "level": targetVs = 0; ail = Mathf.Clamp((0 - bank) * 0.03f, -1, 1); if (Time.time - t0 > 8) phase = "descend"; break;
                case "descend": thr = 0.15f; targetVs = -3; ail = Mathf.Clamp((0 - bank) * 0.03f, -1, 1); if (alt < 6) phase = "flare"; break;
                case "flare": thr = 0f; targetVs = -0.7f; if (a.instrumentsManager.GetWheelGroundedCount() >= 2) phase = "brake"; break;
                case "brake": thr = 0; el = 0; brake = 1; break;
            }
            if (phase != "roll" && phase != "brake") el = Mathf.Clamp(-(targetVs - vs) * 0.15f + 0.0f, -1, 1);
            Hold(a, TGControllerSurface.THROTTLE, thr);
            Hold(a, TGControllerSurface.WHEEL_BRAKE, brake);
            Input.SetAxis("ELEVATOR", el);
            Input.SetAxis("AILERON", ail);
        }, 2f);
        output.WriteLine("phase " + phase + " destroyed " + a.destroyed);
    }

    [Fact]
    public void DevCessnaStall()
    {
        var a = Boot("cessna_182");
        a.transform.position = new Vector3(0, 300, 0);
        a.aircraftRigidBody.velocity = a.transform.forward * 45f;
        float t0 = Time.time;
        Run(a, 25f, () =>
        {
            float t = Time.time - t0;
            Hold(a, TGControllerSurface.THROTTLE, t < 5 ? 0.6f : 0f);
            Input.SetAxis("ELEVATOR", t < 5 ? 0f : (t < 15 ? -1f : 0f));
            Input.SetAxis("AILERON", t > 18 && t < 20 ? 1f : 0f);
        }, 0.5f);
        output.WriteLine("stallsound " + a.soundsManager.stallWarning[0].audioSource.isPlaying);
    }

    [Fact]
    public void DevJetTakeoff()
    {
        var a = Boot("a320");
        a.instrumentsManager.SetFlapPosition(2);
        string phase = "roll";
        Run(a, 90f, () =>
        {
            float kt = a.instrumentsManager.GetAirspeedKnots(), alt = a.instrumentsManager.GetAltitudeMeters(), vs = a.aircraftRigidBody.velocity.y;
            float el = 0;
            if (phase == "roll") { el = kt > 140 ? -0.6f : 0; if (alt > 10) phase = "climb"; }
            else { el = Mathf.Clamp(-(8 - vs) * 0.1f, -1, 1); if (alt > 150 && a.instrumentsManager.GetLandingGearState() == TGLandingGear.TGLandingGearState.OPEN) a.instrumentsManager.SetGearState(false); }
            Hold(a, TGControllerSurface.THROTTLE, 1f);
            Input.SetAxis("ELEVATOR", el);
        }, 2f);
        output.WriteLine("gear " + a.instrumentsManager.GetLandingGearState());
    }

    [Fact]
    public void DevHeliLift()
    {
        var a = Boot("bell_206");
        Run(a, 30f, () =>
        {
            float t = Time.time;
            Hold(a, TGControllerSurface.THROTTLE, t < 15 ? 1f : 0.75f);
            Input.SetAxis("ELEVATOR", t > 15 && t < 25 ? 0.5f : 0f);
        }, 1f);
    }

    [Fact]
    public void DevJetAir()
    {
        var a = Boot("a320");
        a.instrumentsManager.SetGearStateImmediate(false);
        a.transform.position = new Vector3(0, 1000, 0);
        a.aircraftRigidBody.velocity = a.transform.forward * 110f;
        float thr = float.Parse(Environment.GetEnvironmentVariable("THR") ?? "0.5");
        float el = float.Parse(Environment.GetEnvironmentVariable("EL") ?? "0");
        float ail = float.Parse(Environment.GetEnvironmentVariable("AIL") ?? "0");
        Run(a, 60f, () =>
        {
            Hold(a, TGControllerSurface.THROTTLE, thr);
            Input.SetAxis("ELEVATOR", el);
            Input.SetAxis("AILERON", Time.time > 20 && Time.time < 23 ? ail : 0);
        }, 2f);
    }

    [Fact]
    public void DevAutopilot()
    {
        string name = Environment.GetEnvironmentVariable("AC") ?? "cessna_182";
        var a = Boot(name);
        string kr = Environment.GetEnvironmentVariable("KR");
        if (kr != null)
        {
            var v = Array.ConvertAll(kr.Split(','), float.Parse);
            foreach (var cs in a.controlSurfaces) if (cs.AxisName == TGControllerSurface.ELEVATOR) cs.KeyboardResponse = AircraftParts.Linear(v);
        }
        a.instrumentsManager.SetGearStateImmediate(false);
        if (Environment.GetEnvironmentVariable("NOTAILWASH") != null)
            foreach (var w in a.wings) if (w.name == "stabilizer") w.propWashes = new TGPropWash[0];
        if (Environment.GetEnvironmentVariable("NOAT") != null) a.autoPilot.SetSpeedControl(false, 0);
        string ad = Environment.GetEnvironmentVariable("ADRAG");
        if (ad != null) a.aircraftRigidBody.angularDrag = float.Parse(ad);
        string mbv = Environment.GetEnvironmentVariable("MBV");
        if (mbv != null) { a.autoPilot.max_bank_velocity = float.Parse(mbv); a.autoPilot.headingController.setSetpointRange(float.Parse(mbv)); }
        float spd = float.Parse(Environment.GetEnvironmentVariable("SPD") ?? "46");
        a.transform.position = new Vector3(0, float.Parse(Environment.GetEnvironmentVariable("ALT") ?? "150"), 0);
        a.aircraftRigidBody.velocity = a.transform.forward * spd;
        Hold(a, TGControllerSurface.THROTTLE, 0.6f);
        a.autoPilot.SetDesiredHeight(true, a.transform.position.y);
        a.autoPilot.SetSpeedControl(Environment.GetEnvironmentVariable("NOAT") == null, spd * 3.6f);
        a.autoPilot.SetHeadingControl(true, 30f);
        Run(a, 60f, null, float.Parse(Environment.GetEnvironmentVariable("EVERY") ?? "1"));
    }

    [Fact]
    public void DevTrim()
    {
        var a = Boot("cessna_182");
        if (Environment.GetEnvironmentVariable("NOTAILWASH") != null)
            foreach (var w in a.wings) if (w.name == "stabilizer") w.propWashes = new TGPropWash[0];
        string inc = Environment.GetEnvironmentVariable("TAILINC");
        if (inc != null) foreach (var w in a.wings) if (w.name == "stabilizer") w.transform.localRotation = Quaternion.Euler(float.Parse(inc), 0, 0);
        a.transform.position = new Vector3(0, 300, 0);
        a.aircraftRigidBody.velocity = a.transform.forward * 56f;
        a.SetEngineRPMs(a.aircraftEngines[0].MaxRPM);
        float thr = float.Parse(Environment.GetEnvironmentVariable("THR") ?? "1");
        float el = float.Parse(Environment.GetEnvironmentVariable("EL") ?? "0");
        Run(a, 12f, () => { Hold(a, TGControllerSurface.THROTTLE, thr); Input.SetAxis("ELEVATOR", el); }, 2f);
    }
}
