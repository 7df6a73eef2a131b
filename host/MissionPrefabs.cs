using System;
using System.Collections.Generic;
using Cinemachine;
using UnityEngine;

/// <summary>
/// Registers the mission prefabs GameManager loads in GAME_MODE "MISSION" ("Missions/" + MISSION_SELECTED_PREFAB,
/// named "&lt;category&gt; &lt;number&gt; - &lt;title&gt;" as MenuMissionButton writes it) and the "Cutscene Manager" rig
/// the cinematics load. A mission is a Mission root whose direct children each carry one module, in mission order.
/// Positions are world positions in the "lasvegas" city (flat ground at its elevation), laid out from KLAS's runway:
/// P(x, y, z) is x metres to the right of the runway's centre line, y above the ground and z along it from the threshold.
/// </summary>
public static class MissionPrefabs
{
    public const string City = "lasvegas";
    public static readonly string[] Names =
    {
        "Private 1 - First Flight", "Private 2 - Flight School", "Exhibition 1 - Bus Landing",
        "Exhibition 2 - Air Show", "War 1 - Air Patrol", "War 2 - Escort",
    };

    /// <summary> KLAS runway 01R (CityPrefabs): threshold at the city's origin, at the city's elevation, heading 000. </summary>
    static readonly Vector3 Runway = new Vector3(0, CityPrefabs.LasVegasElevation, 0);
    const float RunwayHeading = 0f;

    public static void Register()
    {
        Action<GameObject>[] builders = { FirstFlight, FlightSchool, BusLanding, AirShow, AirPatrol, Escort };
        for (int i = 0; i < Names.Length; i++)
        {
            string name = Names[i];
            Action<GameObject> build = builders[i];
            EngineLoop.RegisterPrefab("Missions/" + name, () =>
            {
                var root = new GameObject(name);
                var mission = root.AddComponent<Mission>();
                mission.city = City;
                mission.modules = new List<Module>();
                build(root);
                return root;
            });
        }
        EngineLoop.RegisterPrefab("Cutscene Manager", CutsceneRig);
    }

    // ---- the missions ----

    /// <summary> A flying start on the approach under scattered clouds, two waypoints down to the runway and the landing. </summary>
    static void FirstFlight(GameObject m)
    {
        m.AddComponent<WeatherScene>().desiredWeather = TOD_WeatherManager.WeatherPreset.Scattered;
        Start(m, P(0, 250, -4200), 0, true, 56);
        var w1 = Step<WaypointModule>(m, "Waypoint 1", P(0, 250, -3600));
        w1.radius = 200;
        w1.message = "Fly through the waypoint ahead.";
        var w2 = Step<WaypointModule>(m, "Waypoint 2", P(0, 150, -2000));
        w2.radius = 200;
        w2.hideSquare = true;
        w2.message = "Descend to 500 ft and line up with the runway.";
        Landing(m, P(0, 0, 400), "Land on the runway and stop the airplane.");
    }

    /// <summary> The step modules: reach the training area east of the airport, hold it, keep the altitude band, let the
    /// autopilot fly to the approach fix and land. </summary>
    static void FlightSchool(GameObject m)
    {
        Vector3 area = P(2500, 300, -4000);
        Start(m, P(2500, 300, -5300), 0, true, 56);
        var distance = Step<CheckDistanceFromWaypoint>(m, "Distance From Area", area);
        distance.DistanceToCheck = 600;
        distance.FailTime = 15;
        distance.AdditionalMessage = "training area";
        var hold = Step<CheckArea>(m, "Check Area", area);
        hold.radius = 800;
        hold.successTime = 4;
        hold.failTime = 5;
        hold.progressText = "Stay inside the training area.";
        var over = Step<FlyOverModule>(m, "Fly Over", area);
        over.minAltitude = 600;
        over.missionTime = 4;
        over.maxTimeWrongPosition = 3;
        var under = Step<FlyUnderModule>(m, "Fly Under", area);
        under.maxAltitude = 1500;
        under.missionTime = 4;
        under.maxTimeWrongPosition = 3;
        var autopilot = Step<AutopilotStartModule>(m, "Autopilot Start", area);
        autopilot.behavior = AutopilotStartModule.AutopilotBehavior.Custom;
        autopilot.heading = (RunwayHeading + 270) % 360;
        autopilot.altitude = Runway.y + 300;
        autopilot.speed = 200;
        autopilot.LockRigidbody = RigidbodyConstraints.None;
        var fix = Step<WaypointModule>(m, "Approach Fix", P(0, 300, -2650));
        fix.radius = 400;
        fix.message = "The autopilot flies you to the approach fix.";
        Step<AutopilotStopModule>(m, "Autopilot Stop", P(0, 300, -2650));
        Landing(m, P(0, 0, 400), "Autopilot off. Land on the runway.");
    }

    /// <summary>
    /// The bus drives a loop of roads west of the airport, its first legs straight north; the aircraft starts just
    /// behind and above it, a little faster.
    /// </summary>
    static void BusLanding(GameObject m)
    {
        Vector3 busStart = P(-2000, 0, -6000);
        Start(m, busStart + Dir(0, BusDeck + 25, -100), 0, true, 38);
        var landing = Step<LandingOnVehicleModule>(m, "Landing On Vehicle", busStart);
        landing.landingTime = 3;
        landing.message = "Land on the roof of the bus and stay there for 3 seconds.";
        landing.pathParent = Path(landing.gameObject, "Path", busStart, P(-2000, 0, -4500), P(-2000, 0, -3000), P(-2000, 0, -1500),
            P(-2300, 0, -1000), P(-2700, 0, -1000), P(-3000, 0, -1500), P(-3000, 0, -6500), P(-2700, 0, -7000), P(-2300, 0, -7000),
            P(-2000, 0, -6500)).transform;
        landing.vehicleTransform = Bus(landing.gameObject, busStart, 35).transform;
    }

    /// <summary> A flying start, a waypoint over the crowd, the two cinematics and the finish. </summary>
    static void AirShow(GameObject m)
    {
        Start(m, P(1500, 200, -6000), 0, true, 56);
        var crowd = Step<WaypointModule>(m, "Waypoint Crowd", P(1500, 200, -5600));
        crowd.radius = 150;
        crowd.message = "Fly over the crowd.";
        var orbit = Step<AirplaneCinematicModule>(m, "Airplane Cinematic", P(1500, 200, -5500));
        orbit.shotStyle = AirplaneCinematicModule.AirplaneShots.Custom;
        orbit.initialHeading = 90;
        orbit.arc = 120;
        orbit.tilt = 10;
        orbit.speed = 40;
        orbit.distance = 25;
        orbit.height = 4;
        orbit.shots = 1;
        orbit.time = 3;
        var track = Step<TrackCinematicModule>(m, "Track Cinematic", P(1500, 200, -5200));
        track.cameraAim = CameraAim.Player;
        track.speed = 100;
        track.additionalTime = 1;
        track.trackPathParent = Path(track.gameObject, "Track", P(1420, 190, -5300), P(1450, 200, -5000), P(1480, 215, -4700)).transform;
        track.lookPathParent = Path(track.gameObject, "Look", P(1500, 200, -4600)).transform;
        var finish = Step<WaypointModule>(m, "Waypoint Finish", P(1500, 200, -3500));
        finish.radius = 300;
        finish.message = "Finish the show over the airport.";
    }

    /// <summary> Two enemy planes fly their paths ahead of the player; the missile button shoots them down. </summary>
    static void AirPatrol(GameObject m)
    {
        Start(m, P(-6000, 800, 0), 0, true, 56);
        var group = Step<EnemyGroupModule>(m, "Enemy Group", P(-6000, 800, 2500));
        group.pathResolution = 1;
        group.maxDistanceFromEnemies = 5000;
        group.failTime = 15;
        group.gameObject.AddComponent<EquipMissilesModuleExtension>().missilePrefeb = Missile();
        Path(group.gameObject, "Path 1", P(-6040, 800, 1500), P(-6040, 800, 3500), P(-5200, 850, 4800), P(-6000, 800, 6000));
        Path(group.gameObject, "Path 2", P(-5930, 830, 1800), P(-5930, 830, 3700), P(-6800, 780, 5000), P(-6000, 800, 6200));
        GameObject explosion = Explosion("Enemy Explosion");
        for (int i = 1; i <= 2; i++)
        {
            var enemy = Craft(group.gameObject, "Enemy " + i, P(-6000, 800, 1500), FSWayPointFollow.vehicleType.PingPong, 45);
            enemy.ally = false;
            enemy.life = 1;
            enemy.Explosion = explosion;
        }
    }

    /// <summary> A cargo plane flies its path east of the airport; the player stays with it to the end. </summary>
    static void Escort(GameObject m)
    {
        Start(m, P(6000, 600, -2750), 0, true, 60);
        var escort = Step<EscortingModule>(m, "Escorting", P(6000, 600, -2000));
        escort.pathResolution = 1;
        escort.maxDistanceFromTarget = 1500;
        escort.maxTime = 10;
        escort.escorting = true;
        escort.pathParent = Path(escort.gameObject, "Path", P(6000, 600, -2600), P(6060, 600, -2000), P(6000, 600, -1400)).transform;
        escort.target = Craft(escort.gameObject, "Cargo Plane", P(6000, 600, -2600), FSWayPointFollow.vehicleType.Default, 60);
    }

    // ---- pieces ----

    /// <summary> A runway-frame point: x to the right of the runway, y up, z along it from the threshold. </summary>
    static Vector3 P(float x, float y, float z) { return Runway + Dir(x, y, z); }

    static Vector3 Dir(float x, float y, float z) { return Quaternion.Euler(0, RunwayHeading, 0) * new Vector3(x, y, z); }

    /// <summary> An object under parent at position, facing the runway's heading turned by heading. </summary>
    static GameObject Place(GameObject parent, string name, Vector3 position, float heading = 0)
    {
        var go = new GameObject(name);
        go.transform.SetParent(parent.transform, false);
        go.transform.position = position;
        go.transform.rotation = Quaternion.Euler(0, RunwayHeading + heading, 0);
        return go;
    }

    static T Step<T>(GameObject mission, string name, Vector3 position, float heading = 0) where T : Module
    {
        return Place(mission, name, position, heading).AddComponent<T>();
    }

    static void Start(GameObject m, Vector3 position, float heading, bool flying, float speed)
    {
        var start = Step<StartModule>(m, "Start", position, heading);
        start.flying = flying;
        start.initialSpeed = speed;
    }

    static void Landing(GameObject m, Vector3 position, string message)
    {
        var landing = Step<LandingModule>(m, "Landing", position);
        landing.radius = 300;
        landing.maxSpeedKnots = 5;
        landing.message = message;
    }

    /// <summary> A path parent with one child per point, in order. </summary>
    static GameObject Path(GameObject parent, string name, params Vector3[] points)
    {
        var path = new GameObject(name);
        path.transform.SetParent(parent.transform, false);
        path.transform.position = points[0];
        for (int i = 0; i < points.Length; i++)
        {
            var point = new GameObject("Point " + i);
            point.transform.SetParent(path.transform, false);
            point.transform.position = points[i];
        }
        return path;
    }

    /// <summary> A vehicle that follows a path: a kinematic body that FSWayPointFollow moves, no aircraft prefab inside. </summary>
    static FSWayPointFollow Follower(GameObject parent, string name, Vector3 position, FSWayPointFollow.vehicleType type, float speed, float mass)
    {
        var go = Place(parent, name, position);
        var body = go.AddComponent<Rigidbody>();
        body.isKinematic = true;
        body.useGravity = false;
        body.mass = mass;
        var follow = go.AddComponent<FSWayPointFollow>();
        follow.type = type;
        follow.Speed = speed;
        follow.startWithMaxSpeed = true;
        follow.PrefabName = string.Empty;
        return follow;
    }

    /// <summary> A plane that follows a path: a follower with a solid box. </summary>
    static FSWayPointFollow Craft(GameObject parent, string name, Vector3 position, FSWayPointFollow.vehicleType type, float speed)
    {
        var follow = Follower(parent, name, position, type, speed, 3000);
        follow.gameObject.AddComponent<BoxCollider>().size = new Vector3(12, 3, 10);
        return follow;
    }

    public const float BusDeck = 3.5f;

    /// <summary>
    /// The bus: a kinematic body moved by FSWayPointFollow; child 0 is its body (solid box whose top is the roof the
    /// aircraft lands on, FSBusWheels turning the four wheels after the cabin), and a trigger above the roof with
    /// FSVehicleLanding counts the time on it.
    /// </summary>
    static GameObject Bus(GameObject parent, Vector3 position, float speed)
    {
        var bus = Follower(parent, "Bus", position, FSWayPointFollow.vehicleType.Bus, speed, 12000).gameObject;

        var hull = new GameObject("Body");
        hull.transform.SetParent(bus.transform, false);
        var box = hull.AddComponent<BoxCollider>();
        box.size = new Vector3(5, BusDeck - 0.5f, 18);
        box.center = new Vector3(0, 0.5f + (BusDeck - 0.5f) / 2, 0);
        hull.AddComponent<FSBusWheels>();
        var cabin = new GameObject("Cabin");
        cabin.transform.SetParent(hull.transform, false);
        string[] wheels = { "Wheel FL", "Wheel FR", "Wheel RL", "Wheel RR" };
        for (int i = 0; i < wheels.Length; i++)
        {
            var wheel = new GameObject(wheels[i]);
            wheel.transform.SetParent(hull.transform, false);
            wheel.transform.localPosition = new Vector3(i % 2 == 0 ? -2.2f : 2.2f, 0.5f, i < 2 ? 6.5f : -6.5f);
        }

        var zone = new GameObject("Landing Zone");
        zone.transform.SetParent(bus.transform, false);
        var trigger = zone.AddComponent<BoxCollider>();
        trigger.isTrigger = true;
        trigger.size = new Vector3(6, 4, 18);
        trigger.center = new Vector3(0, BusDeck + 2, 0);
        zone.AddComponent<FSVehicleLanding>();
        return bus;
    }

    /// <summary> A burst of fire that goes away by itself (its own asset, instantiated where something blows up). </summary>
    static GameObject Explosion(string name, Transform parent = null)
    {
        var go = new GameObject(name);
        if (parent != null)
            go.transform.SetParent(parent, false);
        go.AddComponent<ParticleSystem>();
        go.AddComponent<FSDestroyAfterTime>();
        return go;
    }

    /// <summary> The homing missile the fire button spawns: a trigger on a kinematic body, its explosion inside. </summary>
    static GameObject Missile()
    {
        var go = new GameObject("Missile");
        var body = go.AddComponent<Rigidbody>();
        body.isKinematic = true;
        body.useGravity = false;
        var collider = go.AddComponent<SphereCollider>();
        collider.isTrigger = true;
        collider.radius = 3;
        var missile = go.AddComponent<FSInteligentMissiles>();
        missile.Explosion = Explosion("Explosion", go.transform);
        missile.Explosion.SetActive(false);
        return go;
    }

    /// <summary>
    /// The "Cutscene Manager" rig: the target, an orbit camera circling it, a free camera the track cinematic moves,
    /// and a drone camera that looks at the target.
    /// </summary>
    static GameObject CutsceneRig()
    {
        var root = new GameObject("Cutscene Manager");
        var manager = root.AddComponent<CutsceneManager>();
        var target = new GameObject("Target");
        target.transform.SetParent(root.transform, false);
        manager.target = target.transform;

        var orbit = VirtualCamera(root, "Orbit", target.transform, target.transform);
        var transposer = orbit.gameObject.AddComponent<CinemachineOrbitalTransposer>();
        manager.cameraOrbit = new CutsceneCamera { cameraBase = orbit, orbitalTransposer = transposer };
        manager.cameraFree = new CutsceneCamera { cameraBase = VirtualCamera(root, "Free", null, null) };
        manager.cameraDrone = new CutsceneCamera { cameraBase = VirtualCamera(root, "Drone", null, target.transform) };
        return root;
    }

    static CinemachineVirtualCamera VirtualCamera(GameObject parent, string name, Transform follow, Transform lookAt)
    {
        var go = new GameObject(name);
        go.transform.SetParent(parent.transform, false);
        var vcam = go.AddComponent<CinemachineVirtualCamera>();
        vcam.m_Follow = follow;
        vcam.m_LookAt = lookAt;
        vcam.m_Priority = 0;
        vcam.enabled = false;
        return vcam;
    }
}
