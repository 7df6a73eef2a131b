/*
 * Records the aircraft's flight into AnimationCurves keyed by flight time, then plays chosen parts
 * of it back as a short edited replay. While flying, each SaveAircraftState call adds one key to
 * every curve at aircraft.flightUpdateTime. PlayReplayTakes builds a list of ReplayMoments from
 * take-off, landing, the midpoint, the first crash, gear and flap events and filler times, then
 * sorts and thins them, gives each a start/end window sized from a 30-second target and starts the
 * first one. UpdateReplayTime runs per frame on aircraft.replayTime: it cuts between moments,
 * fades the info box, drives the aircraft's parts from the curves and calls LeaveReplayMode once
 * replayTime leaves the recorded range. Crash state follows the crashData event list through
 * nextCrashIndex.
 */
using System.Collections.Generic;
using UnityEngine;
using System;
using UnityEngine.UI;

public class TGAircraftReplayManager
{
    /// <summary>
    /// Positions are stored minus the worldOffset passed at recording time; readers add the offset
    /// passed at playback back on.
    /// </summary>
    public AnimationCurve positionX;
    public AnimationCurve positionY;
    public AnimationCurve positionZ;

    /// <summary>
    /// Rotation is kept as four separate quaternion component curves, each interpolated on its own
    /// and reassembled into a Quaternion on evaluation.
    /// </summary>
    public AnimationCurve rotationX;
    public AnimationCurve rotationY;
    public AnimationCurve rotationZ;
    public AnimationCurve rotationW;
    
    public TGAircraft aircraft;

    /// <summary>
    /// Velocity curves are only read when leaving replay, to hand the rigidbody its motion back;
    /// the four input curves are replayed through inputManager.SetInput.
    /// </summary>
    public AnimationCurve velocityX;
    public AnimationCurve velocityY;
    public AnimationCurve velocityZ;
    public AnimationCurve aileronValue;
    public AnimationCurve elevatorValue;
    public AnimationCurve rudderValue;
    public AnimationCurve throttleValue;

    /// <summary>
    /// Timed crash events; eventData[0] == 1 marks the crashed state. The constructor seeds one
    /// entry at time 0 with value 0, so the list is never empty.
    /// </summary>
    public List<TGReplayData> crashData;
    /// <summary>
    /// Index into crashData of the next event to apply during playback, or -1 when none remain.
    /// </summary>
    private int nextCrashIndex = -1;

    /// <summary>
    /// Target total replay length in seconds; it is split among the moments to size their windows,
    /// and FillEmptyMoments spaces filler moments with it.
    /// </summary>
    private const float expectedReplayLength = 30f;

    // gameplay
    public float takeOffMoment = -1f;
    /// <summary>
    /// As with takeOffMoment, -1 means the event did not happen and PlayReplayTakes adds no moment
    /// for it.
    /// </summary>
    public float landMoment = -1f;

    public TGCameraManager cameraManager;
    /// <summary>
    /// One shot of the replay: eventTime is the flight time of the event, startTime and endTime the
    /// playback window in flight time filled in by PlayReplayTakes, and cameraIndex an index into
    /// cameraManager.cameras.
    /// </summary>
    public struct ReplayMoment
    {
        public float eventTime;
        public string mainText;
        public string subText;
        public int cameraIndex;

        public float startTime;
        public float endTime;
    }
    private List<ReplayMoment> moments;
    /// <summary>
    /// Index of the moment now being shown; -1 until PlayReplayTakes starts playback.
    /// </summary>
    private int playingMomentIndex = -1;
    public string playerName;
    public string aircraftName;
    public string liveryName;
    public DateTime flightStartTime;
    public string cityName;
    public InfoBoxBehaviour infoBox;

    private GameObject hud;

    /// <summary>
    /// Camera active before playback, read before the first moment switches cameras and restored by
    /// LeaveReplayMode.
    /// </summary>
    private int cameraBeforeReplay = -1;

    //Sounds
    public event Action OnReplayRecorded;
    /// <summary>
    /// Aircraft and engine volumes saved at replay start, before they are forced to zero, and
    /// restored on leaving.
    /// </summary>
    private float previousVolumeAircraft;
    private float previousVolumeEngine;
    public AudioSource replayMusic;
    /// <summary>
    /// Camera name fragments; GetCameraIndex picks the first camera whose name contains one,
    /// ignoring case.
    /// </summary>
    private string[] takeoffLandingCameras = { "wing" };
    private string[] gearCameras = { "gear" };
    private string[] availableCameraPositions = { "front", "follow", "gear", "wing" };
    private string[] wingCameras = { "wing" };

    public TGAircraftReplayManager(TGAircraft aircraft)
    {
        this.aircraft = aircraft;

        // Seeded with a not-crashed event at time 0 so index 0 always covers the start of the
        // flight.
        crashData = new List<TGReplayData>()
        {
            new TGReplayData()
            {
                time = 0.0f,
                eventData = new int[1] { 0 }
            }
        };

        positionX = new AnimationCurve();
        positionY = new AnimationCurve();
        positionZ = new AnimationCurve();

        // Only the position curves set ClampForever explicitly, so evaluating past the last key
        // keeps the final recorded position.
        positionX.postWrapMode = WrapMode.ClampForever;
        positionY.postWrapMode = WrapMode.ClampForever;
        positionZ.postWrapMode = WrapMode.ClampForever;

        rotationX = new AnimationCurve();
        rotationY = new AnimationCurve();
        rotationZ = new AnimationCurve();
        rotationW = new AnimationCurve();

        velocityX = new AnimationCurve();
        velocityY = new AnimationCurve();
        velocityZ = new AnimationCurve();
        aileronValue = new AnimationCurve();
        elevatorValue = new AnimationCurve();
        rudderValue = new AnimationCurve();
        throttleValue = new AnimationCurve();
    }

    /// <summary>
    /// Adds one key per curve at the current flightUpdateTime. Unity's AddKey adds nothing when a
    /// key already exists at that time, so a second call within the same flight time leaves the
    /// first sample in place.
    /// </summary>
    public void SaveAircraftState(Vector3 worldOffset)
    {
        // Stored relative to worldOffset so the path can be placed back after the world offset has
        // moved.
        Vector3 p = aircraft.aircraftTransform.position - worldOffset;
        positionX.AddKey(aircraft.flightUpdateTime, p.x);
        positionY.AddKey(aircraft.flightUpdateTime, p.y);
        positionZ.AddKey(aircraft.flightUpdateTime, p.z);

        rotationX.AddKey(aircraft.flightUpdateTime, aircraft.aircraftTransform.rotation.x);
        rotationY.AddKey(aircraft.flightUpdateTime, aircraft.aircraftTransform.rotation.y);
        rotationZ.AddKey(aircraft.flightUpdateTime, aircraft.aircraftTransform.rotation.z);
        rotationW.AddKey(aircraft.flightUpdateTime, aircraft.aircraftTransform.rotation.w);

        velocityX.AddKey(aircraft.flightUpdateTime, aircraft.aircraftRigidBody.velocity.x);
        velocityY.AddKey(aircraft.flightUpdateTime, aircraft.aircraftRigidBody.velocity.y);
        velocityZ.AddKey(aircraft.flightUpdateTime, aircraft.aircraftRigidBody.velocity.z);

        // Inputs are read from controllerMap by the integer value of each TGControllerSurface.
        aileronValue.AddKey(aircraft.flightUpdateTime, aircraft.inputManager.controllerMap[(int)TGControllerSurface.AILERON].inputValue);
        elevatorValue.AddKey(aircraft.flightUpdateTime, aircraft.inputManager.controllerMap[(int)TGControllerSurface.ELEVATOR].inputValue);
        rudderValue.AddKey(aircraft.flightUpdateTime, aircraft.inputManager.controllerMap[(int)TGControllerSurface.RUDDER].inputValue);
        throttleValue.AddKey(aircraft.flightUpdateTime, aircraft.inputManager.controllerMap[(int)TGControllerSurface.THROTTLE].inputValue);
    }

    /// <summary>
    /// Inverse of the subtraction in SaveAircraftState: the stored relative position plus the
    /// caller's current offset.
    /// </summary>
    public Vector3 GetPositionAtTime(float time, Vector3 worldOffset)
    {
        return new Vector3(positionX.Evaluate(time), positionY.Evaluate(time), positionZ.Evaluate(time)) + worldOffset;
    }

    public Quaternion GetRotationAtTime(float time)
    {
        return new Quaternion(rotationX.Evaluate(time), rotationY.Evaluate(time), rotationZ.Evaluate(time), rotationW.Evaluate(time));
    }

    /// <summary>
    /// Poses the aircraft at aircraft.replayTime by writing the transform directly and pushing the
    /// recorded inputs back through SetInput; velocity is left to SetAircraftSpeed.
    /// </summary>
    public void SetAircraftToReplayTime(Vector3 worldOffset)
    {
        Vector3 p = new Vector3(positionX.Evaluate(aircraft.replayTime), positionY.Evaluate(aircraft.replayTime), positionZ.Evaluate(aircraft.replayTime));
        p += worldOffset;

        aircraft.aircraftTransform.position = p;

        aircraft.aircraftTransform.rotation = new Quaternion(rotationX.Evaluate(aircraft.replayTime), rotationY.Evaluate(aircraft.replayTime), rotationZ.Evaluate(aircraft.replayTime), rotationW.Evaluate(aircraft.replayTime));

        aircraft.inputManager.SetInput(TGControllerSurface.AILERON, aileronValue.Evaluate(aircraft.replayTime), true);
        aircraft.inputManager.SetInput(TGControllerSurface.ELEVATOR, elevatorValue.Evaluate(aircraft.replayTime), true);
        aircraft.inputManager.SetInput(TGControllerSurface.RUDDER, rudderValue.Evaluate(aircraft.replayTime), true);
        aircraft.inputManager.SetInput(TGControllerSurface.THROTTLE, throttleValue.Evaluate(aircraft.replayTime), true);
    }

    public void SetAircraftSpeed(float time)
    {
        // -1 selects the last recorded key's value instead of evaluating the curve; this needs at
        // least one key, which PlayReplayTakes makes sure of by saving a final state first.
        if (time == -1)
        {
            //To ensure the last velocity
            aircraft.aircraftRigidBody.velocity = new Vector3(velocityX.keys[velocityX.keys.Length - 1].value, velocityY.keys[velocityY.keys.Length - 1].value, velocityZ.keys[velocityZ.keys.Length - 1].value);
        }
        else
        {
            // Other times interpolate the velocity curves, e.g. keys of 10 and 20 m/s at t=1 and
            // t=2 give 15 at t=1.5 under a linear segment.
            aircraft.aircraftRigidBody.velocity = new Vector3(velocityX.Evaluate(time), velocityY.Evaluate(time), velocityZ.Evaluate(time));
        }
    }

    /// <summary>
    /// Jumps the replay to pReplayTime when it lies in [0, flightUpdateTime); anything else,
    /// including the default -1, switches replay off and gives the rigidbody its last recorded
    /// velocity.
    /// </summary>
    public void SetReplayTime(Vector3 worldOffset, float pReplayTime = -1)
    {
        if (pReplayTime >= 0f && pReplayTime < aircraft.flightUpdateTime)
        {
            // replayTime must be set first: SetAircraftToReplayTime and every part's SetReplayTime
            // read it.
            aircraft.replayTime = pReplayTime;
            SetAircraftToReplayTime(worldOffset);
            aircraft.isReplay = true;
            aircraft.doors.SetReplayTime();
            for (int i = 0; i < aircraft.flaps.Length; i++)
            {
                aircraft.flaps[i].SetReplayTime();
            }
            for (int i = 0; i < aircraft.spoilers.Length; i++)
            {
                aircraft.spoilers[i].SetReplayTime();
            }
            for (int i = 0; i < aircraft.landingGears.Length; i++)
            {
                aircraft.landingGears[i].SetReplayTime();
            }
            for (int i = 0; i < aircraft.lights.Length; i++)
            {
                aircraft.lights[i].SetReplayTime();
            }
            aircraft.damageManager.SetReplayTime();
            // Crash state is reset from the event list, since a jump can land before or after any
            // crash.
            SetCrashState();
        }
        else
        {
            aircraft.isReplay = false;
            SetAircraftSpeed(-1f);
        }
    }


    /// <summary>
    /// Ends playback: stops music, restores volumes, camera and HUD, clears the fade and stops
    /// gameplay recording. hud must already have been set by PlayReplayTakes.
    /// </summary>
    void LeaveReplayMode(Vector3 worldOffset)
    {
        if (replayMusic != null)
            replayMusic.Stop();

        aircraft.SetVolumesForced(previousVolumeAircraft, previousVolumeEngine);

        infoBox.gameObject.SetActive(false);
        // At the end replayTime equals flightUpdateTime, so the clamped curves put the aircraft at
        // its final recorded pose before the last velocity lets the flight carry on.
        SetAircraftToReplayTime(worldOffset);
        SetAircraftSpeed(-1f);
        aircraft.isReplay = false;
        cameraManager.SetCameraActive(cameraBeforeReplay);

        var color = infoBox.fadeImage.color;
        color.a = 0;
        infoBox.fadeImage.color = color;

        TGTools.RecordGameplay.StopRecording();

        hud.GetComponent<Canvas>().enabled = true;

        // Raised last, after all state has been restored.
        OnReplayRecorded?.Invoke();
    }

    /// <summary>
    /// Reads aircraft.replayTime but does not advance it, except for the jump to the end below.
    /// Moment switching runs before the pose update so a cut takes effect in the same frame.
    /// </summary>
    public void UpdateReplayTime(float deltaTime, Vector3 worldOffset)
    {
        if (playingMomentIndex != -1)
        {
            if (moments[playingMomentIndex].endTime <= aircraft.replayTime)
            {
                // A finished window moves on to the next moment, whose PlayMoment jumps replayTime
                // to that window's start.
                playingMomentIndex++;
                if (moments.Count > playingMomentIndex)
                {
                    PlayMoment(worldOffset);
                }
                else
                {
                    // After the last moment, replayTime is forced to the end so the range check
                    // below fails and LeaveReplayMode runs in this same call.
                    aircraft.replayTime = aircraft.flightUpdateTime;
                }

            }
            else
            {
                // In a window's last second alpha rises by deltaTime per call, reaching black at
                // the cut (about 50 calls at deltaTime 0.02); otherwise it falls back towards
                // clear.
                if (moments[playingMomentIndex].endTime - 1.0f <= aircraft.replayTime)
                {
                    Color color = infoBox.fadeImage.color;
                    color.a += deltaTime;
                    color.a = Mathf.Clamp01(color.a);
                    infoBox.fadeImage.color = color;
                }
                else
                {
                    Color color = infoBox.fadeImage.color;
                    if (!Mathf.Approximately(color.a, 0f))
                    {
                        color.a -= deltaTime;
                        color.a = Mathf.Clamp01(color.a);
                    }
                    infoBox.fadeImage.color = color;
                }
            }
        }

        // Inside the recorded range every part of the aircraft is driven from its recorded data;
        // outside it the replay ends.
        if (aircraft.replayTime >= 0f && aircraft.replayTime < aircraft.flightUpdateTime)
        {
            SetAircraftToReplayTime(worldOffset);
            aircraft.instrumentsManager.UpdateCustom();
            aircraft.doors.UpdateReplayTime(deltaTime);

            for (int i = 0; i < aircraft.controlSurfaces.Length; i++)
            {
                aircraft.controlSurfaces[i].UpdateCustom();
            }
            for (int i = 0; i < aircraft.flaps.Length; i++)
            {
                aircraft.flaps[i].UpdateReplayTime();
            }
            for (int i = 0; i < aircraft.spoilers.Length; i++)
            {
                aircraft.spoilers[i].UpdateReplayTime();
            }
            for (int i = 0; i < aircraft.landingGears.Length; i++)
            {
                aircraft.landingGears[i].UpdateReplayTime(deltaTime);
            }
            for (int i = 0; i < aircraft.lights.Length; i++)
            {
                aircraft.lights[i].UpdateReplayTime();
            }
            for (int i = 0; i < aircraft.wheels.Length; i++)
            {
                // The wheel is given the distance covered this frame, airspeed in m/s times
                // Time.deltaTime.
                aircraft.wheels[i].UpdateCustom(aircraft.instrumentsManager.GetAirspeedMS()*Time.deltaTime, deltaTime, aircraft.soundsManager.aircraftSoundVolume);
            }

            for (int i = 0; i < aircraft.aircraftEngines.Length; i++)
            {
                aircraft.aircraftEngines[i].UpdateCustom(aircraft.soundsManager.engineSoundVolume);
            }
            aircraft.damageManager.UpdateReplayTime();
            // Runs after the pose update so a crash event passed this frame is applied at the new
            // pose.
            UpdateCrashState();
        }
        else
        {
            LeaveReplayMode(worldOffset);
        }
    }

    public void SetCrashState()
    {
        // Uses the event FindPreviousEvent returns for replayTime, then points nextCrashIndex at
        // the entry after it, or -1 when it is the last, so UpdateCrashState can apply later
        // events in order.
        int crashIndex = TGReplayData.FindPreviousEvent(crashData, aircraft.replayTime);
        if (crashData.Count > crashIndex + 1)
        {
            nextCrashIndex = crashIndex + 1;
        }
        else
        {
            nextCrashIndex = -1;
        }
        aircraft.CrashAirplane(Vector3.zero, crashData[crashIndex].eventData[0] == 1, false);
    }
    
    public void UpdateCrashState()
    {
        // Applies at most one event per call, and only once replayTime is strictly past its time.
        if (nextCrashIndex != -1 && crashData[nextCrashIndex].time < aircraft.replayTime)
        {
            aircraft.CrashAirplane(Vector3.zero, crashData[nextCrashIndex].eventData[0] == 1, false);

            if (crashData.Count > nextCrashIndex+1)
            {
                nextCrashIndex++;
            }
            else
            {
                nextCrashIndex = -1;
            }
        }
    }

    private string GetRandomCam(string[] cameras)
    {
        // Unity's integer Random.Range excludes its upper bound, so any element can be chosen.
        int index = UnityEngine.Random.Range(0, cameras.Length);
        return cameras[index];
    }
    /// <summary>
    /// Builds the moment list and starts playback. Data flows in this order: collect event moments,
    /// sort, fill and thin twice, size windows, drop short windows, then start or fall back.
    /// </summary>
    public void PlayReplayTakes(Vector3 worldOffset, GameObject hud)
    {
        this.hud = hud;
        infoBox.gameObject.SetActive(true);
        // A final key at the current time makes the curves reach flightUpdateTime and gives
        // SetAircraftSpeed(-1) the latest velocity.
        SaveAircraftState(worldOffset);

        moments = new List<ReplayMoment>();

        // take off / landing
        if (!Mathf.Approximately(takeOffMoment, -1f))
        {
            moments.Add(new ReplayMoment()
            {
                eventTime = Mathf.Clamp(takeOffMoment, 0f, aircraft.flightUpdateTime), 
                mainText = "Taking-Off",
                subText = cityName,
                cameraIndex = GetCameraIndex(GetRandomCam(takeoffLandingCameras)),
            });
        }

        if (!Mathf.Approximately(landMoment, -1f))
        {
            moments.Add(new ReplayMoment()
            {
                eventTime = Mathf.Clamp(landMoment, 0f, aircraft.flightUpdateTime), 
                mainText = "Landing",
                subText = playerName,
                cameraIndex = GetCameraIndex(GetRandomCam(takeoffLandingCameras)),
            });
        }

        // center of flight
        moments.Add(new ReplayMoment()
        {
            eventTime = aircraft.flightUpdateTime / 2.0f, 
            mainText = aircraftName + Environment.NewLine + liveryName,
            subText = flightStartTime.AddSeconds(aircraft.flightUpdateTime / 2.0f - 5.0f).ToString("hh:mm"),
            cameraIndex = GetCameraIndex(GetRandomCam(availableCameraPositions))
        });

        // crash
        for (int i = 0; i < crashData.Count; i++)
        {
            // Only the first crashed event becomes a moment.
            if (crashData[i].eventData[0] == 1)
            {
                moments.Add(new ReplayMoment()
                {
                    eventTime = Mathf.Clamp(crashData[i].time, 0f, aircraft.flightUpdateTime),
                    mainText = "Crashed !",
                    subText = playerName,
                    cameraIndex = GetCameraIndex(GetRandomCam(availableCameraPositions))
                });
                break;
            }
        }

        // landing gears up
        for (int i = 1; i < aircraft.landingGears[0].replayData.Count; i++)
        {
            // Scans from index 1, past the seeded first entry, for the first event with value 0 on
            // the first landing gear. Its clock label is flightStartTime plus event time minus 5
            // s, formatted "hh:mm".
            if (aircraft.landingGears[0].replayData[i].eventData[0] == 0)
            {
                // Events within 5 s of either end are skipped; for a 100 s flight only 5 < t < 95
                // qualifies.
                if (aircraft.landingGears[0].replayData[i].time > 5.0f && aircraft.landingGears[0].replayData[i].time < aircraft.flightUpdateTime - 5.0f)
                {
                    moments.Add(new ReplayMoment()
                    {
                        eventTime = Mathf.Clamp(aircraft.landingGears[0].replayData[i].time, 0f, aircraft.flightUpdateTime),
                        mainText = "Retracting Gears",
                        subText = flightStartTime.AddSeconds(aircraft.landingGears[0].replayData[i].time - 5.0f).ToString("hh:mm"),
                        cameraIndex = GetCameraIndex(GetRandomCam(gearCameras))
                    });
                    break;
                }
            }
        }

        // landing gears down
        for (int i = aircraft.landingGears[0].replayData.Count - 1; i > 0; i--)
        {
            // Scanning backwards finds the last event with value 1 rather than the first.
            if (aircraft.landingGears[0].replayData[i].eventData[0] == 1)
            {
                if (aircraft.landingGears[0].replayData[i].time > 5.0f && aircraft.landingGears[0].replayData[i].time < aircraft.flightUpdateTime - 5.0f)
                {
                    moments.Add(new ReplayMoment()
                    {
                        eventTime = Mathf.Clamp(aircraft.landingGears[0].replayData[i].time, 0f, aircraft.flightUpdateTime),
                        mainText = "Lowering Gears",
                        subText = flightStartTime.AddSeconds(aircraft.landingGears[0].replayData[i].time - 5.0f).ToString("hh:mm"),
                        cameraIndex = GetCameraIndex(GetRandomCam(gearCameras))
                    });
                    break;
                }
            }
        }

        bool flapsUpFound = false;
        bool flapsDownFound = false;
        // flaps
        if (aircraft.flaps.Length > 0)
        {
            for (int i = 1; i < aircraft.flaps[0].replayData.Count; i++)
            {
                // The first qualifying value-0 flap event becomes "Closing Flaps"; a value-0 entry
                // then skips the opening check through continue.
                if (!flapsUpFound)
                {
                    if (aircraft.flaps[0].replayData[i].eventData[0] == 0)
                    {
                        if (aircraft.flaps[0].replayData[i].time > 5.0f && aircraft.flaps[0].replayData[i].time < aircraft.flightUpdateTime - 5.0f)
                        {
                            moments.Add(new ReplayMoment()
                            {
                                eventTime = Mathf.Clamp(aircraft.flaps[0].replayData[i].time, 0f, aircraft.flightUpdateTime),
                                mainText = "Closing Flaps", 
                                subText = flightStartTime.AddSeconds(aircraft.flaps[0].replayData[i].time - 5.0f).ToString("hh:mm"),
                                cameraIndex = GetCameraIndex(GetRandomCam(wingCameras))
                            });
                            flapsUpFound = true;
                        }
                        continue;
                    }
                }
                if (!flapsDownFound)
                {
                    // Fully extended flaps are the last position, maxFlapPositions - 1 (a press past
                    // the top records it again and counts too).
                    if (aircraft.flaps[0].replayData[i].eventData[0] >= aircraft.flaps[0].maxFlapPositions - 1)
                    {
                        if (aircraft.flaps[0].replayData[i].time > 5.0f && aircraft.flaps[0].replayData[i].time < aircraft.flightUpdateTime - 5.0f)
                        {
                            moments.Add(new ReplayMoment()
                            {
                                eventTime = Mathf.Clamp(aircraft.flaps[0].replayData[i].time, 0f, aircraft.flightUpdateTime),
                                mainText = "Opening Flaps",
                                subText = flightStartTime.AddSeconds(aircraft.flaps[0].replayData[i].time - 5.0f).ToString("hh:mm"),
                                cameraIndex = GetCameraIndex(GetRandomCam(wingCameras))
                            });
                            flapsDownFound = true;
                        }
                    }
                }
            }
        }
        // Sorting by eventTime is needed because the thinning and window steps compare neighbours.
        moments.Sort((ReplayMoment m1, ReplayMoment m2) => { return m1.eventTime.CompareTo(m2.eventTime); });

        // Each of two passes tops the list up, re-sorts it and removes the earlier of any two
        // moments less than 5 s apart; a removal resets j so the scan restarts from the end.
        // Example: 10, 12, 40 becomes 12, 40.
        int iterationCount = 2;
        for (int i = 0; i < iterationCount; i++)
        {
            FillEmptyMoments();
            moments.Sort((ReplayMoment m1, ReplayMoment m2) => { return m1.eventTime.CompareTo(m2.eventTime); });
            for (int j = moments.Count-1; j > 0; j--)
            {
                if (moments[j].eventTime - moments[j - 1].eventTime < 5.0f)
                {
                    moments.RemoveAt(j - 1);
                    j = moments.Count;
                }
            }
        }


        // Half-window per moment; at least one moment survives thinning, since a removal needs a
        // neighbour. Example: 5 moments give 30 / 5 / 2 = 3 s each side, a 6 s window.
        float playTime = expectedReplayLength / moments.Count / 2.0f;
        for (int i = 0; i < moments.Count; i++)
        {
            float start = Mathf.Clamp(moments[i].eventTime - playTime, 0f, aircraft.flightUpdateTime);
            float end = Mathf.Clamp(moments[i].eventTime + playTime, 0f, aircraft.flightUpdateTime);
            // A start inside the previous window is pushed to 0.1 s after that window's end.
            if (i > 0 && start <= moments[i - 1].endTime)
            {
                start = moments[i - 1].endTime + 0.1f;
            }
            if (i < moments.Count-1)
            {
                // A window reaching the next moment's nominal start ends 0.1 s before the midpoint
                // of the two event times. Example: events 20 and 24 with playTime 3 give end 23 >=
                // 21, so end becomes 21.9.
                float startOfNext = Mathf.Clamp(moments[i + 1].eventTime - playTime, 0f, aircraft.flightUpdateTime);
                if (end >= startOfNext)
                {
                    end = (moments[i].eventTime + moments[i + 1].eventTime) / 2.0f - 0.1f;
                }
            }
            // ReplayMoment is a struct, and the list indexer returns a copy, so the edited copy
            // must be written back.
            var moment = moments[i];
            moment.startTime = start;
            moment.endTime = end;
            moments[i] = moment;
        }

        // Windows shorter than 3 s are dropped; looping backwards keeps RemoveAt from skipping an
        // entry.
        for (int i = moments.Count-1; i > -1; i--)
        {
            if (moments[i].endTime - moments[i].startTime < 3.0f)
            {
                moments.RemoveAt(i);
            }
        }

        if (moments.Count > 0)
        {
            // The current camera is read before PlayMoment switches cameras, and volumes are saved
            // before being forced to zero.
            cameraBeforeReplay = cameraManager.GetCameraActive();
            playingMomentIndex = 0;
            PlayMoment(worldOffset);
            this.hud.GetComponent<Canvas>().enabled = false;
            previousVolumeAircraft = aircraft.soundsManager.aircraftSoundVolume;
            previousVolumeEngine = aircraft.soundsManager.engineSoundVolume;
            aircraft.SetVolumesForced(0f, 0f);
            if (replayMusic != null)
                replayMusic.Play();

            TGTools.RecordGameplay.StartRecording(replayMusic);
        }
        else
        {
            // With no moments left, SetReplayTime's default -1 leaves replay mode directly;
            // LeaveReplayMode is not called, so OnReplayRecorded is not raised.
            infoBox.gameObject.SetActive(false);
            SetReplayTime(worldOffset);
        }
    }

    /// <summary>
    /// Only acts with fewer than 3 moments. For flights longer than 30 s, with g = (T - 30) / 4,
    /// the filler slots are g + 5, 2g + 15 and 3g + 25; T = 110 gives g = 20 and slots 25, 55 and
    /// 85.
    /// </summary>
    private void FillEmptyMoments()
    {
        if (moments.Count < 3)
        {
            if (aircraft.flightUpdateTime > expectedReplayLength)
            {
                float timeBetween = (aircraft.flightUpdateTime - expectedReplayLength) / 4.0f;
                float time1 = timeBetween + 5.0f;
                float time2 = timeBetween * 2.0f + 15.0f;
                float time3 = timeBetween * 3.0f + 25.0f;
                // An empty list gets all three slots.
                if (moments.Count == 0)
                {
                    moments.Add(new ReplayMoment()
                    {
                        eventTime = time1,
                        mainText = aircraftName + Environment.NewLine + liveryName,
                        subText = flightStartTime.AddSeconds(time1 - 5.0f).ToString("hh:mm"),
                        cameraIndex = GetCameraIndex(GetRandomCam(availableCameraPositions))
                    });

                    moments.Add(new ReplayMoment()
                    {
                        eventTime = time2,
                        mainText = aircraftName + Environment.NewLine + liveryName,
                        subText = flightStartTime.AddSeconds(time2 - 5.0f).ToString("hh:mm"),
                        cameraIndex = GetCameraIndex(GetRandomCam(availableCameraPositions))
                    });

                    moments.Add(new ReplayMoment()
                    {
                        eventTime = time3,
                        mainText = aircraftName + Environment.NewLine + liveryName,
                        subText = flightStartTime.AddSeconds(time3 - 5.0f).ToString("hh:mm"),
                        cameraIndex = GetCameraIndex(GetRandomCam(availableCameraPositions))
                    });

                    return;
                }
                // One moment: the slot strictly closest to it is treated as covered and the other
                // two are added; a tie in distances adds nothing.
                if (moments.Count == 1)
                {
                    float dist1 = Mathf.Abs(moments[0].eventTime - time1);
                    float dist2 = Mathf.Abs(moments[0].eventTime - time2);
                    float dist3 = Mathf.Abs(moments[0].eventTime - time3);
                    float timeToAdd1 = -1.0f;
                    float timeToAdd2 = -1.0f;

                    if (dist1 < dist2 && dist1 < dist3)
                    {
                        timeToAdd1 = time2;
                        timeToAdd2 = time3;
                    }
                    else if (dist2 < dist1 && dist2 < dist3)
                    {
                        timeToAdd1 = time1;
                        timeToAdd2 = time3;
                    }
                    else if (dist3 < dist1 && dist3 < dist2)
                    {
                        timeToAdd1 = time1;
                        timeToAdd2 = time2;
                    }

                    if (!Mathf.Approximately(timeToAdd1, -1.0f))
                    {
                        moments.Add(new ReplayMoment()
                        {
                            eventTime = timeToAdd1,
                            mainText = aircraftName + Environment.NewLine + liveryName,
                            subText = flightStartTime.AddSeconds(timeToAdd1 - 5.0f).ToString("hh:mm"),
                            cameraIndex = GetCameraIndex(GetRandomCam(availableCameraPositions))
                        });
                    }
                    if (!Mathf.Approximately(timeToAdd2, -1.0f))
                    {
                        moments.Add(new ReplayMoment()
                        {
                            eventTime = timeToAdd2,
                            mainText = aircraftName + Environment.NewLine + liveryName,
                            subText = flightStartTime.AddSeconds(timeToAdd2 - 5.0f).ToString("hh:mm"),
                            cameraIndex = GetCameraIndex(GetRandomCam(availableCameraPositions))
                        });
                    }
                    return;
                }
                else
                {
                    // Two moments: the first takes its strictly closest slot, and of the remaining
                    // two the slot farther from the second moment is added; ties add nothing.
                    float dist1_0 = Mathf.Abs(moments[0].eventTime - time1);
                    float dist2_0 = Mathf.Abs(moments[0].eventTime - time2);
                    float dist3_0 = Mathf.Abs(moments[0].eventTime - time3);

                    float dist1_1 = Mathf.Abs(moments[1].eventTime - time1);
                    float dist2_1 = Mathf.Abs(moments[1].eventTime - time2);
                    float dist3_1 = Mathf.Abs(moments[1].eventTime - time3);

                    float timeToAdd = -1.0f;

                    if(dist1_0 < dist2_0 && dist1_0 < dist3_0)
                    {
                        if(dist2_1 < dist3_1)
                        {
                            timeToAdd = time3;
                        }
                        else if(dist3_1 < dist2_1)
                        {
                            timeToAdd = time2;
                        }
                    }
                    else if (dist2_0 < dist1_0 && dist2_0 < dist3_0)
                    {
                        if (dist1_1 < dist3_1)
                        {
                            timeToAdd = time3;
                        }
                        else if (dist3_1 < dist1_1)
                        {
                            timeToAdd = time1;
                        }
                    }
                    else if (dist3_0 < dist1_0 && dist3_0 < dist2_0)
                    {
                        if (dist1_1 < dist2_1)
                        {
                            timeToAdd = time2;
                        }
                        else if (dist2_1 < dist1_1)
                        {
                            timeToAdd = time1;
                        }
                    }

                    if (!Mathf.Approximately(timeToAdd, -1.0f))
                    {
                        moments.Add(new ReplayMoment()
                        {
                            eventTime = timeToAdd,
                            mainText = aircraftName + Environment.NewLine + liveryName,
                            subText = flightStartTime.AddSeconds(timeToAdd - 5.0f).ToString("hh:mm"),
                            cameraIndex = GetCameraIndex(GetRandomCam(availableCameraPositions))
                        });
                    }
                }
            }
            else
            {
                // Flights of 30 s or less only get a midpoint moment, and only when the list is
                // empty.
                if (moments.Count == 0)
                {
                    moments.Add(new ReplayMoment()
                    {
                        eventTime = aircraft.flightUpdateTime / 2.0f,
                        mainText = aircraftName + Environment.NewLine + liveryName,
                        subText = flightStartTime.AddSeconds(aircraft.flightUpdateTime / 2.0f - 5.0f).ToString("hh:mm"),
                        cameraIndex = GetCameraIndex(GetRandomCam(availableCameraPositions))
                    });
                }
            }

        }
    }

    /// <summary>
    /// Shows moments[playingMomentIndex]: it jumps to its start through SetReplayTime, which only
    /// enters replay for a start in [0, flightUpdateTime), then switches camera and shows the info
    /// box text.
    /// </summary>
    private void PlayMoment(Vector3 worldOffset)
    {
        SetReplayTime(worldOffset, moments[playingMomentIndex].startTime);
        cameraManager.SetCameraActive(moments[playingMomentIndex].cameraIndex);
        infoBox.ShowMessage(moments[playingMomentIndex].mainText, moments[playingMomentIndex].subText);
    }

    /// <summary>
    /// Returns the first camera whose name contains the trimmed fragment, ignoring case, or 0 when
    /// none matches.
    /// </summary>
    private int GetCameraIndex(string name)
    {
        for (int i = 0; i < cameraManager.cameras.Length; i++)
        {
            if (cameraManager.cameras[i].settings.cameraName.ToLower().Contains(name.ToLower().Trim()))
            {
                return i;
            }
        }
        return 0;
    }
}
