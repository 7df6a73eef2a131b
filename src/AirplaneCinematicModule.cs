/*
 * Runs an orbiting camera shot around the player's aircraft as a mission module, through a
 * CutsceneManager. Initialize finds the manager or spawns it, switches Cinemachine to the
 * manager's orbit camera, and picks a shot count and speed. Update sets up a new shot each time
 * the remaining arc runs out. Each frame it turns the orbital transposer's heading bias and takes
 * the same amount off the arc. A Static shot ends after a fixed time instead. When finished, a
 * background cinematic stops itself and a foreground one tells the Mission to advance.
 */
using Cinemachine;
using UnityEngine;

public class AirplaneCinematicModule : Module
{
    public enum AirplaneShots { Custom, RandomShots, Static }
    public enum Direction { Clockwise, Counterclockwise }

    public AirplaneShots shotStyle;
    public float initialHeading; //Pegar abrindo pela Inspector e pegar o valor do Heading Bias
    public float arc;
    public Direction direction;
    public float tilt; //Usar InspectorOrbitalTransposer - Top Rig Range. Valor que indica se ta mirado por cima ou por baixo
    public float speed;
    public float distance;
    public float height;
    public int shots;
    public float time;
    public bool playInBackground;

    /// <summary>
    /// Only Static shots use this timer. It counts seconds since the shot was set up.
    /// </summary>
    float counter;
    int numShots;
    int shotCounter;
    bool isFinished;
    CutsceneManager cutsceneManager;

    float orbitInitialHeading;
    float orbitTilt;
    float orbitArc;
    /// <summary>
    /// Holds +1 or -1 and sets the sign of each frame's heading-bias change.
    /// </summary>
    float orbitDirection;
    float orbitSpeed;

    public AirplaneCinematicModule()
    {
        moduleName = "Airplane Cinematic";
        category = "_Cinematic/";
    }

    public override void Stop()
    {
        base.Stop();
        cutsceneManager.DisableCinemachine();
        cutsceneManager.FollowPlayer(false);
        TGEffectCloudOnCamera.SetVisibility(true);
    }

    public override void Initialize()
    {
        base.Initialize();

        Mission.Instance.StopBackgroundCinematic();

        cutsceneManager = FindObjectOfType<CutsceneManager>();

        if (!cutsceneManager)
        {
            GameObject go = (GameObject)Instantiate(Resources.Load("Cutscene Manager"));
            go.name = "Cutscene Manager";
            cutsceneManager = go.GetComponent<CutsceneManager>();
        }

        cutsceneManager.FollowPlayer(true);

        cutsceneManager.EnableCinemachine();

        cutsceneManager.ResetCameraPriority();
        cutsceneManager.cameraOrbit.cameraBase.enabled = true;
        cutsceneManager.cameraOrbit.cameraBase.m_Priority = 1;

        // Custom runs one shot at the inspector speed. Every other style takes its count from
        // shots and uses 14 heading degrees per second, but Static never reads either value.
        if (shotStyle == AirplaneShots.Custom)
        {
            numShots = 1;
            orbitSpeed = speed;
        }
        else
        {
            numShots = shots;
            orbitSpeed = 14;
        }

        // Starts at -1 so the first shot set up in Update is numbered 0.
        shotCounter = -1;

        // Set to +1 so RandomShots, which flips the sign before each shot, starts its first orbit
        // at -1.
        orbitDirection = 1;

        // In background mode the module registers itself so the next cinematic's Initialize can
        // stop it. It then passes preventStop, so the Mission moves on while this Update keeps
        // running.
        if (playInBackground)
        {
            Mission.Instance.AddBackgroundCinematic(this);
            Mission.Instance.OnModuleComplete(true);
        }

        TGEffectCloudOnCamera.SetVisibility(false);
    }

    private void Update()
    {
        if (!initialized)
            return;

        // A new shot starts whenever the remaining arc runs out; orbitArc is zero on first use, so
        // the first frame sets up shot 0. A static shot drains no arc and is set up once.
        if(orbitArc <= 0 && (shotStyle != AirplaneShots.Static || shotCounter < 0))
        {
            shotCounter++;
            counter = 0;

            if (shotStyle == AirplaneShots.Custom || shotStyle == AirplaneShots.Static)
            {
                orbitDirection = direction == Direction.Clockwise ? 1 : -1;
                orbitInitialHeading = initialHeading;
                orbitTilt = tilt;
                orbitArc = arc;

                cutsceneManager.cameraOrbit.orbitalTransposer.m_FollowOffset = new Vector3(0, height, -distance);
            }
            else
            {
                // Random shots alternate their orbit direction from one shot to the next.
                orbitDirection = -orbitDirection;
                orbitInitialHeading = UnityEngine.Random.Range(0f, 360f);
                orbitTilt = UnityEngine.Random.Range(-30f, 30f);
                // At the fixed speed of 14, an arc of 105 degrees lasts 7.5 seconds.
                orbitArc = Random.Range(90f, 120f);

                cutsceneManager.cameraOrbit.orbitalTransposer.m_FollowOffset = new Vector3(0, 7, UnityEngine.Random.Range(-30f, -14f));
            }

            // Yaw is measured from the aircraft's yaw at the moment the shot is set up, and tilt
            // is applied as roll of the target.
            cutsceneManager.target.eulerAngles = new Vector3(0, orbitInitialHeading + GameManager.instance.aircraft.aircraftTransform.eulerAngles.y, orbitTilt);
            // The bias starts at -180 when it will increase and at 180 when it will decrease, so
            // it moves toward 0 for any arc up to 180 degrees.
            if (orbitDirection == 1)
            {
                cutsceneManager.cameraOrbit.orbitalTransposer.m_Heading.m_HeadingBias = -180;
            }
            else
            {
                cutsceneManager.cameraOrbit.orbitalTransposer.m_Heading.m_HeadingBias = 180;
            }
        }

        if (shotStyle == AirplaneShots.Static)
        {
            // A background static shot never finishes on its own timer. It runs until another
            // cinematic calls StopBackgroundCinematic.
            if (playInBackground)
                return;

            counter += Time.deltaTime;

            if (counter > time)
            {
                isFinished = true;
            }
        }
        else
        {
            cutsceneManager.cameraOrbit.orbitalTransposer.m_Heading.m_HeadingBias += 
                orbitDirection * Time.deltaTime * orbitSpeed;
            orbitArc -= Time.deltaTime * orbitSpeed;

            // The end is only seen after the setup of one extra shot. With shots = 2, shots 0 and
            // 1 play, and when shot 1's arc runs out shotCounter becomes 2 and the module
            // finishes.
            if (shotCounter >= numShots)
            {
                isFinished = true;
            }
        }

        // isFinished is never cleared. The foreground path relies on the Mission calling Stop,
        // which clears initialized so this branch is not reached again.
        if (isFinished)
        {
            if (playInBackground)
            {
                Stop();
            }
            else
            {
                Mission.Instance.OnModuleComplete();
            }
        }
    }
}
