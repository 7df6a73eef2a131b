/*
 * Moves a Cinemachine camera through the points Catmul.GetPathPoints builds from trackPathParent.
 * The aim depends on cameraAim: the player, the path direction, a look target moved along a second
 * path, or another transform. Path points are stored without the world offset, which is added each
 * time they are used. OnWorldOffsetChanged shifts the camera and target already placed by the
 * offset's change. ModuleAwake must run before Initialize, which reads the first path points.
 * After the last track point, the module waits additionalTime and completes, or stops at once in
 * background mode.
 */
using System.Collections.Generic;
using UnityEngine;
using Cinemachine;

public class TrackCinematicModule : Module
{
    public CameraAim cameraAim;
    public Transform trackPathParent;
    public Transform lookPathParent;
    public Transform otherTransform;
    public float additionalTime;
    public float speed;
    public bool playInBackground;
    public bool gizmos;

    CutsceneManager cutsceneManager;
    CutsceneCamera cam;
    Transform cameraTransform;
    List<Vector3> trackPath = new List<Vector3>();
    List<Vector3> lookPath = new List<Vector3>();
    int trackIndex;
    int lookIndex;

    float counter;
    bool shotFinished;

    public TrackCinematicModule()
    {
        moduleName = "Track Cinematic";
        category = "_Cinematic/";
    }

    public override void ModuleAwake()
    {
        base.ModuleAwake();
        trackPath = Catmul.GetPathPoints(trackPathParent, 100, 10);
        lookPath = Catmul.GetPathPoints(lookPathParent, 250, 10);
    }

    public override void Stop()
    {
        base.Stop();
        cutsceneManager.DisableCinemachine();
        // Removes the handler added in Initialize so a stopped module no longer moves the camera.
        GameManager.OnWorldOffsetChanged -= OnWorldOffsetChanged;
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
        cutsceneManager.ResetCameraPriority();
        cutsceneManager.EnableCinemachine();

        // PathDirection uses the free camera; every other aim uses the drone camera.
        if (cameraAim == CameraAim.PathDirection)
        {
            cameraTransform = cutsceneManager.cameraFree.cameraBase.transform;
            cutsceneManager.cameraFree.cameraBase.enabled = true;
            cutsceneManager.cameraFree.cameraBase.m_Priority = 1;
        }
        else
        {
            cameraTransform = cutsceneManager.cameraDrone.cameraBase.transform;
            cutsceneManager.cameraDrone.cameraBase.enabled = true;
            cutsceneManager.cameraDrone.cameraBase.m_Priority = 1;
        }

        trackIndex = 0;
        counter = 0;
        shotFinished = false;

        // Needs at least one track point and one look point; PathDirection also needs a second
        // track point to look at.
        cameraTransform.position = trackPath[0] + GameManager.WorldOffset;
        cutsceneManager.target.position = lookPath[0] + GameManager.WorldOffset;

        if (cameraAim == CameraAim.PathDirection)
        {
            cameraTransform.LookAt(trackPath[1] + GameManager.WorldOffset);
        }

        // Other with no transform set falls back to the aircraft, and that assignment stays for
        // later runs.
        if (cameraAim == CameraAim.Other && otherTransform == null)
        {
            otherTransform = GameManager.AircraftTransform;
        }

        lookIndex = 0;

        // Same background pattern as the orbit cinematic: register with the Mission, then let it
        // advance without stopping this module.
        if (playInBackground)
        {
            Mission.Instance.AddBackgroundCinematic(this);
            Mission.Instance.OnModuleComplete(true);
        }

        GameManager.OnWorldOffsetChanged += OnWorldOffsetChanged;

        TGEffectCloudOnCamera.SetVisibility(false);
    }

    private void OnWorldOffsetChanged(Vector3 offset)
    {
        Vector3 prevOffset = GameManager.PrevWorldOffset;
        // Only the change in offset is applied. An offset going from (1000,0,0) to (0,0,0) moves
        // both objects 1000 units along negative x.
        cameraTransform.position = cameraTransform.position + (offset - prevOffset);
        cutsceneManager.target.position = cutsceneManager.target.position + (offset - prevOffset);
    }

    void Update()
    {
        if (!initialized)
            return;

        if (shotFinished)
        {
            if (playInBackground)
            {
                // A background shot stops as soon as the path ends, without waiting
                // additionalTime.
                Stop();
            }
            else
            {
                counter += Time.deltaTime;
                // The Mission stops this module when it completes it, which clears initialized so
                // completion is reported once.
                if (counter >= additionalTime)
                    Mission.Instance.OnModuleComplete();
            }
        }
        else
        {
            switch (cameraAim)
            {
                case CameraAim.Player:
                    // The aircraft position is already in world space, so no offset is added here.
                    cutsceneManager.target.position = GameManager.instance.aircraft.aircraftTransform.position;
                    break;
                case CameraAim.PathDirection:
                    Quaternion targetRotation = Quaternion.LookRotation(trackPath[trackIndex] + GameManager.WorldOffset - cameraTransform.position);
                    // Each frame turns the camera by a deltaTime/2 fraction of the remaining
                    // angle; at 60 fps that is about 0.83 percent per frame.
                    cameraTransform.rotation = Quaternion.Slerp(cameraTransform.rotation, targetRotation, Time.deltaTime / 2);
                    break;
                case CameraAim.LookPath:
                    cutsceneManager.target.position = Vector3.MoveTowards(
                        cutsceneManager.target.position,
                        lookPath[lookIndex] + GameManager.WorldOffset,
                        speed * Time.deltaTime);

                    // A squared distance under 10 means within about 3.16 units. At the last look
                    // point the target stays put.
                    if ((lookPath[lookIndex] + GameManager.WorldOffset - cutsceneManager.target.position).sqrMagnitude < 10)
                    {
                        if (lookIndex < lookPath.Count - 1)
                            lookIndex++;
                    }
                    break;
                case CameraAim.Other:
                    cutsceneManager.target.position = otherTransform.position;
                    break;
                default:
                    break;
            }

            // The camera moves at the same speed as the look target.
            cameraTransform.position = Vector3.MoveTowards(
                cameraTransform.position, 
                trackPath[trackIndex] + GameManager.WorldOffset, 
                speed * Time.deltaTime);

            if ((trackPath[trackIndex] + GameManager.WorldOffset - cameraTransform.position).sqrMagnitude < 10)
            {
                // Reaching the final track point ends the shot; earlier points advance the index.
                if (trackIndex < trackPath.Count - 1)
                    trackIndex++;
                else
                    shotFinished = true;
            }
        }
    }

    private void OnDrawGizmos()
    {
        // Drawn only in edit mode, and it rebuilds both paths each time, overwriting the lists
        // used at play time.
        if (!gizmos || Application.isPlaying)
            return;
        trackPath = Catmul.GetPathPoints(trackPathParent, 100, 10);

        if (trackPath == null)
            return;

        // Each path is drawn with a black cube at its start, a green sphere at its end and lines
        // between consecutive points: yellow for the track and blue for the look path.
        Gizmos.color = Color.black;
        Gizmos.DrawCube(trackPath[0], Vector3.one * 5);

        Gizmos.color = Color.green;
        Gizmos.DrawSphere(trackPath[trackPath.Count - 1], 5);

        Gizmos.color = Color.yellow;

        for (int i = 0; i < trackPath.Count; i++)
        {
            if (trackPath.Count > 1 && i < trackPath.Count - 1)
            {
                Gizmos.DrawLine(trackPath[i], trackPath[i + 1]);
            }
        }

        lookPath = Catmul.GetPathPoints(lookPathParent, 250, 10);

        if (lookPath == null)
            return;

        Gizmos.color = Color.black;
        Gizmos.DrawCube(lookPath[0], Vector3.one * 5);

        Gizmos.color = Color.green;
        Gizmos.DrawSphere(lookPath[lookPath.Count - 1], 5);

        Gizmos.color = new Color(0, 0.4f, 1);

        for (int i = 0; i < lookPath.Count; i++)
        {
            if (lookPath.Count > 1 && i < lookPath.Count - 1)
            {
                Gizmos.DrawLine(lookPath[i], lookPath[i + 1]);
            }
        }
    }
}
