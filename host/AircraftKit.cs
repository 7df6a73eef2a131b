/*
 * Builds a flyable aircraft GameObject entirely in code. The constructor creates the root with its
 * TGAircraft and Rigidbody, plus the model, cockpit, managers, sounds and the shared effect
 * prefabs. The caller then adds parts through the public methods. Each one creates a child object,
 * links its component back to the aircraft and appends it to a private list. Finish copies those
 * lists into the aircraft's arrays and returns the root, so it must come last: parts added after
 * it never reach the aircraft. Indices such as landingGearIndex and engineIndex are the list count
 * at the moment of the call, so they follow call order.
 */
using System.Collections.Generic;
using UnityEngine;
using static AircraftParts;

/// <summary>
/// Puts an aircraft prefab together from the game's parts, as the aircraft setup in the editor does:
/// the root with TGAircraft and its Rigidbody, then colliders, wheels, engines, aerofoils, wings,
/// control surfaces, flaps, spoilers, lights and camera views, each wired to the aircraft; Finish
/// fills the aircraft's arrays. Positions are in the aircraft's space (x right, y up, z forward),
/// with the centre of gravity at the origin.
/// </summary>
public class AircraftKit
{
    /// <summary>
    /// The prefab root; every part hangs under it or under model, and Finish returns it.
    /// </summary>
    public readonly GameObject root;
    public readonly TGAircraft aircraft;
    public readonly Rigidbody body;
    /// <summary>
    /// Parent of the airframe meshes and of every control surface; its single Animator is shared by
    /// the wheels, gears, flaps and doors.
    /// </summary>
    public readonly Transform model;
    public readonly Animator modelAnimator;

    /// <summary>
    /// Parts in the order they were added; Finish turns each list into the matching TGAircraft
    /// array.
    /// </summary>
    readonly List<TGAircraftCollider> colliders = new List<TGAircraftCollider>();
    readonly List<TGWheelController> wheels = new List<TGWheelController>();
    readonly List<TGLandingGear> gears = new List<TGLandingGear>();
    readonly List<TGEngine> engines = new List<TGEngine>();
    readonly List<TGRotor> rotors = new List<TGRotor>();
    readonly List<TGWing> wings = new List<TGWing>();
    readonly List<TGControlSurface> surfaces = new List<TGControlSurface>();
    readonly List<TGFlap> flaps = new List<TGFlap>();
    readonly List<TGSpoiler> spoilers = new List<TGSpoiler>();
    readonly List<TGAircraftLight> lights = new List<TGAircraftLight>();
    readonly List<TGGroundEffect> groundEffects = new List<TGGroundEffect>();
    readonly List<TGWeight> stations = new List<TGWeight>();

    // Effect prefabs of this aircraft (assets, built with it).
    public readonly GameObject fxExplosion, fxFire, fxDamage, fxOil, fxPiston, fxStartup, fxContrail, fxFuelDump,
        fxVapour, fxTouchdown, fxDust, fxWater, fxLight, fxBurner;

    /// <summary>
    /// size is span by length, mapped to x and z for the shadow and airframe meshes. groundHeight
    /// becomes groundPosition and also places the shadow that far below the origin; for the Cessna,
    /// 1.3 puts the shadow at y = -1.3. massMin and massMax set both weight ranges.
    /// </summary>
    public AircraftKit(string name, string title, bool helicopter, float massMin, float massMax, float maxKnots, Vector2 size, float groundHeight)
    {
        root = new GameObject(name);
        aircraft = root.AddComponent<TGAircraft>();
        body = root.AddComponent<Rigidbody>();
        // The Rigidbody starts at the lightest allowed mass.
        body.mass = massMin;
        body.angularDrag = 0.05f;
        aircraft.aircraftRigidBody = body;
        aircraft.aircraftTransform = root.transform;
        aircraft.isHelicopter = helicopter;
        aircraft.weight_RigidBody = new Vector2(massMin, massMax);
        aircraft.weight_ui = new Vector2(massMin, massMax);
        aircraft.maxIndicatedSpeedKnots = maxKnots;
        aircraft.airplaneSize = size;
        aircraft.groundPosition = new Vector3(0f, groundHeight, 0f);
        aircraft.particles = new List<ParticleSystem>();
        // Serialized with the prefab; StartCustom replaces it with a fresh one.
        aircraft.instrumentsManager = new TGInstrumentsManager(aircraft);
        aircraft.aiShadow = new TGAircraftShadow { aircraft = aircraft };

        // Each effect prefab is made once here and then handed to Fx for every part that needs
        // that effect, together with the parent to attach it to.
        fxExplosion = ParticlePrefab("fx_explosion", false);
        fxFire = ParticlePrefab("fx_enginefire", true);
        fxDamage = ParticlePrefab("fx_enginedamage", true);
        fxOil = ParticlePrefab("fx_engineoilleak", true);
        fxPiston = ParticlePrefab("fx_pistonfailure", true);
        fxStartup = ParticlePrefab("fx_startup", false);
        fxContrail = ParticlePrefab("fx_contrail", true);
        fxFuelDump = ParticlePrefab("fx_fueldump", true);
        fxVapour = ParticlePrefab("fx_vaportrail", true);
        fxTouchdown = ParticlePrefab("fx_touchdown", false);
        fxDust = ParticlePrefab("fx_dirt", false);
        fxWater = ParticlePrefab("fx_water", false);
        fxLight = ParticlePrefab("fx_light", true);
        // Only the afterburner prefab gets the extra third argument.
        fxBurner = ParticlePrefab("fx_afterburner", true, true);

        // The model: blank art with the animator that the gear, flaps and doors drive.
        model = Child(root.transform, "airplane_model", Vector3.zero).transform;
        modelAnimator = model.gameObject.AddComponent<Animator>();
        aircraft.airplane_model = model;
        aircraft.centerOfLOD = Child(root.transform, "center_of_lod", Vector3.zero).transform;
        aircraft.airplaneCenter = Child(root.transform, "airplane_center", Vector3.zero).transform;
        // The centre of gravity is placed at the origin, matching the convention that all part
        // positions are relative to it.
        var cog = Child(root.transform, "center_of_gravity", Vector3.zero).AddComponent<TGCenterOfGravity>();
        cog.myTransform = cog.transform;
        aircraft.centerOfGravity = cog;
        aircraft.explosion = Fx(aircraft, root.transform, fxExplosion, false);

        var shadow = Child(root.transform, "airplane_shadow", new Vector3(0f, -groundHeight, 0f));
        // The shadow mesh is span by length and flat in y.
        Mesh(shadow, new Vector3(size.x, 0f, size.y));
        aircraft.shadowTransform = shadow.transform;

        // The texture names drop underscores from the prefab name. For example, "cessna_182" gives
        // "cessna182_set", "cessna182_shadow", "cessna182_cockpit_day" and
        // "cessna182_cockpit_night".
        var config = new TGAircraftConfig
        {
            aircraft = aircraft,
            title = title,
            cargo = "",
            liveryList = new List<TGAircraftLivery>(),
            texture_set = name.Replace("_", "") + "_set",
            texture_extra = "",
            texture_shadow = name.Replace("_", "") + "_shadow",
            cockpit_day = name.Replace("_", "") + "_cockpit_day",
            cockpit_night = name.Replace("_", "") + "_cockpit_night",
            texture_propeller = new Texture2D { name = "propeller_blur" },
            AIRPLANE_AIRPLANE = Mesh(Child(model, "airplane", Vector3.zero), new Vector3(size.x, 2f, size.y)),
            AIRPLANE_GLASS = Mesh(Child(model, "glass", Vector3.zero), Vector3.one),
            AIRPLANE_GEAR = Mesh(Child(model, "gear", Vector3.zero), Vector3.one),
        };
        // Livery, Engine and Finish all reach this config through aircraft.aircraftConfig, so it
        // must be assigned before any of them runs.
        aircraft.aircraftConfig = config;

        // Pilot's seat: the cockpit levers' animator and the pivot the cinematic camera turns about.
        var cockpitModel = Child(root.transform, "cockpit_model", Vector3.zero);
        aircraft.cockpit_model = cockpitModel.transform;
        cockpitModel.AddComponent<Animator>();
        var cockpit = cockpitModel.AddComponent<TGCockpit>();
        cockpit.aircraft = aircraft;
        aircraft.cockpit = cockpit;
        // The cockpit mesh is set after the config exists, because cockpit_model is created after
        // the config.
        config.COCKPIT_COCKPIT = Mesh(Child(cockpitModel.transform, "cockpit", Vector3.zero), Vector3.one);

        aircraft.inputManager = root.AddComponent<TGInputManager>();

        aircraft.fuelManager = root.AddComponent<TGFuelManager>();
        // The fuel-dump effect hangs on the root rather than on a part.
        aircraft.fuelManager.fuelDump = Fx(aircraft, root.transform, fxFuelDump, true);

        aircraft.doors = root.AddComponent<TGDoors>();
        aircraft.doors.aircraft = aircraft;
        aircraft.doors.myAnimation = modelAnimator;

        var autoPilot = root.AddComponent<TGAutoPilot>();
        // All three PID controllers start with zero gains.
        autoPilot.throttleController = new TGPIDController(0f, 0f, 0f);
        autoPilot.headingController = new TGPIDController(0f, 0f, 0f);
        autoPilot.altitudeController = new TGPIDController(0f, 0f, 0f);
        aircraft.autoPilot = autoPilot;

        var soundsObject = Child(root.transform, "sounds", Vector3.zero);
        var sounds = soundsObject.AddComponent<TGAircraftSoundManager>();
        sounds.aircraft = aircraft;
        // An empty array, so the gear-up warning has no sounds.
        sounds.gearUpWarningSound = new TGGeneralSound[0];
        sounds.stallWarning = Sounds(Sound(aircraft, soundsObject, "stall_warning", true));
        // The array from Sounds is indexed here, so the stall sound sits at element 0; this marks
        // it as not an inside-cockpit sound.
        sounds.stallWarning[0].insideCockpitSound = false;
        sounds.overspeedWarningSound = Sounds(Sound(aircraft, soundsObject, "overspeed_warning", true));
        sounds.gearDown = Sounds(Sound(aircraft, soundsObject, "gear_down", false, 4f));
        sounds.gearUp = Sounds(Sound(aircraft, soundsObject, "gear_up", false, 4f));
        sounds.flaps = Sounds(Sound(aircraft, soundsObject, "flaps", false, 3f));
        sounds.crashSound = Sounds(Sound(aircraft, soundsObject, "crash", false, 4f));
        sounds.splashSound = Sounds(Sound(aircraft, soundsObject, "splash", false, 3f));
        sounds.exitOpen = Sounds(Sound(aircraft, soundsObject, "door_open", false, 2f));
        sounds.exitClosed = Sounds(Sound(aircraft, soundsObject, "door_close", false, 2f));
        sounds.fuselageScrapeSound = Sounds(Sound(aircraft, soundsObject, "fuselage_scrape", false, 3f));
        sounds.leftWingScrapeSound = Sounds(Sound(aircraft, soundsObject, "wing_scrape", false, 3f));
        sounds.windAudios = Sounds(Sound(aircraft, soundsObject, "wind", true, 10f));
        aircraft.soundsManager = sounds;
    }

    /// <summary>
    /// Each call appends a TGAircraftLivery, so the list keeps call order; cargo flags the livery
    /// as a freighter one.
    /// </summary>
    public void Livery(string texture, string livery, bool cargo = false)
    {
        aircraft.aircraftConfig.liveryList.Add(new TGAircraftLivery { texture = texture, livery = livery, cargo = cargo });
    }

    /// <summary> A solid part of the airframe: a box that crashes the aircraft when it hits the ground hard. </summary>
    public void Collider(string name, Vector3 center, Vector3 size)
    {
        var go = Child(root.transform, name, center);
        go.AddComponent<BoxCollider>().size = size;
        var c = go.AddComponent<TGAircraftCollider>();
        c.aircraft = aircraft;
        c.waterspeedParticles = Fx(aircraft, root.transform, fxWater, false);
        c.dirtParticles = Fx(aircraft, root.transform, fxDust, false);
        c.concreteParticles = Fx(aircraft, root.transform, fxDust, false);
        colliders.Add(c);
    }

    /// <summary>
    /// A wheel at the top of its suspension: a WheelCollider and a sphere set up by TGWheelController.Setup,
    /// with a landing gear that retracts in retractTime seconds (0: fixed).
    /// </summary>
    public TGWheelController Wheel(string name, Vector3 top, float radius, float suspension, float maxSteer, bool brake, float retractTime, float gearDrag, bool hasGear = true)
    {
        var go = Child(root.transform, name, top);
        var wheel = go.AddComponent<TGWheelController>();
        wheel.aircraft = aircraft;
        // Setup must run first: the next line, and the gear further down, use the WheelCollider
        // and SphereCollider it provides.
        wheel.Setup(body, radius, brake, 0.5f, 1f);
        wheel.myWheelCollider.suspensionDistance = suspension;
        wheel.maxSteerAngle = maxSteer;
        var tire = Child(go.transform, "tire", new Vector3(0f, -suspension * 0.5f, 0f));
        Mesh(tire, new Vector3(radius * 0.6f, radius * 2f, radius * 2f));
        wheel.visualWheels = new[] { tire.transform };
        wheel.visualWheelGroup = new[] { tire.transform };
        // Only wheels with a steering angle above zero get a steer transform: the wheel object's
        // first child. The others get an empty array.
        wheel.steerTransform = maxSteer > 0f ? new[] { go.transform.GetChild(0) } : new Transform[0];
        wheel.averageWheelsRadius = radius;
        wheel.averageMeshesCircunference = 2f * Mathf.PI * radius;
        wheel.myAnimation = modelAnimator;
        wheel.waterParticles = Fx(aircraft, root.transform, fxWater, false);
        wheel.dirtParticles = Fx(aircraft, root.transform, fxDust, false);
        wheel.touchdownParticles = Fx(aircraft, root.transform, fxTouchdown, false);
        wheel.skidMark = Fx(aircraft, root.transform, fxTouchdown, false);
        wheel.snowMark = Fx(aircraft, root.transform, fxDust, false);
        wheel.snowSpray = Fx(aircraft, root.transform, fxDust, false);
        wheel.wetSpray = Fx(aircraft, root.transform, fxWater, false);
        wheel.wheelTouchdownSound = Sounds(Sound(aircraft, go, "wheel_touchdown", false, 1f));
        // The rolling sound is flagged for concrete and asphalt ground only.
        wheel.wheelGroundRollSound = Sounds(Sound(aircraft, go, "wheel_roll", true, 5f, TGGeneralSound.GroundSoundFlags.Concrete | TGGeneralSound.GroundSoundFlags.Asphalt));
        wheels.Add(wheel);
        // Without a gear, the wheel is listed in wheels but gets no TGLandingGear, so it takes no
        // landingGearIndex.
        if (!hasGear)
            return wheel;

        var gear = go.AddComponent<TGLandingGear>();
        gear.aircraft = aircraft;
        gear.myWheelCollider = wheel.myWheelCollider;
        gear.mySphereCollider = go.GetComponent<SphereCollider>();
        gear.myAnimation = modelAnimator;
        // The same time is used for extension and retraction; the Cessna passes 0 and the A320
        // passes 8 s.
        gear.extensionTime = retractTime;
        gear.retractionTime = retractTime;
        gear.drag = gearDrag;
        // The index is the count before adding, so the first gear is 0, the second is 1, and so
        // on.
        gear.landingGearIndex = gears.Count;
        gears.Add(gear);
        return wheel;
    }

    /// <summary> A skid contact (helicopters): a braked wheel without a landing gear. </summary>
    public void Skid(string name, Vector3 top, float radius, float suspension)
    {
        // Steering angle 0, braked, no retraction, no gear drag and no landing gear.
        Wheel(name, top, radius, suspension, 0f, true, 0f, 0f, false);
    }

    /// <summary> An engine at a position; its thrust along the aircraft's forward axis. </summary>
    public TGEngine Engine(string name, Vector3 position, TGEngine.EngineTypeEnum type, float power, float idleRpm, float maxRpm,
        AnimationCurve thrustVsKnots, float specificConsumption, float flowScalar)
    {
        var go = Child(root.transform, name, position);
        var engine = go.AddComponent<TGEngine>();
        engine.aircraft = aircraft;
        engine.engineType = type;
        engine.PowerAtMaxRPM = power;
        engine.IdleRPM = idleRpm;
        engine.MaxRPM = maxRpm;
        engine.PercentageForceAppliedVSAirspeedKTS = thrustVsKnots;
        engine.thrustSpecificFuelConsumption = specificConsumption;
        engine.bestPowerSpecificFuelConsumption = specificConsumption;
        engine.fuelFlowScalar = flowScalar;
        engine.myTransform = go.transform;
        // A jet's spinning child is named "fan"; any other type's is named "propeller".
        var spinner = Child(go.transform, type == TGEngine.EngineTypeEnum.Jet ? "fan" : "propeller", Vector3.zero);
        engine.engineTransform = spinner.transform;
        engine.myAnimation = go.AddComponent<Animator>();
        engine.engineIndex = engines.Count;
        engine.contrailParticles = Fx(aircraft, root.transform, fxContrail, true);
        engine.startupParticles = Fx(aircraft, root.transform, fxStartup, false);
        engine.engineFire = Fx(aircraft, root.transform, fxFire, true);
        engine.engineDamage = Fx(aircraft, root.transform, fxDamage, true);
        engine.engineOilLeak = Fx(aircraft, root.transform, fxOil, true);
        engine.pistonFailure = Fx(aircraft, root.transform, fxPiston, true);
        // The afterburner is parented to the engine object; every other engine effect is parented
        // to the root.
        engine.afterburner = Fx(aircraft, go.transform, fxBurner, true);
        if (type != TGEngine.EngineTypeEnum.Jet)
        {
            var blur = Mesh(Child(spinner.transform, "propeller_blur", Vector3.zero), new Vector3(2f, 2f, 0.1f));
            var blades = Mesh(Child(spinner.transform, "propeller_fixed", Vector3.zero), new Vector3(2f, 2f, 0.1f));
            engine.propellerBlurRenderer = blur;
            engine.propellerFixedRenderer = blades;
            // Every non-jet engine replaces these config arrays with its own single renderer, so
            // they list the renderers of the last propeller engine added.
            aircraft.aircraftConfig.AIRPLANE_PROPELLER_BLUR = new Renderer[] { blur };
            aircraft.aircraftConfig.AIRPLANE_PROPELLER_FIXED = new Renderer[] { blades };
        }

        var soundManager = go.AddComponent<TGEngineSoundManager>();
        soundManager.engine = engine;
        // Jet and non-jet engines differ only in timing: jets use 6/8/8 s for starter, ignition
        // and shutdown, others 2/2/3 s. The same figures go to the sounds and to the manager's
        // times, so the two stay in step.
        bool jet = type == TGEngine.EngineTypeEnum.Jet;
        soundManager.combustionSounds = new[] { EngineSound(go, name + "_running", true, 10f) };
        soundManager.starterSounds = new[] { EngineSound(go, name + "_starter", false, jet ? 6f : 2f) };
        soundManager.combustionStartSounds = new[] { EngineSound(go, name + "_ignition", false, jet ? 8f : 2f) };
        soundManager.shutDownSounds = new[] { EngineSound(go, name + "_shutdown", false, jet ? 8f : 3f) };
        // Only jets get a whine sound; other engines get an empty array.
        soundManager.jetWhineSounds = jet ? new[] { EngineSound(go, name + "_whine", true, 10f) } : new TGEngineSound[0];
        soundManager.nonCombustionSounds = new[] { EngineSound(go, name + "_windmill", true, 10f) };
        soundManager.startupTime = jet ? 6f : 2f;
        soundManager.nonCombustionStartupTime = 2f;
        soundManager.combustionStartTime = jet ? 8f : 2f;
        soundManager.stopTime = jet ? 8f : 3f;
        engine.soundManager = soundManager;
        engines.Add(engine);
        return engine;
    }

    /// <summary>
    /// The object is turned -90° about x, which swings its local forward axis (0,0,1) to world up
    /// (0,1,0), so the rotor disc lies flat.
    /// </summary>
    public TGRotor Rotor(string name, Vector3 position, float idleRpm, float maxRpm)
    {
        var go = Child(root.transform, name, position, new Vector3(-90f, 0f, 0f));
        var rotor = go.AddComponent<TGRotor>();
        rotor.aircraft = aircraft;
        rotor.IdleRPM = idleRpm;
        rotor.MaxRPM = maxRpm;
        rotor.rotorTransform = go.transform;
        rotor.propellerBlurRenderer = Mesh(Child(go.transform, "rotor_blur", Vector3.zero), new Vector3(10f, 10f, 0.1f));
        rotor.propellerFixedRenderer = Mesh(Child(go.transform, "rotor_blades", Vector3.zero), new Vector3(10f, 10f, 0.1f));
        // Rotors are counted in their own list, so the first rotor gets index 0 even when engines
        // were added before it.
        rotor.engineIndex = rotors.Count;
        rotors.Add(rotor);
        return rotor;
    }

    /// <summary> Section coefficients over the angle of attack (degrees), each curve as (angle, value) pairs. </summary>
    public TGAerofoil Aerofoil(string name, float[] cl, float[] cd, float[] cm)
    {
        // The aerofoil object sits at the origin; wings refer to the component, not to its
        // position.
        var foil = Child(root.transform, name, Vector3.zero).AddComponent<TGAerofoil>();
        foil.CL = Linear(cl);
        foil.CD = Linear(cd);
        foil.CM = Linear(cm);
        return foil;
    }

    /// <summary> A control surface driven by one input; hinge as a fraction of the chord ahead of the trailing edge. </summary>
    public TGControlSurface Surface(string name, TGControllerSurface axis, float maxDegrees, float hinge, bool invert)
    {
        var go = Child(model, name, Vector3.zero);
        var surface = go.AddComponent<TGControlSurface>();
        surface.aircraft = aircraft;
        surface.AxisName = axis;
        surface.MaxDeflectionDegrees = maxDegrees;
        surface.DeflectionEffectiveness = 1f;
        surface.RootHingeDistanceFromTrailingEdge = hinge;
        surface.TipHingeDistanceFromTrailingEdge = hinge;
        surface.Invert = invert;
        surface.visualModels = new[] { Child(go.transform, name + "_mesh", Vector3.zero).transform };
        surface.visualTrimModels = new Transform[0];
        surface.KeyboardResponse = Linear(0f, 1f, 1f, 1f);
        surfaces.Add(surface);
        return surface;
    }

    /// <summary>
    /// The angles array becomes a curve from detent index to angle. For {0, 10, 20, 30}, positions
    /// is {0,0, 1,10, 2,20, 3,30}, so detent 2 gives 20°.
    /// </summary>
    public TGFlap Flap(string name, Vector3 position, TGFlap.FlapType type, float[] angles, float extendingTime, float cl, float cd, float cm)
    {
        var go = Child(root.transform, name, position);
        var flap = go.AddComponent<TGFlap>();
        flap.aircraft = aircraft;
        var positions = new float[angles.Length * 2];
        for (int i = 0; i < angles.Length; i++)
        {
            positions[2 * i] = i;
            positions[2 * i + 1] = angles[i];
        }
        // Every flap is electric. cl, cd and cm are the increments it adds, and extendingTime is
        // the time SetFlap receives.
        flap.SetFlap(type, TGFlap.FlapSystemType.Electric, angles, cl, cd, cm, 1f, extendingTime, 1f, 1f, Linear(positions));
        flap.animationFlapAircraft = modelAnimator;
        flap.vaporTrail = Fx(aircraft, go.transform, fxVapour, true);
        flaps.Add(flap);
        return flap;
    }

    public TGSpoiler Spoiler(string name, Vector3 position, float maxAngle, float extendingTime, float cl, float cd, float cm)
    {
        var go = Child(root.transform, name, position);
        var spoiler = go.AddComponent<TGSpoiler>();
        spoiler.aircraft = aircraft;
        // cl, cd, cm, extendingTime and maxAngle all go to SetSpoiler; the object only supplies
        // the visual mesh transform.
        spoiler.SetSpoiler(cl, cd, cm, extendingTime, maxAngle);
        spoiler.visualSpoilers = new[] { Child(go.transform, name + "_mesh", Vector3.zero).transform };
        spoilers.Add(spoiler);
        return spoiler;
    }

    /// <summary>
    /// One wing panel: root leading edge at position, span along +x (-x when mirrored), chord back along -z,
    /// turned by euler (incidence as negative x, dihedral as z).
    /// </summary>
    public TGWing Wing(string name, Vector3 position, Vector3 euler, bool mirror, TGAerofoil aerofoil, float span, float rootChord,
        float tipChord, float tipSweep, int sections, bool evaluateStall, TGControlSurface[] surfaces = null, TGFlap[] wingFlaps = null,
        TGSpoiler[] wingSpoilers = null, TGEngine propWashSource = null, bool[] propWashSections = null)
    {
        var go = Child(root.transform, name, position, euler);
        // TGMirrorWing is added before TGWing. TipOf checks for it to decide which way the span
        // runs.
        if (mirror)
            go.AddComponent<TGMirrorWing>();
        var wing = go.AddComponent<TGWing>();
        wing.aircraft = aircraft;
        wing.aerofoil = aerofoil;
        wing.span = span;
        wing.rootChord = rootChord;
        wing.tipChord = tipChord;
        wing.tipSweep = tipSweep;
        wing.sectionCount = sections;
        wing.evaluateStall = evaluateStall;
        // Null arrays become empty arrays, so the wing's arrays are never null.
        wing.controlSurfaces = surfaces ?? new TGControlSurface[0];
        wing.flaps = wingFlaps ?? new TGFlap[0];
        wing.spoilers = wingSpoilers ?? new TGSpoiler[0];
        // With a prop-wash source, a TGPropWash of strength 0.005 is added. AffectedSections
        // carries one flag per section; the Cessna passes three flags for three sections and four
        // for four.
        if (propWashSource != null)
        {
            var wash = go.AddComponent<TGPropWash>();
            wash.PropWashSource = propWashSource;
            wash.PropWashStrength = 0.005f;
            wash.AffectedSections = propWashSections;
            wing.propWashes = new[] { wash };
        }
        wings.Add(wing);
        return wing;
    }

    /// <summary> The tip leading edge of a panel, where the next panel's root goes. </summary>
    public static Vector3 TipOf(TGWing wing)
    {
        // A mirrored panel runs along -x, so its span is negated.
        float side = wing.GetComponent<TGMirrorWing>() != null ? -1f : 1f;
        return wing.transform.localPosition + wing.transform.localRotation * new Vector3(wing.span * side, 0f, -wing.tipSweep);
    }

    public void GroundEffect(Vector3 position, float wingSpan, float liftIncrease, float dragReduction)
    {
        // The ground-effect object is always named "ground_effect" and placed at position.
        var effect = Child(root.transform, "ground_effect", position).AddComponent<TGGroundEffect>();
        effect.wingSpan = wingSpan;
        effect.maxLiftIncrease = liftIncrease;
        effect.maxDragReduction = dragReduction;
        groundEffects.Add(effect);
    }

    public void Light(string name, TGAircraftLight.LightTypes type, Vector3 position)
    {
        var go = Child(root.transform, name, position);
        var light = go.AddComponent<TGAircraftLight>();
        light.aircraft = aircraft;
        light.lightType = type;
        // fxName is the light's own object name, and each light gets one light effect as its only
        // child part.
        light.fxName = name;
        light.childLightParts = new[] { Fx(aircraft, go.transform, fxLight, true) };
        lights.Add(light);
    }

    /// <summary>
    /// A cockpit camera also gets a "pivot" child and becomes the cockpit's pivot; with several
    /// cockpit cameras, the last one added is used.
    /// </summary>
    public void Camera(string name, Vector3 position, Vector3 euler, float fov, bool cockpit)
    {
        var view = Child(root.transform, name, position, euler).AddComponent<TGAircraftCamera>();
        view.cameraName = name;
        view.cameraFOV = fov;
        view.isCockpit = cockpit;
        if (cockpit)
            aircraft.cockpit.pivot = Child(view.transform, "pivot", Vector3.zero).transform;
    }

    public void Station(string name, float maxKg)
    {
        // Stations are weights only: they all sit at the origin with a capacity in kilograms.
        var station = Child(root.transform, name, Vector3.zero).AddComponent<TGWeight>();
        station.maxWeightInKG = maxKg;
        stations.Add(station);
    }

    public void Fuel(float capacity, float dumpRate)
    {
        aircraft.fuelManager.maxCapacity = capacity;
        // The tank starts full.
        aircraft.fuelManager.currentCapacity = capacity;
        aircraft.fuelManager.fuelDumpRate = dumpRate;
    }

    public void AutoPilot(float verticalSpeed, float maxBank, float maxBankVelocity, bool autoThrottle)
    {
        var ap = aircraft.autoPilot;
        // Only calling this makes the autopilot available. The defaults are altitude hold for
        // pitch and heading hold for bank.
        ap.autopilot_available = true;
        ap.autothrottle_available = autoThrottle;
        ap.default_vertical_speed = verticalSpeed;
        ap.max_bank = maxBank;
        ap.max_bank_velocity = maxBankVelocity;
        ap.default_pitch_mode = TGAutoPilot.DefaultPitchMode.ALTITUDE_HOLD;
        ap.default_bank_mode = TGAutoPilot.DefaultBankMode.HEADING_HOLD;
    }

    /// <summary>
    /// Call once, after all parts. Each list is copied into its array, so later additions do not
    /// reach the aircraft.
    /// </summary>
    public GameObject Finish()
    {
        aircraft.colliders = colliders.ToArray();
        aircraft.wheels = wheels.ToArray();
        aircraft.landingGears = gears.ToArray();
        aircraft.aircraftEngines = engines.ToArray();
        aircraft.rotors = rotors.ToArray();
        aircraft.wings = wings.ToArray();
        aircraft.controlSurfaces = surfaces.ToArray();
        aircraft.flaps = flaps.ToArray();
        aircraft.spoilers = spoilers.ToArray();
        aircraft.lights = lights.ToArray();
        aircraft.groundEffects = groundEffects.ToArray();
        aircraft.stationWeights = stations.ToArray();
        // With no propeller engine, both propeller renderer arrays are set to empty arrays rather
        // than left null.
        if (aircraft.aircraftConfig.AIRPLANE_PROPELLER_BLUR == null)
        {
            aircraft.aircraftConfig.AIRPLANE_PROPELLER_BLUR = new Renderer[0];
            aircraft.aircraftConfig.AIRPLANE_PROPELLER_FIXED = new Renderer[0];
        }
        return root;
    }
}
