/*
 * Moves a vehicle along waypoints in FixedUpdate, adding GameManager.WorldOffset to every stored
 * point. It eases speed up from zero, turns smoothly toward each waypoint and decides what happens
 * at the end of the path by vehicle type. Awake may spawn a model prefab as a child. SetPath and
 * then Initialize must be called before any movement. A child of another FSWayPointFollow skips
 * path handling and movement, so it moves with its parent. Hits counted through DestroyThis end in
 * a physics-driven explosion and an ally or enemy event.
 */
using UnityEngine;
using UnityEngine.Events;

using System.Collections;
using System.Collections.Generic;

public class FSWayPointFollow : MonoBehaviour
{
    /// <summary>
    /// Default slows to a stop at the last waypoint. PingPong and Bus restart from waypoint 0, and
    /// Bus also arms the FSVehicleLanding child on Initialize.
    /// </summary>
    public enum vehicleType
    {
        Default,
        PingPong,
        Bus,
    }

    public vehicleType type;

    /// <summary>
    /// This is the cruise speed until Initialize copies it into SavedSpeed. After that it is the
    /// current speed, which ramps toward SavedSpeed.
    /// </summary>
    public float Speed = 10f;
    public float RotationDamping = 2f;
    [HideInInspector]
    public Transform MyTransform;

    [Range(0f, 1f)]
    public float startPosition;
    public bool relativePath;
    [HideInInspector]
    public List<Vector3> pathPoints = new List<Vector3>();

    /// <summary>
    /// Rotation smoothing runs only while this is set. It is cleared once the vehicle faces the
    /// current waypoint and set again on each advance.
    /// </summary>
    private bool NeedRotation = true;

    int CurrentWaypoint = 0;
    [HideInInspector]
    public bool Stop;

    Rigidbody myRigidbody;
    
    // ########### AVIÃO VERSÃO ############
    [Tooltip("Só é necessario se for um TGAircraft")]
    public string PrefabName;
    
    /// <summary>
    /// Offset that moves a relative path so its first point sits on the vehicle's position.
    /// </summary>
    Vector3 difVector;

    TGAircraft tgAircraft;
    
    /// <summary>
    /// FixedUpdate does nothing until Initialize sets this.
    /// </summary>
    bool initialized;
    // ####################################

    // ########### MISSÃO EM GRUPO VERSÃO ############
    bool partOfGroup;
    // ####################################
    // ########### AVIÃO VERSÃO ############
    public bool SetGearDown;
    /// <summary>
    /// Compared with CurrentWaypoint right after it advances, so the gear drops on arrival at the
    /// waypoint before this index.
    /// </summary>
    public int WaypointToSetGear;
    // ####################################

    public bool ally;
    public bool startWithMaxSpeed;
    /// <summary>
    /// Target cruise speed for the ramp. At the end of a Default path it is set to zero, so the
    /// ramp stops adding speed.
    /// </summary>
    float SavedSpeed;
    public event System.Action onEnemyKilled;
    public event System.Action onAllyKilled;
    public event System.Action onPathEnded;

    public GameObject Explosion;
    /// <summary>
    /// DestroyThis destroys the vehicle on the life-th hit, which is the fifth hit by default.
    /// </summary>
    public int life = 5;
    int Hits;
    [HideInInspector]
    public bool IsDestroyed;

    void Awake()
    {
        MyTransform = GetComponent<Transform>();
        myRigidbody = GetComponent<Rigidbody>();

        if(PrefabName != string.Empty)
        {
            GameObject myPrefab = (GameObject)(Resources.Load(PrefabName));
            // The prefab is loaded from Resources by name and placed as a child with zero local
            // position and rotation.
            Transform child = Instantiate(myPrefab, MyTransform).transform;
            child.localEulerAngles = Vector3.zero;
            child.localPosition = Vector3.zero;
        }
    }

    private void Start()
    {
        tgAircraft = GetComponentInChildren<TGAircraft>();

        if(tgAircraft)
        {
            tgAircraft.aircraftConfig.LoadTexture(0, false, false, false);
            tgAircraft.StartCustom(false);
            GameManager.instance.allAircraftsOnScene.Add(tgAircraft);
            tgAircraft.SetVolumes(GameManager.MaxAircraftVolume, GameManager.MaxAircraftVolume);
        }

        // Group members never get a path in SetPath and return early in FixedUpdate.
        partOfGroup = MyTransform.parent.GetComponent<FSWayPointFollow>() != null;
    }

    public void SetPath(List<Vector3> listPoints)
    {
        pathPoints.Clear();

        if (partOfGroup) return;

        if (relativePath)
        {
            // Example: with the vehicle at (100,0,0), a first point of (0,0,0) and a world offset
            // of (10,0,0), difVector is (90,0,0). FixedUpdate adds the offset again, so the first
            // target is (100,0,0), where the vehicle already is.
            difVector = MyTransform.position - (listPoints[0] + GameManager.WorldOffset);

            for (int i = 0; i < listPoints.Count; i++)
            {
                pathPoints.Add(listPoints[i] + difVector);
            }
        }
        else
        {
            // The caller's list object is used directly, and the vehicle jumps to the first point.
            pathPoints = listPoints;
            MyTransform.position = listPoints[0] + GameManager.WorldOffset;
        }
    }

    public void Initialize(float time = 0f)
    {
        SavedSpeed = Speed;

        // Unless startWithMaxSpeed is set, the vehicle starts at rest and FixedUpdate ramps it up
        // to SavedSpeed.
        Speed = startWithMaxSpeed ? SavedSpeed : 0f;

        initialized = true;

        if (type == vehicleType.Bus)
        {
            GetComponentInChildren<FSVehicleLanding>().Initialize(time);
        }
    }

    void FixedUpdate()
    {
        if (!initialized) return;
        if (partOfGroup) return;

        if (pathPoints.Count == 0) return;

        if (Speed < SavedSpeed)
        {
            // The speed ramps up by 5 units per second each second, so cruising at 10 takes two
            // seconds from rest. The ramp runs even while the vehicle is stopped.
            Speed += Time.deltaTime * 5f;
        }

        if(Stop)
        {
            return;
        }

        if (tgAircraft)
        {
            tgAircraft.UpdateCustom(Time.deltaTime, GameManager.WorldOffset);
        }

        Vector3 offset = GameManager.WorldOffset;
        // FixedUpdate's deltaTime is the fixed step, so each step moves at most Speed times that
        // step toward the current waypoint.
        MyTransform.position = Vector3.MoveTowards(MyTransform.position, pathPoints[CurrentWaypoint] + offset, Time.deltaTime * Speed);

        if (NeedRotation)
        {
            // This check skips LookRotation when the direction to the waypoint is zero.
            if (pathPoints[CurrentWaypoint] + offset != MyTransform.position)
            {
                Quaternion newRot = Quaternion.LookRotation(pathPoints[CurrentWaypoint] + offset - MyTransform.position);
                // The slerp fraction is the step time times RotationDamping, so the turn slows as
                // it nears the goal. The vehicle snaps the last degree with LookAt and then stops
                // turning until the next waypoint.
                MyTransform.rotation = Quaternion.Slerp(MyTransform.rotation, newRot, Time.deltaTime * RotationDamping); // Rotação Suave

                if (Quaternion.Angle(MyTransform.rotation, newRot) < 1f)
                {
                    MyTransform.LookAt(pathPoints[CurrentWaypoint] + offset);
                    NeedRotation = false;
                }
            }
        }

        // Any point within 10 units counts as reached, so a speed that overshoots in one step
        // still advances.
        if (Vector3.Distance(MyTransform.position, pathPoints[CurrentWaypoint] + offset) < 10f)
        {
            CurrentWaypoint++;
            // Past the last waypoint, onPathEnded fires. PingPong and Bus then loop back to 0,
            // while Default stays on the last point with a cruise target of zero, so it slows to a
            // stop.
            if (CurrentWaypoint > pathPoints.Count - 1)
            {
                if(onPathEnded != null) 
                {
                    onPathEnded();
                }

                if (type == vehicleType.PingPong || type == vehicleType.Bus)
                {
                    CurrentWaypoint = 0;
                }
                else
                {
                    CurrentWaypoint = pathPoints.Count - 1;
                    SavedSpeed = 0f;
                }
            }

            if (type == vehicleType.Default)
            {
                // This check sits inside the 10-unit test, so speed only drops on steps spent near
                // the final waypoint. It drops by 3 per second there, so a speed of 10 reaches
                // zero after about 3.3 seconds, and then Stop is set.
                if (CurrentWaypoint > pathPoints.Count - 2)
                {
                    Speed -= Time.deltaTime * 3f;

                    if (Speed <= 0f)
                    {
                        Stop = true;
                        Speed = 0f;
                    }
                }
            }

            // This fires once, on the first advance that lands on WaypointToSetGear, and it
            // requires a TGAircraft child.
            if (SetGearDown)
            {
                if (WaypointToSetGear == CurrentWaypoint)
                {
                    tgAircraft.instrumentsManager.SetGearState(true);
                    SetGearDown = false;
                }
            }

            // This makes the vehicle turn toward the newly selected waypoint.
            NeedRotation = true;
        }
    }

    public void DestroyThis()
    {
        // Every call counts a hit, including calls that come after the vehicle is already
        // destroyed.
        Hits++;

        if (Hits < life) return;

        if (IsDestroyed)
        {
            return;
        }

        // Turning kinematic off and gravity on hands the body over to physics, so the explosion
        // forces below can throw it.
        myRigidbody.isKinematic = false;
        myRigidbody.useGravity = true;

        StartCoroutine(ExplosionEnum());

        IsDestroyed = true;
        // Setting Stop halts path movement, but FixedUpdate still runs its earlier checks.
        Stop = true;

        if (ally)
        {
            if (onAllyKilled != null)
            {
                onAllyKilled();
            }
        }
        else
        {
            if (onEnemyKilled != null)
            {
                onEnemyKilled();
            }
        }
    }

    /// <summary>
    /// Applies one random explosion force and one random torque, then spawns 25 copies of Explosion
    /// around the current position at 0.1 second intervals, about 2.5 seconds in all. Each copy is
    /// parented to the terrain and its particle start size is widened to between 35 and 60.
    /// </summary>
    IEnumerator ExplosionEnum()
    {
        myRigidbody.AddExplosionForce(Random.Range(500, 1500), MyTransform.position + (new Vector3(Random.Range(-5, 5), -2.5f, Random.Range(-5, 5))), Random.Range(100, 500));
        myRigidbody.AddTorque(Random.Range(500, 1500), Random.Range(500, 1500), Random.Range(500, 1500), ForceMode.VelocityChange);

        for(int i = 0; i < 25; i++)
        {
            Vector3 myRandomPos = transform.position;
            myRandomPos += new Vector3(Random.Range(-10f, 10f), Random.Range(-5f, 5f), Random.Range(-10f, 10f));
            GameObject newExpl = Instantiate(Explosion, myRandomPos, Quaternion.identity);
            newExpl.transform.SetParent(GameManager.TerrainTransform);

            ParticleSystem[] particles = newExpl.GetComponentsInChildren<ParticleSystem>();

            foreach(ParticleSystem particula in particles)
            {
                var particlesMain = particula.main;
                particlesMain.startSize = new ParticleSystem.MinMaxCurve(35, 60);
            }

            yield return new WaitForSeconds(0.1f);
        }
    }
}
