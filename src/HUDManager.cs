/*
 * Runs the in-flight HUD for the aircraft held by GameManager.instance. AwakeCustom must run
 * first: it subscribes to the instruments manager's gear, engine-damage and destruction events and
 * to the ads reward event, reads the aircraft's gear, spoilers, flaps, autopilot, engines and
 * lights into the HUD widgets, and sets the layout flags before the layout is rebuilt. Each frame
 * LateUpdateCustom writes the slider values into the aircraft's input manager, times the
 * end-of-mission animation, and checks for an idle player and the Escape key. Button handlers send
 * commands to the instruments manager, pause or resume the game, or start the end-of-mission,
 * revive and replay paths, and OnDestroyCustom removes the subscriptions.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using TMPro;

public class HUDManager : MonoBehaviour
{
    #region Serial Variables
    public HUDInputBlocker inputBlocker;
    public GameObject[] missionPauseBlockPanel;
    public FailureButtonRefs failureButtons;
    /// <summary>
    /// Length of the end-of-mission animation in real seconds. LateUpdateCustom compares
    /// timeAnimaton against it before opening the result screen.
    /// </summary>
    public float animationMaxTime = 6f;
    public Slider slideThrottle;
    public Slider slideRudder;
    public Slider slideTrim;
    /// <summary>
    /// Its value is written to the REVERSER input every frame.
    /// </summary>
    public Slider slideReverso;

    /// <summary>
    /// Shown only when engine 0 has a reverser, the throttle slider is below 0.1 and the aircraft
    /// is on the ground.
    /// </summary>
    public GameObject sliderReverse;
    public GameObject hudScreen;
    public GameObject screenPause;
    public GameObject screenEndMission;
    public GameObject prefabEndComplete;
    public HUDLayoutManager layoutManager;
    public HUDHeaderInfo hudHeaderInfo;
    public HUDRuller hudRuller;
    public LandingHelperWorld landingHelperWorld;
    public HUDChatBox chatBox;
    public HUDCamera hudCamera;
    public HUDNamesFade namesFade;
    public HUDEngine hudEngines;
    public HUDLight hudLights;
    /// <summary>
    /// Prefab that AwakeCustom instantiates. The landingHelperWorld field above then holds the
    /// component of that instance.
    /// </summary>
    public GameObject LandingHelperWorld;
    public LandingHelper landingHelper;
    public HUDAutoPilot hudAutoPilot;
    public GameObject ReviveAirplanePanel;
    public Button fireMissileButton;
    public PushbackAirplane pushback;
    public GameObject topbarMenu;
    public HUDControllerType controllerType;
    #endregion

    #region Aux Variables
    /// <summary>
    /// Real seconds since startEndMission. It advances only while animatingEndMission is true.
    /// </summary>
    private float timeAnimaton = 0;
    private bool animatingEndMission = false;
    private GameObject animationInstantiated;
    private bool animationOfSuccess;
    public HUDGearState hudGearState;
    TGLandingGear[] lstGears;
    /// <summary>
    /// Set to true when gear up is pressed and false when gear down is pressed. It decides which
    /// gear state counts as finished in checkGearStatesToUpdateButton.
    /// </summary>
    [HideInInspector]
    public bool gearFloorToInsidePlane = false;
    /// <summary>
    /// Number of FIXED gears, counted in StartGearOnUI. These gears count as finished in both
    /// directions, because they never report OPEN or CLOSED.
    /// </summary>
    int fixedGearCount = 0;
    public Button buttonGearUp;
    public Button buttonGearDown;
    public GearButtonState stateGearButton;
    /// <summary>
    /// Flight hours taken in AwakeCustom. The pause screen compares this value with
    /// GameManager.CachedFlightHours.
    /// </summary>
    public float flightHoursTotalBeforePlay;
    public HUDFlap flapManager;
    /// <summary>
    /// Makes sure hudGearState.StartCustom runs once, even when StartGearOnUI finds several gears.
    /// </summary>
    bool InitializedGear = false;
    #endregion

    // Called everytime the scene is loaded and destroyed
    public void OnDestroyCustom()
    {
        // The handlers added in AwakeCustom must be removed here, or the aircraft's instruments
        // manager keeps calling into this destroyed HUD after a scene reload.
        GameManager.instance.aircraft.instrumentsManager.landingGearStateChanged -= checkGearState;
        GameManager.instance.aircraft.instrumentsManager.engineDamaged -= SetFailureButtonState;
        GameManager.instance.aircraft.instrumentsManager.aircraftDestroyed -= OnAircraftDestroyed;

        if (TGTools.Ads != null)
            TGTools.Ads.onRewardedCompleted -= OnRewardedCompleted;
    }

    /// <summary>
    /// The state and index arguments are ignored, so any single gear change makes every gear be
    /// checked again.
    /// </summary>
    public void checkGearState(TGLandingGear.TGLandingGearState gearState, int gearIndex)
    {
        checkGearStatesToUpdateButton();
    }

    /// <summary>
    /// Counts the gears that have reached the target state, which is CLOSED while retracting and
    /// OPEN while extending, and refreshes each gear indicator. When the finished gears plus the
    /// fixed ones cover every gear, only the button for the opposite action is shown. Example: 3
    /// gears with 1 fixed, retracting, and 2 CLOSED gives 2 + 1 = 3 &gt;= 3, so gear down is shown
    /// and gear up is hidden. Until that point the pressed button stays non-interactable.
    /// </summary>
    void checkGearStatesToUpdateButton()
    {
        int closedOrOpen = 0;
        for (int cont = 0; cont < lstGears.Length; cont++)
        {
            if (gearFloorToInsidePlane)
            {
                if (lstGears[cont].landingGearState == TGLandingGear.TGLandingGearState.CLOSED)
                    closedOrOpen++;
            }
            else
            {
                if (lstGears[cont].landingGearState == TGLandingGear.TGLandingGearState.OPEN)
                    closedOrOpen++;
            }

            hudGearState.changeGearState(cont, lstGears[cont].landingGearState);
        }

        if (closedOrOpen + fixedGearCount >= lstGears.Length)
        {
            buttonGearUp.interactable = !gearFloorToInsidePlane;
            buttonGearDown.interactable = gearFloorToInsidePlane;
            buttonGearUp.gameObject.SetActive(buttonGearUp.interactable);
            buttonGearDown.gameObject.SetActive(buttonGearDown.interactable);
            stateGearButton = GearButtonState.IDLE;
        }
    }

    public enum GearButtonState
    {
        IDLE,
        PRESSED_UP,
        PRESSED_DOWN,
    }

    // Called once at startup, only if the value is true
    public void AwakeCustom(GameManager gameManager)
    {
        // Copies the passed manager's aircraft onto the singleton. Every later line reads the
        // aircraft through GameManager.instance.
        GameManager.instance.aircraft = gameManager.aircraft;

        GameManager.instance.aircraft.instrumentsManager.landingGearStateChanged += checkGearState;
        GameManager.instance.aircraft.instrumentsManager.engineDamaged += SetFailureButtonState;
        
        // When the failure buttons are not wired in the Inspector, they are found by hierarchy
        // path and child names.
        if (failureButtons == null || !failureButtons.IsSet)
        {
            ResetFailureBtnRefs();
        }

        string controller = PlayerPrefs.GetString("OPTIONS_CONTROLLER");
        controllerType.onClickActivateAccelerometer(controller == "ACCELEROMETER" || controller == string.Empty);
        hudAutoPilot.StartCustom(GameManager.instance.aircraft);
        // Sets layoutManager.hasGear and fills lstGears, which gear events read later.
        StartGearOnUI();
        TGSpoiler[] spoilers = GameManager.instance.aircraft.instrumentsManager.GetSpoilers();
        if (spoilers.Length == 0)
            layoutManager.hasSpoiler = false;
        else
            layoutManager.hasSpoiler = true;

        float[] flapAngles = GameManager.instance.aircraft.instrumentsManager.GetFlapAngles();
        if (flapAngles.Length == 0)
            layoutManager.hasFlap = false;
        else
        {
            layoutManager.hasFlap = true;
            flapManager.setFlapAngles(flapAngles);
        }

        layoutManager.hasAutomaticPilot = GameManager.instance.aircraft.instrumentsManager.IsAutoPilotAvailable();

        // Runs after hasSpoiler, hasFlap, hasAutomaticPilot and hasGear (set in StartGearOnUI) are all
        // known, so the layout leaves out controls this aircraft lacks.
        layoutManager.layoutReorganize();

        hudHeaderInfo.aircraft = GameManager.instance.aircraft;

        hudRuller.AwakeCustom(GameManager.instance.aircraft, FindObjectsOfType<AirportInfo>());

        // Each call to AwakeCustom creates a new landing-helper instance, bound to the aircraft
        // transform.
        GameObject ldHelper = Instantiate(LandingHelperWorld);
        landingHelperWorld = ldHelper.GetComponent<LandingHelperWorld>();
        landingHelperWorld.initLandingHelper(GameManager.instance.aircraft.aircraftTransform);
        landingHelper.StartCustom(GameManager.instance.aircraft);

        hudEngines.initEngines(GameManager.instance.aircraft.instrumentsManager.GetEngines().Length);

        TGAircraftLight.LightTypes[] lights = GameManager.instance.aircraft.instrumentsManager.GetLightTypes();
        // Parallel to lights: state[i] holds the current on/off state of lights[i].
        bool[] state = new bool[lights.Length];
        for (int cont = 0; cont < state.Length; cont++)
            state[cont] = gameManager.aircraft.instrumentsManager.GetLightState(lights[cont]);

        hudLights.initLights(lights, state);

        // Set for Aircraft Events
        GameManager.instance.aircraft.instrumentsManager.aircraftDestroyed += OnAircraftDestroyed;

        TGTools.Ads.onRewardedCompleted += OnRewardedCompleted;

        // Replaces any Inspector value with the component on this same GameObject.
        inputBlocker = GetComponent<HUDInputBlocker>();
        inputBlocker.CreateUiElementsList();

        // Either key set to MISSION turns the panels on. A missing key falls back to FREEFLIGHT.
        if(PlayerPrefs.GetString("GAME_MODE", "FREEFLIGHT") == "MISSION" || PlayerPrefs.GetString("GAME_MODE_TEST", "FREEFLIGHT") == "MISSION")
        {
            for(int i = 0; i < missionPauseBlockPanel.Length; i+=1)
            {
                missionPauseBlockPanel[i].SetActive(true);
            }
        }
        else
        {
            for (int i = 0; i < missionPauseBlockPanel.Length; i += 1)
            {
                missionPauseBlockPanel[i].SetActive(false);
            }
        }

        flightHoursTotalBeforePlay = GameManager.FlightHours;

        pushback.StartCustom();
    }

    public void StartGearOnUI()
    {
        // Reloaded from the aircraft on every call, so the gear checks use its current gears.
        lstGears = GameManager.instance.aircraft.instrumentsManager.GetLandingGears();
        for (int cont = 0; cont < lstGears.Length; cont++)
        {
            if(!InitializedGear)
            {
                hudGearState.StartCustom();
                InitializedGear = true;
            }
            if (lstGears[cont].landingGearState == TGLandingGear.TGLandingGearState.FIXED)
                fixedGearCount++;
        }
        // Runs before hasGear is set, so the buttons match the gears' starting states. hasGear is
        // false only when every gear is fixed; an aircraft with no gears gives 0 == 0 and so also
        // hides the gear controls.
        checkGearStatesToUpdateButton();
        if (fixedGearCount == lstGears.Length)
            layoutManager.hasGear = false;
        else
            layoutManager.hasGear = true;
    }

    public void checkEngineState()
    {
    }

    public void initCameraButton(GameManager gameManager)
    {
        hudCamera.initCameras(gameManager);
    }

    /// <summary>
    /// The throttle syncs in both directions. With the autopilot throttle off, the slider drives
    /// the input; otherwise the slider is moved to follow the autopilot. Trim is written only while
    /// the altitude controller is off, and then the slider is not updated. The brake writes 1 only
    /// while brakePressed is true; nothing here writes a release.
    /// </summary>
    public void LateUpdateCustom()
    {
        if(GameManager.instance.aircraft != null)
        {
            if (GameManager.instance.aircraft.autoPilot.throttleController.enabled == false)
                GameManager.instance.aircraft.inputManager.SetInput(TGControllerSurface.THROTTLE, slideThrottle.value, true);
            else
                slideThrottle.value = GameManager.instance.aircraft.inputManager.GetInput(TGControllerSurface.THROTTLE);

            GameManager.instance.aircraft.inputManager.SetInput(TGControllerSurface.RUDDER, slideRudder.value, true);

            if (GameManager.instance.aircraft.autoPilot.altitudeController.enabled == false)
                GameManager.instance.aircraft.inputManager.SetInput(TGControllerSurface.ELEVATOR_TRIM, slideTrim.value, true);
            GameManager.instance.aircraft.inputManager.SetInput(TGControllerSurface.REVERSER, slideReverso.value, true);

            if (brakePressed)
                GameManager.instance.aircraft.inputManager.SetInput(TGControllerSurface.WHEEL_BRAKE, 1, true);

            if (GameManager.instance.aircraft.aircraftEngines[0].reverserAvailable)
            {
                sliderReverse.SetActive(slideThrottle.value < 0.1f && GameManager.instance.aircraft.instrumentsManager.IsOnGround());
            }
        }

        if(animatingEndMission)
        {
            // Time.deltaTime is scaled, so dividing by timeScale gives real seconds, and the
            // animation length does not change with simulation speed. Example: a real 0.02 s frame
            // at 2x gives deltaTime 0.04, which adds 0.02. The step is skipped at timeScale 0 to
            // avoid dividing by zero.
            if (Time.timeScale > 0)
                timeAnimaton += Time.deltaTime / Time.timeScale;

            // Restores the HUD and removes the animation prefab before the result screen opens.
            if (timeAnimaton > animationMaxTime)
            {
                hudScreen.SetActive(true);
                animatingEndMission = false;
                Destroy(animationInstantiated);
                if (animationOfSuccess)
                    openScreenCongratulations();
                else
                    openScreenMissionFail();
            }
        }

        hudRuller.LateUpdateCustom();
        CheckForPlayerAFK();
        CheckEscPressed();
    }

    /// <summary>
    /// Escape toggles between pausing and resuming, based on isPaused.
    /// </summary>
    void CheckEscPressed()
    {
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            if (!isPaused)
                onPausePress();
            else
            {
                onResume();
            }
        } 
    }

    /// <summary>
    /// Time since the last airspeed sample. The speed is sampled every DelayToCheckAFK seconds.
    /// </summary>
    float TimeToCheckAfk;
    const float DelayToCheckAFK = 5f;

    /// <summary>
    /// Time spent below 15 km/h. After DelayIfAFK (300 s) the game pauses itself.
    /// </summary>
    float TimerIfAFK;
    const float DelayIfAFK = 300f;
    bool IsAFK;
    /// <summary>
    /// IsAFK keeps its last sampled value between samples. While the pause screen is open, sampling
    /// is skipped and the timer is not reset, so the check runs again on the next frame. Both
    /// timers use scaled deltaTime, so higher simulation speeds reach the 300 s sooner. Example: a
    /// parked aircraft is flagged at the next sample, and about 300 scaled seconds later
    /// onPausePress runs.
    /// </summary>
    void CheckForPlayerAFK()
    {
        TimeToCheckAfk += Time.deltaTime;
        if(TimeToCheckAfk > DelayToCheckAFK)
        {
            if (screenPause.activeSelf)
                return;
            IsAFK = GameManager.instance.aircraft.instrumentsManager.GetAirspeedKMH() < 15;
            if (!IsAFK)
                TimerIfAFK = 0;
            TimeToCheckAfk = 0;
        }
        if (IsAFK)
        {
            TimerIfAFK += Time.deltaTime;
            if (TimerIfAFK > DelayIfAFK)
            {
                if (screenPause.activeSelf)
                    return;
                onPausePress();
                TimerIfAFK = 0;
            }
        }
    }

    /// <summary>
    /// Only the down button is disabled here. checkGearStatesToUpdateButton swaps the buttons once
    /// every gear reports OPEN.
    /// </summary>
    public void onGearDownPress()
    {
        GameManager.instance.aircraft.instrumentsManager.SetGearState(true);
        buttonGearDown.interactable = false;
        gearFloorToInsidePlane = false;
        stateGearButton = GearButtonState.PRESSED_DOWN;
        namesFade.fadeInGear("GEAR DOWN");
        MenuAudioManager.playClickSound();
    }

    /// <summary>
    /// Retraction is refused on the ground, and the button states are left as they were.
    /// </summary>
    public void onGearUpPress()
    {
        MenuAudioManager.playClickSound();
        if (GameManager.instance.aircraft.instrumentsManager.IsOnGround())
        {
            chatBox.showBox("Gear locked. Take off first.", 3f);
            namesFade.fadeInGear("LOCKED");
        }else
        {
            GameManager.instance.aircraft.instrumentsManager.SetGearState(false);
            buttonGearUp.interactable = false;
            gearFloorToInsidePlane = true;
            stateGearButton = GearButtonState.PRESSED_UP;
            namesFade.fadeInGear("GEAR UP");
        }
    }

    public void onSpoilerPress(bool spoilerOn)
    {
        MenuAudioManager.playClickSound();
        GameManager.instance.aircraft.instrumentsManager.SetSpoilerState(spoilerOn);
    }

    /// <summary>
    /// Read by LateUpdateCustom and GetInput.
    /// </summary>
    bool brakePressed = false;

    public void onBrakePress(bool isClicked)
    {
        MenuAudioManager.playClickSound();

        if (isClicked)
            brakePressed = true;
        else
            brakePressed = false;
    }

    public void setFlap(int indexFlap)
    {
        GameManager.instance.aircraft.instrumentsManager.SetFlapPosition(indexFlap);
    }

    public TextMeshProUGUI simulationSpeedText;
    public TextMeshProUGUI TextRevive;
    /// <summary>
    /// Simulation speed chosen on the pause screen. It is applied only when onResume runs.
    /// </summary>
    float SavedTimeScaleToResumeGame = 1;
    bool isPaused;
    public void onPausePress()
    {
        MenuAudioManager.playClickSound();
        TGTools.Ads.HideBanner();

        isPaused = true;
        screenPause.SetActive(true);
        topbarMenu.SetActive(true);

        // Requires a HUDShowFlightHours somewhere under the pause screen.
        HUDShowFlightHours showFlightHours = screenPause.GetComponentInChildren<HUDShowFlightHours>();
        showFlightHours.updateFlightHours(flightHoursTotalBeforePlay, GameManager.CachedFlightHours);

        TGTools.PauseGame(true, false);
    }

    public void onResume()
    {
        MenuAudioManager.playClickSound();
        TGTools.Ads.ShowBanner();

        isPaused = false;
        TimerIfAFK = 0;
        screenPause.SetActive(false);
        topbarMenu.SetActive(false);
        TGTools.PauseGame(false, true);
        // Set after TGTools.PauseGame, so the chosen speed is the final value of Time.timeScale.
        Time.timeScale = SavedTimeScaleToResumeGame;
    }

    /// <summary>
    /// Example: 125.7 gives 2 minutes and 5 seconds, shown as "02:05". 100 minutes or more print
    /// with three digits.
    /// </summary>
    public string FormatTime(float seconds)
    {
        int iMinutes = Mathf.FloorToInt(seconds / 60f);
        int iSeconds = Mathf.FloorToInt(seconds - (iMinutes * 60f));
        return (iMinutes < 10 ? "0" : "") + iMinutes + ":" + (iSeconds < 10 ? "0" : "") + iSeconds;
    }
    public void onMissionCompleteSuccessfull()
    {
        startEndMission(true);
    }

    public void onMissionFail()
    {
        startEndMission(false);
    }

    /// <summary>
    /// Spawns the end prefab and tells its MCManager the result, then hides the HUD.
    /// LateUpdateCustom opens the matching screen after animationMaxTime.
    /// </summary>
    void startEndMission(bool success)
    {
        animationOfSuccess = success;
        animationInstantiated = Instantiate(prefabEndComplete);
        MCManager missionCompleteInstantiated = animationInstantiated.GetComponent<MCManager>();
        if (success){
            missionCompleteInstantiated.missionComplete();
        }else{
            missionCompleteInstantiated.missionFailed();
        }

        timeAnimaton = 0;
        animatingEndMission = true;
        hudScreen.SetActive(false);
    }

    /// <summary>
    /// Time.timeScale is reset to 1 before the flight hours are computed and the menu scene loads.
    /// </summary>
    public void ReturnToMenu()
    {
        MenuAudioManager.playClickSound();
        Time.timeScale = 1;

        GameManager.ComputeFlightHours();
        TGTools.PauseGame(false, true);
        TGTools.LoadScene("MenuScene");
    }

    public void RestartGame()
    {
        MenuAudioManager.playClickSound();
        GameManager.ComputeFlightHours();
        TGTools.PauseGame(false, true);
        TGTools.LoadScene("GameScene");
    }

    public void openScreenCongratulations()
    {
        TGTools.PauseGame(true, true);
        screenEndMission.GetComponent<HudEndMissionManager>().setupEndMission(HudEndMissionManager.TypeOfEnding.ACCOMPLISHED);
    }

    public void openScreenMissionFail()
    {
        TGTools.PauseGame(true, true);
        screenEndMission.GetComponent<HudEndMissionManager>().setupEndMission(HudEndMissionManager.TypeOfEnding.FAIL);
    }

    /// <summary>
    /// Only stores the value and updates the label, for example 2 shows "2X". Time.timeScale
    /// changes later, in onResume.
    /// </summary>
    public void ChangeSimulationSpeed(Slider slider)
    {
        simulationSpeedText.text = slider.value + "X";
        SavedTimeScaleToResumeGame = slider.value;
    }

    public void SwitchDamageOilLeak()
    {
        GameManager.instance.aircraft.damageManager.SwitchEngineOilLeak();
    }

    public void SwitchDamagePitonFailure()
    {
        GameManager.instance.aircraft.damageManager.SwitchPistonFailure();
    }

    public void SwitchDamageEngineFire()
    {
        GameManager.instance.aircraft.damageManager.SwitchEngineFire();
    }

    public void SwitchDamageEngineDamage()
    {
        GameManager.instance.aircraft.damageManager.SwitchEngineDamage();
    }

    /// <summary>
    /// Only a true state leads to the delayed destroyed handling.
    /// </summary>
    private void OnAircraftDestroyed(bool state)
    {
        if (state)  // if aircraft is destroyed, show popup
        {
            StartCoroutine(DelayAircraftDestroyed());
        }
    }

    /// <summary>
    /// Returns the HUD's own control values. Both flap surfaces read the same flap slider, and any
    /// other surface returns 0.
    /// </summary>
    public float GetInput(TGControllerSurface input)
    {
        switch (input)
        {
            case TGControllerSurface.THROTTLE:
                return slideThrottle.value;
            case TGControllerSurface.RUDDER:
                return slideRudder.value;
            case TGControllerSurface.ELEVATOR_TRIM:
                return slideTrim.value;
            case TGControllerSurface.REVERSER:
                return slideReverso.value;
            case TGControllerSurface.WHEEL_BRAKE:
                return brakePressed ? 1:0;
            case TGControllerSurface.FLAP_OPEN:
            case TGControllerSurface.FLAP_CLOSE:
                return flapManager.flapSlide.value;
        }

        return 0;
    }
    /// <summary>
    /// One cached wait object, reused for every destruction.
    /// </summary>
    WaitForSeconds wait5 = new WaitForSeconds(5f);
    /// <summary>
    /// Waits 5 scaled seconds. In a mission the mission fails. Otherwise the revive panel is
    /// offered if the player is premium or any of the three Heyzap ad types is available, and
    /// premium players also get different button text. If neither holds, the flight ends through
    /// GiveUp.
    /// </summary>
    IEnumerator DelayAircraftDestroyed()
    {
        yield return wait5;
        if(GameManager.instance.gameMode == "MISSION")
        {
            Mission.Instance.OnMissionFailed(true);
            onMissionFail();
        }
        else
        {
            if (TGTools.Billing.IsPremiumClub() || Heyzap.HZIncentivizedAd.IsAvailable() || Heyzap.HZVideoAd.IsAvailable() || Heyzap.HZInterstitialAd.IsAvailable())
            {
                if (TGTools.Billing.IsPremiumClub())
                {
                    TextRevive.text = "REVIVE NOW!";
                }
                ReviveAirplanePanel.SetActive(true);
            }
            else
            {
                GiveUp();
            }
        }
    }

    /// <summary>
    /// Premium players call the reward handler directly with gold. Others watch an ad, and the
    /// reward comes back through the onRewardedCompleted subscription made in AwakeCustom.
    /// </summary>
    public void RestoreAirplane()
    {
        MenuAudioManager.playClickSound();

        if(TGTools.Billing.IsPremiumClub())
        {
            OnRewardedCompleted(TGInAppsCurrencyName.gold, 0);
        }
        else
        { 
            TGTools.Ads.ShowFullAd(TGInAppsCurrencyName.gold, 0);
        }
    }

    /// <summary>
    /// Also subscribed to the ads' rewarded event; only the gold (revive) reward revives the plane.
    /// </summary>
    private void OnRewardedCompleted(TGInAppsCurrencyName currency, float quantity)
    {
        if (currency != TGInAppsCurrencyName.gold) return;
        GameManager.instance.aircraft.CrashAirplane(GameManager.WorldOffset, false, false);

        // After an explosion outside the map, the flag is cleared and the aircraft is moved
        // through a CheckAirplanePosition found in the scene.
        if(GameManager.instance.explodedOutsideMap)
        {
            GameManager.instance.explodedOutsideMap = false;
            FindObjectOfType<CheckAirplanePosition>().RepositionAircraft();
        }

        ReviveAirplanePanel.SetActive(false);
    }

    /// <summary>
    /// In a mission this plays the failure animation through onMissionFail. In free flight the
    /// failure screen opens at once, without the animation.
    /// </summary>
    public void GiveUp()
    {
        MenuAudioManager.playClickSound();

        ReviveAirplanePanel.SetActive(false);

        if (GameManager.instance.gameMode == "MISSION")
        {
            onMissionFail();
        }
        else
        {
            openScreenMissionFail();
        }
    }

    /// <summary>
    /// Holds the four failure buttons of the pause screen. IsSet is true only when all four entries
    /// and their buttons are non-null, and AwakeCustom uses it to decide whether to rebuild them.
    /// </summary>
    [System.Serializable]
    public class FailureButtonRefs
    {
        public FailureButton oilLeak;
        public FailureButton pistonFailure;
        public FailureButton engineFire;
        public FailureButton engineDamage;

        public bool IsSet { get
            {
                return oilLeak != null && pistonFailure != null && engineFire != null && engineDamage != null &&
                    oilLeak.button != null && pistonFailure.button != null && engineFire.button != null && engineDamage.button != null;
            } }
      }

    /// <summary>
    /// Setting interactable also tints selectBkg with the button's disabled or normal color, so the
    /// background matches the button.
    /// </summary>
    [System.Serializable]
    public class FailureButton
    {
        public Button button;
        public Image selectBkg;
        public GameObject selectOn;

        public bool interactable {
            get { return button.interactable; }
            set {
                button.interactable = value;
                if (!value)
                    selectBkg.color = button.colors.disabledColor;
                else
                    selectBkg.color = button.colors.normalColor;
            }
        }
    }

    /// <summary>
    /// Handler for engineDamaged. engineIndex is ignored, so there is one indicator per damage type
    /// for all engines, and the latest event sets it.
    /// </summary>
    public void SetFailureButtonState(TGEngineDamageManager.EngineDamageTypes damageType, int engineIndex, bool state)
    {
        switch (damageType)
        {
            case TGEngineDamageManager.EngineDamageTypes.Fire:
                failureButtons.engineFire.selectOn.SetActive(state);
                break;
            case TGEngineDamageManager.EngineDamageTypes.Damage:
                failureButtons.engineDamage.selectOn.SetActive(state);
                break;
            case TGEngineDamageManager.EngineDamageTypes.OilLeak:
                failureButtons.oilLeak.selectOn.SetActive(state);
                break;
            case TGEngineDamageManager.EngineDamageTypes.PistonFailure:
                failureButtons.pistonFailure.selectOn.SetActive(state);
                break;
            default:
                break;
        }
    }

    public void SetFailureButtonInteractable(TGEngineDamageManager.EngineDamageTypes damageType, bool interactable)
    {
        switch (damageType)
        {
            case TGEngineDamageManager.EngineDamageTypes.Fire:
                failureButtons.engineFire.interactable = interactable;
                break;
            case TGEngineDamageManager.EngineDamageTypes.Damage:
                failureButtons.engineDamage.interactable = interactable;
                break;
            case TGEngineDamageManager.EngineDamageTypes.OilLeak:
                failureButtons.oilLeak.interactable = interactable;
                break;
            case TGEngineDamageManager.EngineDamageTypes.PistonFailure:
                failureButtons.pistonFailure.interactable = interactable;
                break;
            default:
                break;
        }
    }

    /// <summary>
    /// Rebuilds the references from a fixed hierarchy path and the button GameObject names. Each
    /// matched button needs children named BkgSelecao and BkgSelecaoOn. Buttons with other names
    /// are ignored, and names not found leave their entries null. The method can also be run from
    /// the Inspector context menu.
    /// </summary>
    [ContextMenu("ResetFailureBtnRefs")]
    void ResetFailureBtnRefs()
    {
        failureButtons = new FailureButtonRefs();

        Button[] failureBtns = transform.Find("Bkg/SCREEN PAUSE/Background/SimulationPaused/Failures").GetComponentsInChildren<Button>();
        for (int i = 0; i < failureBtns.Length; i += 1)
        {
            switch (failureBtns[i].gameObject.name)
            {
                case "Oil Leak":
                    failureButtons.oilLeak = new FailureButton();
                    failureButtons.oilLeak.button = failureBtns[i];
                    failureButtons.oilLeak.selectBkg = failureBtns[i].transform.Find("BkgSelecao").GetComponent<Image>();
                    failureButtons.oilLeak.selectOn = failureBtns[i].transform.Find("BkgSelecaoOn").gameObject;
                    break;

                case "Piston Failure":
                    failureButtons.pistonFailure = new FailureButton();
                    failureButtons.pistonFailure.button = failureBtns[i];
                    failureButtons.pistonFailure.selectBkg = failureBtns[i].transform.Find("BkgSelecao").GetComponent<Image>();
                    failureButtons.pistonFailure.selectOn = failureBtns[i].transform.Find("BkgSelecaoOn").gameObject;
                    break;

                case "Engine Fire":
                    failureButtons.engineFire = new FailureButton();
                    failureButtons.engineFire.button = failureBtns[i];
                    failureButtons.engineFire.selectBkg = failureBtns[i].transform.Find("BkgSelecao").GetComponent<Image>();
                    failureButtons.engineFire.selectOn = failureBtns[i].transform.Find("BkgSelecaoOn").gameObject;
                    break;

                case "Engine Damage":
                    failureButtons.engineDamage = new FailureButton();
                    failureButtons.engineDamage.button = failureBtns[i];
                    failureButtons.engineDamage.selectBkg = failureBtns[i].transform.Find("BkgSelecao").GetComponent<Image>();
                    failureButtons.engineDamage.selectOn = failureBtns[i].transform.Find("BkgSelecaoOn").gameObject;
                    break;
                default:
                    break;
            }
        }
    }

    public void PlayBestMoments()
    {
        MenuAudioManager.playClickSound();

        TGAnalyticsManager.SendAnalyticEventReplay(1);
        GameManager.instance.aircraft.aircraftReplayManager.PlayReplayTakes(GameManager.WorldOffset, gameObject);

        // Resumes right after the replay starts, so the replay runs unpaused.
        onResume();
    }
}
