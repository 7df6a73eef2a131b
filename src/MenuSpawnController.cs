/*
 * Spawns aircraft prefabs from Resources for the menu. Each aircraft is placed either flying for
 * the camera animation or at one of several ground spots with a fixed camera. Callers only set
 * pending requests through LoadAircraft and LoadLivery, and Update picks them up. An aircraft
 * change runs as a coroutine: it fades the overlay in, replaces the aircraft, re-applies the last
 * chosen placement and fades out. Liveries are applied only when no aircraft change is pending.
 * Index-matched arrays describe each placement, and the aircraftSpawned and sceneChange events
 * report a new aircraft and whether placement 1 is shown.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using static TGEngine;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class MenuSpawnController : MonoBehaviour
{
    public event System.Action<TGAircraft> aircraftSpawned;

    public Image fadeOutImage;
    public TGAircraft aircraft;
    /// <summary>
    /// Pending request read by Update. Null or empty means none, and it is cleared when a load
    /// starts.
    /// </summary>
    public string nextAircraftToLoad = null;
    public string lastAircraftLoaded;
    /// <summary>
    /// Pending livery index; -1 means none.
    /// </summary>
    public int nextLiveryToLoad = -1;
    public int lastLiveryLoaded = -1;
    /// <summary>
    /// Transform of the freshly instantiated prefab, recorded in LoadAircraftFromFile and combined
    /// with each ground spot's transform when placing.
    /// </summary>
    public Vector3 originalAircraftPosition;
    public Quaternion originalAircraftRotation;
    public Quaternion originalModelRotation;
    public Vector3 originalAircraftScale;
    public MenuCameraAnimation cameraAnimation;
    /// <summary>
    /// Culling masks indexed like aircraftsTransforms and camerasTransforms. Placement indices 0 to
    /// 4 are used, and only the length of aircraftsTransforms is checked, so the other two arrays
    /// must be at least as long.
    /// </summary>
    public LayerMask[] layersScenario;
    public Transform[] camerasTransforms;
    public Transform[] aircraftsTransforms;
    public Transform[] cargoTransforms;
    public Camera mainCamera;
    /// <summary>
    /// 0 is flying, 1 weather and 2 payload; ReloadAircraftPosition replays the matching setter.
    /// </summary>
    public int lastAircraftPosition = 0;

    public bool aircraftLoaded = true;
    public bool liveryLoaded = true;
    public event System.Action<bool> sceneChange;

    public Light hangarDirectionalLight;
    public Light sceneDirectionalLight;

    private string currentFamilySelected;
    public bool inDoors;
    private Vector3 originalCGPosition;

    /// <summary>
    /// Each row lists family names whose ground placement is the row index + 1. For example, "b747"
    /// is in row 1 and gives placement 2.
    /// </summary>
    private string[][] familyPositionAtMenu = new string[][] {
        new string[] { "aerobatic", "airrace", "baron", "cezna172", "leerjet", "spaceshuttle", "helicopterspecial", "helicoptercivil" },
        new string[] { "antonov", "arbus320", "arbus380", "b747", "b757", "b777", "embrear170", "embrear190" },
        new string[] { "modernfighters", "uavdrones", "ww1fighters", "ww2fighters", "helicoptermilitary"} };

    public void LoadAircraft(string aircraftName)
    {
        nextAircraftToLoad = aircraftName;
    }

    public void LoadLivery(int index)
    {
        nextLiveryToLoad = index;
    }

    public void SetAircraftPositionFlying()
    {
        lastAircraftPosition = 0;
        SetAircraftPosition(0);
    }

    public void SetAircraftPositionWeather()
    {
        lastAircraftPosition = 1;
        SetAircraftPosition(4);
    }

    public void SetAircraftPositionPayload()
    {
        lastAircraftPosition = 2;
        // Falls back to "cezna172" (row 0, placement 1) when no family is stored. An unknown
        // family only logs an error: the aircraft stays where it was, but lastAircraftPosition is
        // already 2.
        string familySelected = PlayerPrefs.GetString("MENU_FREE_FLIGHT_LAST_FAMILY_SELECTED", "cezna172");
        currentFamilySelected = familySelected;
        for (int i = 0; i < familyPositionAtMenu.Length; i++)
        {
            for (int j = 0; j < familyPositionAtMenu[i].Length; j++)
            {
                if (familyPositionAtMenu[i][j] == familySelected)
                {
                    SetAircraftPosition(i + 1);
                    return;
                }
            }
        }
        Debug.LogError(string.Concat("FAMILY not found: ", familySelected));
    }

    public void SetCargo(float percent)
    {
        foreach (Transform cargo in cargoTransforms)
        {
            if (cargo == null) continue;
            for (int i = 0; i < cargo.childCount; i++)
            {
                // Shows the first childCount * percent children, rounding up. For example, 5
                // children at 0.5 give 2.5, so children 0, 1 and 2 show; 0 hides all and 1 shows
                // all.
                cargo.GetChild(i).gameObject.SetActive(i < cargo.childCount * percent);
            }
        }
    }

    void ReloadAircraftPosition()
    {
        switch (lastAircraftPosition)
        {
            case 0:
                SetAircraftPositionFlying();
                break;
            case 1:
                SetAircraftPositionWeather();
                break;
            case 2:
                SetAircraftPositionPayload();
                break;
            // Any other value leaves the aircraft where it is.
            default:
                break;
        }
    }

    private void SetAircraftPosition(int aircraftPosition)
    {
        TGTools.Ads.HideBanner();
        // With no aircraft, nothing is placed and the camera is not re-targeted.
        if (aircraft == null) return;

        // An index past the end of aircraftsTransforms logs an error but still falls through to
        // the timer reset and re-targeting at the end.
        if (aircraftPosition < aircraftsTransforms.Length)
        {
            if (aircraftPosition == 0) // AIRCRAFT IN FLIGHT
            {
                cameraAnimation.isPaused = false;
                mainCamera.nearClipPlane = 10;
                mainCamera.farClipPlane = 50000;

                // Scales the aircraft so its size vector has magnitude 70, and sets its height
                // from that size. Size 30 gives 1750, clamped to 2000, times 1.25 = 2500; size 60
                // or more gives 3500 * 1.25 = 4375.
                float planeSize = 70;
                float aircraftSize = aircraft.airplaneSize.magnitude;
                // The original aircraft Euler angles, with the model's original x angle
                // subtracted.
                aircraft.transform.rotation = Quaternion.Euler(new Vector3(-originalModelRotation.eulerAngles.x, 0, 0) + originalAircraftRotation.eulerAngles);
                aircraft.transform.position = new Vector3(0, Mathf.Clamp(3500.0f * (aircraftSize / 60.0f), 2000.0f, 3500.0f) * 1.25f, 0);
                aircraft.transform.localScale = new Vector3(planeSize / aircraftSize, planeSize / aircraftSize, planeSize / aircraftSize);
                aircraft.shadowTransform.gameObject.SetActive(false);
                // The animation is unpaused first because StartNextCamera does nothing while
                // paused. Each ground placement sets switchCamera, so the shot restarts once on
                // returning to flight, not on repeated flight calls.
                if (switchCamera)
                {
                    cameraAnimation.StartNextCamera();
                    switchCamera = false;
                }

                SetAircraftFlying(true);
                sceneChange?.Invoke(false);
            }
            else // AIRCRAFT ON GROUND
            {
                switchCamera = true;
                // The hangar light is on only at placement 1; the scene light is on at every other
                // ground placement.
                hangarDirectionalLight.enabled = aircraftPosition == 1;
                sceneDirectionalLight.enabled = !(hangarDirectionalLight.enabled);

                // Pausing stops MenuCameraAnimation from moving the camera away from the fixed
                // spot set below.
                cameraAnimation.isPaused = true;
                mainCamera.nearClipPlane = 1f;
                mainCamera.farClipPlane = 20000f;

                mainCamera.fieldOfView = 50;


                Vector3 correction = Vector3.zero;
                // currentFamilySelected is set only by SetAircraftPositionPayload, so the weather
                // placement uses the family from the last payload call, if any. These two families
                // are moved 6.5 units back along the spot's forward direction.
                if (currentFamilySelected == "aerobatic" || currentFamilySelected == "airrace")
                {
                    correction = -aircraftsTransforms[aircraftPosition].forward.normalized * 6.5f;
                }

                aircraft.transform.localScale = Vector3.one;
                aircraft.transform.position = aircraftsTransforms[aircraftPosition].position + originalAircraftPosition + correction;
                aircraft.transform.rotation = aircraftsTransforms[aircraftPosition].rotation * originalAircraftRotation;
                aircraft.shadowTransform.gameObject.SetActive(true);

                // Overrides the activation just above. The shadow object shows at placement 1, or
                // when sun shadows or quality shadows are off, and hides otherwise.
                if (aircraftPosition == 1 || RenderSettings.sun.shadows == LightShadows.None || QualitySettings.shadows == ShadowQuality.Disable)
                {
                    aircraft.shadowTransform.gameObject.SetActive(true);
                }
                else
                {
                    aircraft.shadowTransform.gameObject.SetActive(false);
                }

                mainCamera.transform.position = camerasTransforms[aircraftPosition].position;
                mainCamera.transform.rotation = camerasTransforms[aircraftPosition].rotation;

                SetAircraftFlying(false);
                // sceneChange passes true only for placement 1.
                if (aircraftPosition == 1)
                {
                    sceneChange?.Invoke(true);
                }
                else
                {
                    sceneChange?.Invoke(false);
                }

            }
            mainCamera.cullingMask = layersScenario[aircraftPosition];
        }
        else
        {
            Debug.LogError("POSICAO NAO ENCONTRADA");
        }
        // Also runs after the error branch: it resets the shot timer and points the camera
        // animation at the aircraft's centre of gravity and cockpit model.
        cameraAnimation.actualTime = 0;
        cameraAnimation.SetTarget(aircraft.centerOfGravity.transform, aircraft.cockpit_model);
    }

    private void Start()
    {
        if (cameraAnimation == null)
        {
            cameraAnimation = FindObjectOfType<MenuCameraAnimation>();
        }
        mainCamera = Camera.main;
        // The overlay starts opaque; the FadeOut at the end of the first aircraft load clears it.
        fadeOutImage.color = new Color(0, 0, 0, 1);

        TGTools.Ads.HideBanner();
    }

    private void OnDestroy()
    {
        DestroyAircraft();
    }

    private void DestroyAircraft()
    {
        if (aircraft != null)
        {
            // Textures are released before the object is destroyed. Clearing the field makes
            // Update and the placement methods see no aircraft.
            aircraft.aircraftConfig.ReleaseTextures();
            Destroy(aircraft.gameObject);
            aircraft = null;
            System.GC.Collect();
        }
    }

    private IEnumerator FadeOut()
    {
        float alpha = 1;
        Color color = fadeOutImage.color;
        color.a = alpha;
        // Each step removes three times the frame time, and each wait lasts at least one frame, so
        // the fade takes about a third of a second or longer. At 60 fps that is about 20 steps of
        // 0.05. The loop can overshoot, so alpha is pinned to exactly 0 afterwards.
        while (alpha > 0)
        {
            alpha -= Time.deltaTime * 3;
            color.a = alpha;
            fadeOutImage.color = color;
            yield return new WaitForSeconds(Time.deltaTime);
        }
        color.a = 0;
        fadeOutImage.color = color;
        yield return null;
    }

    private IEnumerator FadeIn()
    {
        float alpha = 0;
        Color color = fadeOutImage.color;
        color.a = alpha;
        // Mirror of FadeOut. It always starts from transparent, whatever the current colour, and
        // ends pinned at exactly 1.
        while (alpha < 1)
        {
            alpha += Time.deltaTime * 3;
            color.a = alpha;
            fadeOutImage.color = color;
            yield return new WaitForSeconds(Time.deltaTime);
        }
        color.a = 1;
        fadeOutImage.color = color;
        yield return null;
    }

    /// <summary>
    /// aircraftLoaded acts as a lock: while false, Update starts no further load, and a call made
    /// during a load does nothing. liveryLoaded holds livery requests until the new aircraft is in.
    /// </summary>
    private IEnumerator StartLoadAircraft(string aircraftName)
    {
        if (aircraftLoaded)
        {
            TGTools.Ads.HideBanner();
            aircraftLoaded = false;
            liveryLoaded = false;
            // The overlay is fully opaque before the old aircraft is destroyed. WaitForEndOfFrame
            // resumes only after the frame has rendered, so the opaque overlay has been drawn
            // before the swap.
            yield return StartCoroutine(FadeIn());
            yield return new WaitForSeconds(Time.deltaTime * 2);
            yield return new WaitForEndOfFrame();

            yield return StartCoroutine(LoadAircraftFromFile(aircraftName));
            // Livery requests are released once the new aircraft exists, and Update then applies
            // any pending index to it.
            liveryLoaded = true;

            // Re-applies the last placement to the new aircraft. If the load failed,
            // SetAircraftPosition returns early, but the fade still completes.
            ReloadAircraftPosition();
            yield return new WaitForSeconds(Time.deltaTime * 2);
            yield return StartCoroutine(FadeOut());
            aircraftLoaded = true;
            TGTools.Ads.HideBanner();
        }
    }

    private void StartLoadTexture(int index)
    {
        nextLiveryToLoad = -1;
        // Asking for the livery already applied does nothing.
        if (lastLiveryLoaded != index)
        {
            liveryLoaded = false;
            if (aircraft != null)
            {
                aircraft.aircraftConfig.LoadTexture(index, false, true, aircraft.isHelicopter);
                lastLiveryLoaded = index;
                // Remembers the choice under a key built from the aircraft name.
                PlayerPrefs.SetInt("MENU_LAST_LIVERY_LOADED_" + this.lastAircraftLoaded, index);
            }
        }
        // Always ends unlocked, including when there is no aircraft.
        liveryLoaded = true;
    }

    private IEnumerator LoadAircraftFromFile(string aircraftName)
    {
        // The previous aircraft is destroyed before the new one is created, so a failed load
        // leaves no aircraft.
        DestroyAircraft();
        GameObject prefab = Resources.Load<GameObject>(aircraftName);
        // A missing resource gives a null prefab, and so no aircraft.
        aircraft = prefab == null ? null : Instantiate(prefab).GetComponent<TGAircraft>();

        if (aircraft == null)
        {
            Debug.LogError("Aircraft is null: " + aircraftName);
            yield break;
        }

        for (int i = 0; i < aircraft.controlSurfaces.Length; i++)
        {
            aircraft.controlSurfaces[i].visualModels = new Transform[0];
        }

        // Captured before any placement, so ground placements can add the prefab's own position
        // and rotation.
        originalAircraftPosition = aircraft.transform.position;
        originalAircraftRotation = aircraft.transform.rotation;
        originalModelRotation = aircraft.airplane_model.rotation;

        for (int i = 0; i < aircraft.wings.Length; i++)
        {
            aircraft.wings[i].evaluateStall = false;
        }

        originalCGPosition = aircraft.centerOfGravity.myTransform.position;
        originalCGPosition.y = 0;

        // Reached only on success, so after a failed load lastAircraftLoaded still names the
        // destroyed aircraft.
        aircraft.name = aircraftName;
        lastAircraftLoaded = aircraftName;

        aircraft.StartCustom(true);
        aircraft.SetVolumes(GameManager.MaxAircraftVolume, GameManager.MaxAircraftVolume);

        // Kinematic, so physics does not move it; placement code sets its transform directly.
        aircraft.aircraftRigidBody.isKinematic = true;
        SetAircraftFlying(true);

        aircraft.gameObject.AddComponent<SwitchAircraftLightsAutomatic>()
            .StartCustom(aircraft);
        
        // Makes the next livery request apply even if its index matches the one used on the
        // previous aircraft.
        lastLiveryLoaded = -1;
        aircraftSpawned?.Invoke(aircraft);
        yield return null;
    }

    private void SetAircraftFlying(bool flying)
    {
        // Builds one state and one RPM per engine. When flying, all are RUNNING at the first
        // engine's MaxRPM; otherwise all are OFF at 0. Index 0 is read, so GetEngines must return
        // at least one engine.
        EngineStateEnum[] engineStates = new EngineStateEnum[aircraft.instrumentsManager.GetEngines().Length];
        for (int i = 0; i < engineStates.Length; i++)
        {
            engineStates[i] = flying ? EngineStateEnum.RUNNING : EngineStateEnum.OFF;
        }


        float[] engineRpm = new float[aircraft.instrumentsManager.GetEngines().Length];
        float maxRpm = aircraft.instrumentsManager.GetEngines()[0].MaxRPM;
        for (int i = 0; i < engineRpm.Length; i++)
        {
            engineRpm[i] = flying ? maxRpm : 0;
        }
        aircraft.instrumentsManager.SetAirplaneState(!flying, engineStates, engineRpm, 0, !flying);
    }

    private void Update()
    {
        if (aircraft != null)
        {
            // The aircraft is stepped by hand each frame, with the world offset passed through.
            aircraft.UpdateCustom(Time.deltaTime, GameManager.WorldOffset);
        }

        // A livery asked for with another aircraft waits for that aircraft.
        if (liveryLoaded && nextLiveryToLoad >= 0 && (string.IsNullOrEmpty(nextAircraftToLoad) || nextAircraftToLoad == lastAircraftLoaded))
        {
            // Example: LoadAircraft("b747") then LoadLivery(2) in one frame. The livery waits
            // because the pending name differs, the aircraft load starts and clears the name, and
            // liveryLoaded stays false until the load ends. A later frame then applies index 2 to
            // the new aircraft.
            int index = nextLiveryToLoad;
            nextLiveryToLoad = -1;
            StartLoadTexture(index);
        }
        // Asking for the aircraft already loaded leaves the request in place without reloading. A
        // request made during a load waits until aircraftLoaded is true again.
        if (aircraftLoaded && nextAircraftToLoad != lastAircraftLoaded && !string.IsNullOrEmpty(nextAircraftToLoad))
        {
            string aircraftName = nextAircraftToLoad;
            nextAircraftToLoad = null;
            lastLiveryLoaded = -1;
            StartCoroutine(StartLoadAircraft(aircraftName));

        }
    }

    /// <summary>
    /// Starts true, so the first flying placement restarts the current camera shot.
    /// </summary>
    private bool switchCamera = true;
}
