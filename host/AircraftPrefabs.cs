/*
 * Registers a factory delegate for each aircraft name with EngineLoop. Each factory builds a fresh
 * AircraftKit and adds parts in a set order, then ends with Finish. Aerofoils, surfaces and flaps
 * are made before the wings that carry them, and an outer panel's root is read from TipOf on the
 * inner panel just added. The two Cessnas share one builder with different power, mass, top speed
 * and livery colour.
 */
using UnityEngine;

/// <summary>
/// Registers the aircraft prefabs the game loads by name (GameManager, MenuSpawnController): the Cessna 182 and 172
/// ("cessna_182", "cessna_172"), the Airbus A320 ("a320", which also flies as its freighter) and the Bell 206 ("bell_206"),
/// each put together from the game's parts with data chosen so that it flies like the real one.
/// </summary>
public static class AircraftPrefabs
{
    public static void Register()
    {
        // The arguments are horsepower, minimum and maximum mass in kg, maximum indicated speed in
        // knots, and the second livery's colour.
        EngineLoop.RegisterPrefab("cessna_182", () => Cessna("cessna_182", "CESSNA 182", 230f, 1100f, 1400f, 175f, "red"));
        EngineLoop.RegisterPrefab("cessna_172", () => Cessna("cessna_172", "CESSNA 172", 160f, 900f, 1110f, 163f, "blue"));
        // A320 gives the freighter title only for names ending in "_f", so the "a320" registered
        // here is titled "AIRBUS A320".
        EngineLoop.RegisterPrefab("a320", () => A320("a320"));
        EngineLoop.RegisterPrefab("bell_206", Bell206);
    }

    /// <summary>
    /// The high-wing single: 11 m span, 16.2 m2 of wing; the 182 (1100-1400 kg, 230 hp) stalls near 51 kt clean
    /// and cruises near 140 kt, the 172 (900-1110 kg, 160 hp) is lighter and slower.
    /// </summary>
    static GameObject Cessna(string name, string title, float horsePower, float massMin, float massMax, float maxKnots, string livery)
    {
        // For example, "cessna_182" gives "cessna182", so the liveries are
        // "cessna182_livery_white" and "cessna182_livery_red", labelled "RED".
        string prefix = name.Replace("_", "");
        var kit = new AircraftKit(name, title, false, massMin, massMax, maxKnots, new Vector2(11f, 8.8f), 1.3f);
        kit.Livery(prefix + "_livery_white", "WHITE");
        kit.Livery(prefix + "_livery_" + livery, livery.ToUpper());
        // Damps the yaw swing the fin alone leaves (a fuselage would), so the autopilot's heading hold settles.
        kit.body.angularDrag = 1.5f;
        kit.Collider("fuselage", new Vector3(0f, -0.1f, 0.3f), new Vector3(1.2f, 1.3f, 3.2f));
        kit.Collider("tailcone", new Vector3(0f, 0.1f, -2.9f), new Vector3(0.6f, 0.8f, 3.2f));
        // The nose wheel steers 30° without a brake and the main wheels brake without steering. A
        // retract time of 0 makes all three fixed gear.
        kit.Wheel("wheel_nose", new Vector3(0f, -0.9f, 1.55f), 0.3f, 0.2f, 30f, false, 0f, 0.002f);
        kit.Wheel("wheel_main_L", new Vector3(-1.2f, -0.9f, -0.45f), 0.3f, 0.2f, 0f, true, 0f, 0.002f);
        kit.Wheel("wheel_main_R", new Vector3(1.2f, -0.9f, -0.45f), 0.3f, 0.2f, 0f, true, 0f, 0.002f);

        // Idle 600 and maximum 2400 rpm. The thrust curve, read as (knots, fraction) pairs, falls
        // from 1 at standstill through 0.72 at 100 kt to 0 at 230 kt.
        var engine = kit.Engine("engine", new Vector3(0f, 0f, 2.1f), TGEngine.EngineTypeEnum.Piston, horsePower, 600f, 2400f,
            AircraftParts.Linear(0f, 1f, 50f, 0.92f, 100f, 0.72f, 140f, 0.55f, 180f, 0.35f, 230f, 0f), 0.5f, 1.67f);
        // 250 of fuel with a dump rate of 0, so no fuel can be dumped.
        kit.Fuel(250f, 0f);

        // The wing section gives CL 0.3 at 0°, peaks at 1.6 at 16° and drops to 1.2 at 20°, so
        // lift falls away past 16°.
        var wingFoil = kit.Aerofoil("aerofoil_wing",
            new[] { -90f, 0f, -15f, -0.9f, 0f, 0.3f, 16f, 1.6f, 20f, 1.2f, 45f, 1.0f, 90f, 0f },
            new[] { -90f, 1.2f, -15f, 0.12f, 0f, 0.028f, 10f, 0.07f, 16f, 0.17f, 20f, 0.3f, 45f, 0.9f, 90f, 1.2f },
            new[] { -90f, 0.3f, 0f, -0.05f, 16f, -0.08f, 90f, -0.4f });
        // The tail section is symmetric: no lift at 0°, ±1.0 at ±14°, and zero pitching moment
        // throughout.
        var tailFoil = kit.Aerofoil("aerofoil_tail",
            new[] { -90f, 0f, -14f, -1.0f, 0f, 0f, 14f, 1.0f, 90f, 0f },
            new[] { -90f, 1.2f, -14f, 0.1f, 0f, 0.02f, 14f, 0.1f, 90f, 1.2f },
            new[] { -90f, 0f, 90f, 0f });

        // One aileron object is shared by both outer panels.
        var aileron = kit.Surface("aileron", TGControllerSurface.AILERON, 20f, 0.25f, false);
        var elevator = kit.Surface("elevator", TGControllerSurface.ELEVATOR, 32f, 0.5f, true);
        // Full travel up to 55 kt, so the stick can stall the wing; above it the reach falls steeply. TGAutoPilot's altitude
        // hold gives full elevator per 1 m/s of climb-rate error, and a crisper elevator at cruise makes it porpoise.
        elevator.KeyboardResponse = AircraftParts.Linear(0f, 1f, 55f, 1f, 70f, 0.5f, 85f, 0.22f, 100f, 0.15f, 130f, 0.09f, 160f, 0.06f);
        elevator.MaxTrimDeflectionDegrees = 10f;
        elevator.TrimEffectiveness = 1f;
        var rudder = kit.Surface("rudder", TGControllerSurface.RUDDER, 20f, 0.35f, true);

        float[] flapAngles = { 0f, 10f, 20f, 30f };
        var flapL = kit.Flap("flap_L", new Vector3(-1.8f, 1.0f, -0.8f), TGFlap.FlapType.Trailing, flapAngles, 6f, 1.6f, 0.15f, -0.15f);
        var flapR = kit.Flap("flap_R", new Vector3(1.8f, 1.0f, -0.8f), TGFlap.FlapType.Trailing, flapAngles, 6f, 1.6f, 0.15f, -0.15f);

        // Only the first of the inner panel's three sections sits in the propeller wash.
        bool[] washInner = { true, false, false };
        // side runs 1 then -1, building the right wing and then the left. The left panels are
        // mirrored, and dihedral is 1.7° times side. An x of -1.5 means 1.5° of incidence.
        for (int side = 1; side >= -1; side -= 2)
        {
            // Wing area: the inner panel is 2.7 × 1.6 = 4.32 m² and the outer is 2.8 × (1.6 + 1.1)
            // / 2 = 3.78 m². That is 8.1 m² per side, 16.2 m² in total.
            var inner = kit.Wing(side > 0 ? "wing_R_inner" : "wing_L_inner", new Vector3(0.5f * side, 1.0f, 0.4f), new Vector3(-1.5f, 0f, 1.7f * side),
                side < 0, wingFoil, 2.7f, 1.6f, 1.6f, 0f, 3, true, null, new[] { side > 0 ? flapR : flapL }, null, engine, washInner);
            kit.Wing(side > 0 ? "wing_R_outer" : "wing_L_outer", AircraftKit.TipOf(inner), new Vector3(-1.5f, 0f, 1.7f * side), side < 0,
                wingFoil, 2.8f, 1.6f, 1.1f, 0f, 3, true, new[] { aileron });
        }
        // One unmirrored 3.4 m panel starting at x = -1.7 spans the whole tailplane. Only its
        // middle two of four sections feel the prop wash.
        kit.Wing("stabilizer", new Vector3(-1.7f, 0.5f, -4.2f), new Vector3(0f, 0f, 0f), false, tailFoil, 3.4f, 1.0f, 1.0f, 0f, 4, false,
            new[] { elevator }, null, null, engine, new[] { false, true, true, false });
        // Turned 90° about z, the fin's span runs upward; it is swept 0.5 m at the tip.
        kit.Wing("fin", new Vector3(0f, 0.5f, -4.4f), new Vector3(0f, 0f, 90f), false, tailFoil, 1.6f, 1.3f, 0.9f, 0.5f, 2, false,
            new[] { rudder });
        // Placed at the wing root height, with the full 11 m span.
        kit.GroundEffect(new Vector3(0f, 1.0f, 0.4f), 11f, 0.1f, 0.2f);

        kit.Light("nav_L", TGAircraftLight.LightTypes.Navigation, new Vector3(-5.5f, 1.15f, 0f));
        kit.Light("nav_R", TGAircraftLight.LightTypes.Navigation, new Vector3(5.5f, 1.15f, 0f));
        kit.Light("nav_tail", TGAircraftLight.LightTypes.Navigation, new Vector3(0f, 1.7f, -5.7f));
        kit.Light("beacon", TGAircraftLight.LightTypes.Beacon, new Vector3(0f, 2.2f, -5.2f));
        kit.Light("strobe_L", TGAircraftLight.LightTypes.Strobe, new Vector3(-5.5f, 1.15f, -0.1f));
        kit.Light("strobe_R", TGAircraftLight.LightTypes.Strobe, new Vector3(5.5f, 1.15f, -0.1f));
        kit.Light("landing", TGAircraftLight.LightTypes.Landing, new Vector3(-2.5f, 0.95f, 0.4f));
        kit.Light("taxi", TGAircraftLight.LightTypes.Taxi, new Vector3(-2.3f, 0.95f, 0.4f));

        // The Cockpit camera also sets the cockpit pivot. The other views are external, all at
        // 60°.
        kit.Camera("Cockpit", new Vector3(-0.3f, 0.55f, 0.5f), Vector3.zero, 70f, true);
        kit.Camera("Wing", new Vector3(-4.5f, 1.6f, -1.8f), new Vector3(10f, 30f, 0f), 60f, false);
        kit.Camera("Gear", new Vector3(1.0f, -0.6f, -1.2f), new Vector3(0f, -15f, 0f), 60f, false);
        kit.Camera("Front", new Vector3(0f, 0.6f, 6f), new Vector3(5f, 180f, 0f), 60f, false);

        kit.Station("pilot", 120f);
        kit.Station("passengers", 300f);
        kit.Station("baggage", 90f);
        // A 3.5 default vertical speed, 25° maximum bank, a bank rate of 10 and an autothrottle.
        kit.AutoPilot(3.5f, 25f, 10f, true);
        return kit.Finish();
    }

    /// <summary>
    /// The twin jet: 55-78 t, 34 m span of 25 degree sweep, about 120 m2 of wing, two 25 000 lbf engines,
    /// slats, flaps, spoilers, retracting gear and reversers; rotates near 140 kt with flaps 15.
    /// </summary>
    static GameObject A320(string name)
    {
        // Span 34 by length 37.6, with the origin 3.3 above the ground.
        var kit = new AircraftKit(name, name.EndsWith("_f") ? "AIRBUS A320 FREIGHTER" : "AIRBUS A320", false, 55000f, 78000f, 350f,
            new Vector2(34f, 37.6f), 3.3f);
        kit.Livery("a320_livery_white", "WHITE");
        kit.Livery("a320_livery_blue", "BLUE");
        // Only this livery sets the cargo flag.
        kit.Livery("a320_livery_cargo", "CARGO", true);
        // Angular drag is 1 here, against 1.5 on the Cessnas and 2 on the helicopter.
        kit.body.angularDrag = 1f;
        // The passenger windows and the windowless freighter fuselage: the livery's cargo flag shows one of them.
        kit.aircraft.aircraftConfig.AIRPLANE_OPACITY_DEFAULT = AircraftParts.Mesh(AircraftParts.Child(kit.model, "windows", Vector3.zero), new Vector3(4f, 1f, 30f));
        kit.aircraft.aircraftConfig.AIRPLANE_OPACITY_CARGO = AircraftParts.Mesh(AircraftParts.Child(kit.model, "windows_cargo", Vector3.zero), new Vector3(4f, 1f, 30f));
        kit.Collider("fuselage", new Vector3(0f, 0f, 2f), new Vector3(4f, 4f, 20f));
        kit.Collider("nose", new Vector3(0f, 0.2f, 14.75f), new Vector3(3.6f, 3.2f, 5.5f));
        kit.Collider("tailcone", new Vector3(0f, 1.2f, -13f), new Vector3(3f, 3.4f, 10f));
        // All gears retract in 8 s, and the nose wheel steers up to 60°.
        kit.Wheel("wheel_nose", new Vector3(0f, -2.5f, 12.5f), 0.6f, 0.4f, 60f, false, 8f, 0.0007f);
        kit.Wheel("wheel_main_L", new Vector3(-3.8f, -2.5f, -1.2f), 0.6f, 0.4f, 0f, true, 8f, 0.0007f);
        kit.Wheel("wheel_main_R", new Vector3(3.8f, -2.5f, -1.2f), 0.6f, 0.4f, 0f, true, 8f, 0.0007f);

        // Read as (knots, fraction): 0.86 at 100 kt, 0.7 at 300 kt and 0.2 at 600 kt. Both engines
        // share this curve.
        var thrustVsKnots = AircraftParts.Linear(0f, 1f, 100f, 0.86f, 200f, 0.76f, 300f, 0.7f, 450f, 0.55f, 600f, 0.2f);
        TGEngine[] engines = new TGEngine[2];
        for (int i = 0; i < 2; i++)
        {
            // Engines at ±5.8 m, each with power 25000, idle 800 and maximum 5000 rpm.
            var engine = kit.Engine(i == 0 ? "engine_L" : "engine_R", new Vector3(i == 0 ? -5.8f : 5.8f, -1.2f, 4.5f), TGEngine.EngineTypeEnum.Jet,
                25000f, 800f, 5000f, thrustVsKnots, 0.35f, 8f);
            engine.reverserAvailable = true;
            // The throttle may go below zero down to -0.45, the range used by the reversers.
            engine.minThrottleLimit = -0.45f;
            engine.afterBurnerAvailable = true;
            engines[i] = engine;
        }
        // 19000 of fuel with a small dump rate, unlike the aircraft built with 0.
        kit.Fuel(19000f, 0.00003f);

        // The wing section peaks at CL 1.5 at 14°, earlier and lower than the Cessna's.
        var wingFoil = kit.Aerofoil("aerofoil_wing",
            new[] { -90f, 0f, -12f, -0.9f, 0f, 0.25f, 14f, 1.5f, 18f, 1.1f, 45f, 0.9f, 90f, 0f },
            new[] { -90f, 1.2f, -12f, 0.12f, 0f, 0.022f, 8f, 0.06f, 14f, 0.16f, 18f, 0.3f, 45f, 0.9f, 90f, 1.2f },
            new[] { -90f, 0.3f, 0f, -0.06f, 14f, -0.1f, 90f, -0.4f });
        var tailFoil = kit.Aerofoil("aerofoil_tail",
            new[] { -90f, 0f, -14f, -1.0f, 0f, 0f, 14f, 1.0f, 90f, 0f },
            new[] { -90f, 1.2f, -14f, 0.1f, 0f, 0.015f, 14f, 0.1f, 90f, 1.2f },
            new[] { -90f, 0f, 90f, 0f });

        var aileron = kit.Surface("aileron", TGControllerSurface.AILERON, 20f, 0.25f, false);
        // A shared surface deflects the other way on a mirrored panel (as ailerons must), so each half of the
        // tailplane has its own elevator, the left one turned the other way round.
        TGControlSurface Elevator(string side, bool invert)
        {
            // Called with side > 0, so the right elevator is inverted and the left is not.
            var elevator = kit.Surface("elevator_" + side, TGControllerSurface.ELEVATOR, 30f, 0.35f, invert);
            // TGAutoPilot's altitude hold moves it as far: enough at 200-300 kt to hold the aircraft level, not so much that
            // it porpoises.
            elevator.KeyboardResponse = AircraftParts.Linear(0f, 1f, 150f, 1f, 200f, 0.5f, 250f, 0.35f, 350f, 0.2f);
            elevator.MaxTrimDeflectionDegrees = 8f;
            elevator.TrimEffectiveness = 1f;
            return elevator;
        }
        var rudder = kit.Surface("rudder", TGControllerSurface.RUDDER, 25f, 0.35f, true);

        // Four detents each: flaps at 0/5/15/30° and slats at 0/15/20/20°, so the last step moves
        // only the flaps.
        float[] flapAngles = { 0f, 5f, 15f, 30f };
        float[] slatAngles = { 0f, 15f, 20f, 20f };
        for (int side = 1; side >= -1; side -= 2)
        {
            string s = side > 0 ? "R" : "L";
            // Each side gets its own flap (10 s) and leading-edge slat (6 s).
            var flap = kit.Flap("flap_" + s, new Vector3(5f * side, -1.2f, -1.5f), TGFlap.FlapType.Trailing, flapAngles, 10f, 2.0f, 0.15f, -0.2f);
            var slat = kit.Flap("slat_" + s, new Vector3(12f * side, -0.7f, -2f), TGFlap.FlapType.Leading, slatAngles, 6f, 1.0f, 0.05f, 0f);
            // Spoilers open to 45° in 1.5 s, cutting CL by 0.6 and adding 0.12 of CD.
            var innerSpoiler = kit.Spoiler("spoiler_inner_" + s, new Vector3(5f * side, -1.0f, -1f), 45f, 1.5f, -0.6f, 0.12f, 0f);
            var outerSpoiler = kit.Spoiler("spoiler_outer_" + s, new Vector3(10f * side, -0.8f, -2.5f), 45f, 1.5f, -0.6f, 0.12f, 0f);
            // The inner panel is 6 m long, tapering from 6.5 to 4.2 m, and the outer is 9 m,
            // tapering from 4.2 to 1.5 m. That gives a half-span of 2 + 6 + 9 = 17 m and about
            // 32.1 + 25.65 = 57.75 m² per side.
            var inner = kit.Wing("wing_" + s + "_inner", new Vector3(2f * side, -1.2f, 3.1f), new Vector3(-2f, 0f, 5f * side), side < 0, wingFoil,
                6f, 6.5f, 4.2f, 2.8f, 3, true, null, new[] { flap }, new[] { innerSpoiler });
            kit.Wing("wing_" + s + "_outer", AircraftKit.TipOf(inner), new Vector3(-2f, 0f, 5f * side), side < 0, wingFoil,
                9f, 4.2f, 1.5f, 4.2f, 4, true, new[] { aileron }, new[] { slat }, new[] { outerSpoiler });
            // The x of 3.8 means -3.8° of incidence on each tailplane half. Each half carries its
            // own elevator.
            kit.Wing("stabilizer_" + s, new Vector3(1f * side, 1.0f, -15f), new Vector3(3.8f, 0f, 0f), side < 0, tailFoil,
                6.3f, 3.3f, 1.6f, 3f, 3, false, new[] { Elevator(s, side > 0) });
        }
        // Turned 90° about z so it stands up: 7 m tall, with a 4.5 m sweep.
        kit.Wing("fin", new Vector3(0f, 2.0f, -15.5f), new Vector3(0f, 0f, 90f), false, tailFoil, 7f, 5.5f, 2.0f, 4.5f, 3, false,
            new[] { rudder });
        kit.GroundEffect(new Vector3(0f, -1.2f, 1f), 34f, 0.1f, 0.2f);

        kit.Light("nav_L", TGAircraftLight.LightTypes.Navigation, new Vector3(-17f, 0.3f, -7f));
        kit.Light("nav_R", TGAircraftLight.LightTypes.Navigation, new Vector3(17f, 0.3f, -7f));
        kit.Light("nav_tail", TGAircraftLight.LightTypes.Navigation, new Vector3(0f, 1.5f, -20f));
        kit.Light("beacon", TGAircraftLight.LightTypes.Beacon, new Vector3(0f, 2.1f, 0f));
        kit.Light("strobe_L", TGAircraftLight.LightTypes.Strobe, new Vector3(-17f, 0.3f, -7.2f));
        kit.Light("strobe_R", TGAircraftLight.LightTypes.Strobe, new Vector3(17f, 0.3f, -7.2f));
        kit.Light("landing_L", TGAircraftLight.LightTypes.Landing, new Vector3(-3f, -1.5f, 3f));
        kit.Light("landing_R", TGAircraftLight.LightTypes.Landing, new Vector3(3f, -1.5f, 3f));
        kit.Light("taxi", TGAircraftLight.LightTypes.Taxi, new Vector3(0f, -2.4f, 12.5f));
        kit.Light("logo", TGAircraftLight.LightTypes.Logo, new Vector3(0f, 4f, -16f));
        kit.Light("cabin", TGAircraftLight.LightTypes.Cabin, new Vector3(0f, 0.5f, 2f));

        kit.Camera("Cockpit", new Vector3(-0.5f, 1.2f, 15.5f), Vector3.zero, 70f, true);
        kit.Camera("Wing", new Vector3(-10f, 1.5f, -6f), new Vector3(8f, 20f, 0f), 60f, false);
        kit.Camera("Gear", new Vector3(1.5f, -2.6f, -5f), new Vector3(0f, -15f, 0f), 60f, false);
        kit.Camera("Front", new Vector3(0f, 2f, 30f), new Vector3(5f, 180f, 0f), 60f, false);

        kit.Station("passengers", 14000f);
        kit.Station("cargo", 6000f);
        kit.AutoPilot(8f, 25f, 6f, true);
        // The doors take 4 s to open and 4 s to close.
        kit.aircraft.doors.extensionTime = 4f;
        kit.aircraft.doors.retractionTime = 4f;
        return kit.Finish();
    }

    /// <summary>
    /// The light helicopter: 1000-1450 kg, one turbine driving the main rotor. The engine's thrust stands up
    /// through the hub and tilts with the stick; skids hold it braked on the ground.
    /// </summary>
    static GameObject Bell206()
    {
        // The true argument marks this as a helicopter.
        var kit = new AircraftKit("bell_206", "BELL 206", true, 1000f, 1450f, 130f, new Vector2(10.2f, 12f), 1.2f);
        kit.Livery("bell206_livery_white", "WHITE");
        kit.Livery("bell206_livery_yellow", "YELLOW");
        // Some linear drag and strong angular drag on the Rigidbody.
        kit.body.drag = 0.1f;
        kit.body.angularDrag = 2f;
        kit.Collider("cabin", new Vector3(0f, 0f, 0.5f), new Vector3(1.5f, 1.6f, 3.2f));
        kit.Collider("tailboom", new Vector3(0f, 0.4f, -3.6f), new Vector3(0.4f, 0.4f, 5f));
        // Four braked skids, one at each corner, with no landing gears, so landingGears ends up
        // empty.
        kit.Skid("skid_FL", new Vector3(-1.1f, -1.0f, 1.2f), 0.15f, 0.1f);
        kit.Skid("skid_FR", new Vector3(1.1f, -1.0f, 1.2f), 0.15f, 0.1f);
        kit.Skid("skid_RL", new Vector3(-1.1f, -1.0f, -1.0f), 0.15f, 0.1f);
        kit.Skid("skid_RR", new Vector3(1.1f, -1.0f, -1.0f), 0.15f, 0.1f);

        // Thrust stays at the full fraction from 0 to 150 kt. HeloTurbine is not Jet, so the
        // engine gets a propeller child and propeller renderers.
        kit.Engine("engine", new Vector3(0f, 1.6f, 0f), TGEngine.EngineTypeEnum.HeloTurbine, 1100f, 300f, 3000f,
            AircraftParts.Linear(0f, 1f, 150f, 1f), 0.6f, 0.65f);
        // The rotor is 0.3 m above the engine, turning between 40 and 400 rpm.
        kit.Rotor("rotor", new Vector3(0f, 1.9f, 0f), 40f, 400f);
        kit.Fuel(280f, 0f);

        kit.Light("nav_L", TGAircraftLight.LightTypes.Navigation, new Vector3(-0.8f, 0.2f, 0.5f));
        kit.Light("nav_R", TGAircraftLight.LightTypes.Navigation, new Vector3(0.8f, 0.2f, 0.5f));
        kit.Light("beacon", TGAircraftLight.LightTypes.Beacon, new Vector3(0f, 1.4f, -1.5f));
        kit.Light("landing", TGAircraftLight.LightTypes.Landing, new Vector3(0f, -0.6f, 2f));

        kit.Camera("Cockpit", new Vector3(0.4f, 0.5f, 1.3f), Vector3.zero, 75f, true);
        kit.Camera("Wing", new Vector3(-3f, 0.5f, -1f), new Vector3(5f, 40f, 0f), 60f, false);
        kit.Camera("Gear", new Vector3(0.9f, -0.8f, -0.5f), new Vector3(0f, -15f, 0f), 60f, false);
        kit.Camera("Front", new Vector3(0f, 0.5f, 6f), new Vector3(5f, 180f, 0f), 60f, false);

        // No AutoPilot call is made here, so autopilot_available is not set by this builder.
        kit.Station("pilot", 100f);
        kit.Station("passengers", 360f);
        return kit.Finish();
    }
}
