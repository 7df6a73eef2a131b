/*
 * Keeps one networked aircraft in step over Photon. On the owning client, Initialize stores the
 * local aircraft in static fields, broadcasts ConfigNewPlayer and subscribes to instrument events,
 * and each event is relayed to all clients as an RPC; OnPhotonSerializeView then streams pose,
 * engine RPM and control inputs. On every other client the same component reads that stream and
 * interpolates its own transform in Update. Once the local player comes within range, it spawns a
 * locally simulated "_AI" aircraft that follows this transform and applies the relayed states. A
 * nested HUDUserName draws a screen label, and OnDestroy hands the copy to ToDestroyAircraftOnly
 * for delayed cleanup.
 */
using Photon;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class PlayerMutiplayerController : Photon.MonoBehaviour
{
    private Transform myTransform;
    /// <summary>
    /// Shared by every instance on this client but set only by the owning instance in Initialize;
    /// remote instances read it for the proximity check and the HUD distance.
    /// </summary>
    public static Transform MyPlayerTransform = null;

    /// <summary>
    /// On remote instances these hold the last received surface inputs, which Update then blends
    /// with the copy's current input.
    /// </summary>
    private float CorrectedAileronInput;
    private float CorrectedElevatorInput;
    private float CorrectedRudderInput;
    /// <summary>
    /// Reset in OnEnable so that the first packet after enabling snaps the pose instead of blending
    /// toward it.
    /// </summary>
    private bool firstTake;
    public string AircraftPathName;
    public int MyLivery;

    public string userName;
    public GameObject AIInstantiatedGameobject;
    /// <summary>
    /// Set by ConfigNewPlayer; Update waits for it because spawning the copy needs AircraftPathName
    /// and MyLivery.
    /// </summary>
    private bool Configured = false;
    private TGAircraft AIInstantiatedAircraft;
    public static TGAircraft PlayerTgAircraft;
    /// <summary>
    /// Static, so OnPhotonSerializeView on every instance of this client skips both writing and
    /// reading until the local player has initialized.
    /// </summary>
    public static bool Initialized;
    
    /// <summary>
    /// Looked up from "GAME_UI" once, then reused by every instance as the parent of HUD labels.
    /// </summary>
    public static RectTransform userNameParent;
    public HUDUserName hudUserName;
    public static string MyAircraftName;
    public static int MyLiveryIndex;
    public static string MyAircraftTitle;
    public static int MyFlagIndex;
    /// <summary>
    /// The owning instance's view; every instrument-event relay sends through it.
    /// </summary>
    public static PhotonView myPhotonView;

    void OnEnable()
    {
        myTransform = transform;
        firstTake = true;
    }

    /// <summary>
    /// On non-owner instances this only caches the transform and the HUD parent; everything after
    /// the isMine check runs for the local player alone.
    /// </summary>
    public void Initialize(string AircraftName, int AicraftLivery, Transform AircraftTransform, TGAircraft tgaircraft)
    {
        myTransform = transform;
        if (userNameParent == null)
        {
            userNameParent = GameObject.Find("GAME_UI").GetComponent<RectTransform>();
        }
        if (photonView.isMine)
        {
            PlayerTgAircraft = tgaircraft;
            myPhotonView = PhotonView.Get(this);
            MyLiveryIndex = AicraftLivery;
            MyAircraftName = AircraftName;
            MyAircraftTitle = PlayerTgAircraft.aircraftConfig.title;
            // PlayerPrefs.GetInt returns 0 when the key was never saved, so flag index 0 is sent
            // by default.
            MyFlagIndex = PlayerPrefs.GetInt(CountryFlagManager.PLAYER_PREF_FLAG);
            MyPlayerTransform = AircraftTransform;
            // is my player initialize new player
            myPhotonView.RPC("ConfigNewPlayer", PhotonTargets.All, AircraftName, AicraftLivery, TGTools.Social.GetUserName(), MyAircraftTitle, MyFlagIndex);
            // Set after the RPC is queued; from here on, every instance's serialize callback
            // starts sending or receiving.
            Initialized = true;
            // Must follow the PlayerTgAircraft assignment, because the subscriptions go through
            // that static field.
            EnableDelegates();
        }
    }

    /// <summary>
    /// Each instrument event is forwarded as an RPC of the same meaning. Delegate removal matches
    /// the target instance, so DisableDelegates on a non-owner instance removes nothing.
    /// </summary>
    private void EnableDelegates()
    {
        PlayerTgAircraft.instrumentsManager.lightStateChanged += OnLightStateChanged;
        PlayerTgAircraft.instrumentsManager.landingGearStateChanged += OnGearStateChanged;
        PlayerTgAircraft.instrumentsManager.flapStateChanged += OnFlapStateChanged;
        PlayerTgAircraft.instrumentsManager.engineStateChanged += OnEngineStateChanged;
        PlayerTgAircraft.instrumentsManager.spoilerStateChanged += OnSpoilerStateChanged;
        PlayerTgAircraft.instrumentsManager.aircraftDestroyed += OnAirplaneDestroyedStateChanged;
        PlayerTgAircraft.instrumentsManager.engineDamaged += OnEngineDamaged;
    }

    private void DisableDelegates()
    {
        PlayerTgAircraft.instrumentsManager.lightStateChanged -= OnLightStateChanged;
        PlayerTgAircraft.instrumentsManager.landingGearStateChanged -= OnGearStateChanged;
        PlayerTgAircraft.instrumentsManager.flapStateChanged -= OnFlapStateChanged;
        PlayerTgAircraft.instrumentsManager.engineStateChanged -= OnEngineStateChanged;
        PlayerTgAircraft.instrumentsManager.spoilerStateChanged -= OnSpoilerStateChanged;
        PlayerTgAircraft.instrumentsManager.aircraftDestroyed -= OnAirplaneDestroyedStateChanged;
        PlayerTgAircraft.instrumentsManager.engineDamaged -= OnEngineDamaged;
    }

    /// <summary>
    /// The name argument is dropped; only the light type and state go over the network.
    /// </summary>
    private void OnLightStateChanged(TGAircraftLight.LightTypes lightType, bool state, string UselessName)
    {
        myPhotonView.RPC("LightStateChanged", PhotonTargets.All, lightType, state);
    }

    /// <summary>
    /// The full enum is sent, and receivers reduce it to down or up.
    /// </summary>
    private void OnGearStateChanged(TGLandingGear.TGLandingGearState gearState, int gearIndex)
    {
        myPhotonView.RPC("GearStateChanged", PhotonTargets.All, gearState, gearIndex);
    }

    private void OnFlapStateChanged(int pos, string uselessName)
    {
        myPhotonView.RPC("FlapStateChanged", PhotonTargets.All, pos);
    }

    private void OnEngineStateChanged(TGEngine.EngineStateEnum engineState, int engineindex)
    {
        myPhotonView.RPC("EngineStateChanged", PhotonTargets.All, engineState, engineindex);
    }

    private void OnSpoilerStateChanged(bool state, string uselessName)
    {
        myPhotonView.RPC("SpoilerStateChanged", PhotonTargets.All, state);
    }

    private void OnAirplaneDestroyedStateChanged(bool destroyed)
    {
        myPhotonView.RPC("AirplaneStateChanged", PhotonTargets.All, destroyed);
    }

    private void OnEngineDamaged(TGEngineDamageManager.EngineDamageTypes damageTypes, int engineIndex, bool damaged)
    {
        myPhotonView.RPC("EngineDamageStateChanged", PhotonTargets.All, damageTypes, engineIndex, damaged);
    }


    /// <summary>
    /// Unlike the other RPC handlers, this one does not check isActiveAndEnabled, so light changes
    /// still reach a deactivated copy.
    /// </summary>
    [PunRPC]
    void LightStateChanged(TGAircraftLight.LightTypes LightType, bool State)
    {
        // "All" reaches this client's own view too, which has no copy; a remote copy exists only once near.
        if (AIInstantiatedAircraft == null)
        {
            return;
        }
        AIInstantiatedAircraft.instrumentsManager.SetLightState(LightType, State);
    }

    [PunRPC]
    void GearStateChanged(TGLandingGear.TGLandingGearState GearState, int GearIndex)
    {
        // RPCs that arrive while the copy is missing or inactive are dropped, not queued; a copy
        // spawned later keeps its defaults until the next change.
        if (AIInstantiatedAircraft == null || !AIInstantiatedAircraft.isActiveAndEnabled)
        {
            return;
        }
        // OPEN and OPENING both mean gear down (true); every other state gives false.
        AIInstantiatedAircraft.instrumentsManager.SetGearState(GearState == TGLandingGear.TGLandingGearState.OPEN || GearState == TGLandingGear.TGLandingGearState.OPENING);
    }

    [PunRPC]
    void FlapStateChanged(int Pos)
    {
        if (AIInstantiatedAircraft == null || !AIInstantiatedAircraft.isActiveAndEnabled)
        {
            return;
        }

        AIInstantiatedAircraft.instrumentsManager.SetFlapPosition(Pos);
    }

    [PunRPC]
    void EngineStateChanged(TGEngine.EngineStateEnum EngineState, int EngineIndex)
    {
        if (AIInstantiatedAircraft == null || !AIInstantiatedAircraft.isActiveAndEnabled)
        {
            return;
        }

        // STARTING counts as running, so a starting engine already shows as on.
        AIInstantiatedAircraft.instrumentsManager.SetEngineState(EngineIndex, EngineState == TGEngine.EngineStateEnum.RUNNING || EngineState == TGEngine.EngineStateEnum.STARTING);
    }

    [PunRPC]
    void SpoilerStateChanged(bool State)
    {
        if (AIInstantiatedAircraft == null || !AIInstantiatedAircraft.isActiveAndEnabled)
        {
            return;
        }

        AIInstantiatedAircraft.instrumentsManager.SetSpoilerState(State);
    }

    [PunRPC]
    void AirplaneStateChanged(bool destroyed)
    {
        if (AIInstantiatedAircraft == null || !AIInstantiatedAircraft.isActiveAndEnabled)
        {
            return;
        }

        // Passes along the received destroyed flag together with this client's world offset.
        AIInstantiatedAircraft.CrashAirplane(GameManager.WorldOffset, destroyed, true);
    }

    [PunRPC]
    void EngineDamageStateChanged(TGEngineDamageManager.EngineDamageTypes DamageTypes, int EngineIndex, bool EngineState)
    {
        if (AIInstantiatedAircraft == null || !AIInstantiatedAircraft.isActiveAndEnabled)
        {
            return;
        }

        AIInstantiatedAircraft.damageManager.SetEngineDamage(EngineIndex, EngineState, false);
    }

    /// <summary>
    /// Runs on every client, the sender included, because it is sent to PhotonTargets.All.
    /// </summary>
    [PunRPC]
    void ConfigNewPlayer(string airplaneName, int livery, string userName, string airplaneTitle, int flagIndex)
    {
        if (string.IsNullOrEmpty(userName))
        {
            // Random.Range with int bounds excludes the maximum, so N runs from 0 to 999. Each
            // client draws its own number, so the fallback name can differ between clients.
            userName = "Player " + Random.Range(0, 1000);
        }

        AircraftPathName = airplaneName;
        MyLivery = livery;
        Configured = true;
        this.userName = userName;
        // The owner draws no label for itself.
        if (!photonView.isMine)
        {
            hudUserName = new HUDUserName(myTransform, userName, airplaneTitle, flagIndex, userNameParent, Camera.main);
        }
    }
    
    /// <summary>
    /// The write order (position, rotation, RPM, aileron, elevator, rudder) must match the read
    /// order below.
    /// </summary>
    void OnPhotonSerializeView(PhotonStream stream, PhotonMessageInfo info)
    {
        if (!Initialized)
        {
            return;
        }

        if (stream.isWriting)
        {
            if (MyPlayerTransform != null)
            {
                //We own this player: send the others our data
                stream.SendNext(MyPlayerTransform.position - GameManager.WorldOffset);
                stream.SendNext(MyPlayerTransform.rotation);
                stream.SendNext(PlayerTgAircraft.instrumentsManager.GetEngineRPM());
                stream.SendNext(PlayerTgAircraft.inputManager.GetInput(TGControllerSurface.AILERON));
                stream.SendNext(PlayerTgAircraft.inputManager.GetInput(TGControllerSurface.ELEVATOR));
                stream.SendNext(PlayerTgAircraft.inputManager.GetInput(TGControllerSurface.RUDDER));
            }
        }
        else
        {
            //Network player, receive data
            sendInterval = 1f / PhotonNetwork.sendRateOnSerialize;
            elapsedTime = 0f;

            // The old target becomes the start point, so Update can glide from the previous packet
            // to the new one over one interval.
            prevPos = correctPlayerPos;
            correctPlayerPos = (Vector3)stream.ReceiveNext();
            correctPlayerRot = (Quaternion)stream.ReceiveNext();

            // Without a copy, the RPM and input values are not read from the stream.
            if (AIInstantiatedAircraft != null)
            {
                AIInstantiatedAircraft.SetEngineRPMs((float)stream.ReceiveNext());
                CorrectedAileronInput = (float)stream.ReceiveNext();
                CorrectedElevatorInput = (float)stream.ReceiveNext();
                CorrectedRudderInput = (float)stream.ReceiveNext();
            }

            // The first packet places the transform directly, with no blending.
            if (firstTake)
            {
                firstTake = false;

                myTransform.position = correctPlayerPos;
                myTransform.rotation = correctPlayerRot;
                if (AIInstantiatedAircraft != null)
                {
                    AIInstantiatedAircraft.aircraftTransform.position = correctPlayerPos;
                    AIInstantiatedAircraft.aircraftTransform.rotation = correctPlayerRot;
                }
            }
        }
    }

    /// <summary>
    /// deltaTime is cached once per frame. myPosition is the smoothed pose, kept relative to
    /// WorldOffset.
    /// </summary>
    float deltaTime;
    float sendInterval;
    float elapsedTime;
    Vector3 prevPos;
    Vector3 myPosition;

    void Update()
    {
        // Only non-owner instances simulate, and only while connected.
        if (!photonView.isMine && PhotonNetwork.connected)
        {
            deltaTime = Time.deltaTime;

            if (Configured)
            {
                // The proximity check runs first, so a copy spawned this frame is updated in the
                // same frame.
                CheckProximity();
                if (DoAIInstantiatedAircraftUpdate)
                {
                    AIInstantiatedAircraft.UpdateCustom(deltaTime, GameManager.WorldOffset);
                }
            }

            // Unscaled time keeps the interpolation on wall-clock time, matching packet arrival,
            // even when timeScale changes.
            elapsedTime += Time.unscaledDeltaTime;

            Vector3 expectedPosition;
            // Example: with an interval of 0.1 s and elapsed 0.05 s, the target is halfway between
            // prevPos and correctPlayerPos. From 0.1 s on, it holds the latest target until the
            // next packet; nothing is extrapolated.
            if (elapsedTime >= sendInterval)
            {
                expectedPosition = correctPlayerPos;
            }
            else
            {
                expectedPosition = Vector3.Lerp(prevPos, correctPlayerPos, elapsedTime / sendInterval);
            }

            // A second smoothing step closes 10 × deltaTime of the remaining gap each frame, about
            // 17% at 60 fps. Below 10 fps, Lerp clamps t to 1, so the position jumps to the
            // target.
            myPosition = Vector3.Lerp(myPosition, expectedPosition, Time.deltaTime * 10);
            myTransform.position = myPosition + GameManager.WorldOffset;
            myTransform.rotation = Quaternion.Lerp(myTransform.rotation, correctPlayerRot, deltaTime * 10);

            // With no active copy, only this transform is moved.
            if (!DoAIInstantiatedAircraftUpdate)
            {
                return;
            }

            // Example: current input 0, received 0.5, deltaTime 0.02 give t = 0.2, so 0.1 is
            // applied and stored back into the field.
            CorrectedAileronInput = Mathf.Lerp(AIInstantiatedAircraft.inputManager.GetInput(TGControllerSurface.AILERON), CorrectedAileronInput, deltaTime * 10);
            CorrectedElevatorInput = Mathf.Lerp(AIInstantiatedAircraft.inputManager.GetInput(TGControllerSurface.ELEVATOR), CorrectedElevatorInput, deltaTime * 10);
            CorrectedRudderInput = Mathf.Lerp(AIInstantiatedAircraft.inputManager.GetInput(TGControllerSurface.RUDDER), CorrectedRudderInput, deltaTime * 10);

            AIInstantiatedAircraft.inputManager.SetInput(TGControllerSurface.AILERON, CorrectedAileronInput, true);
            AIInstantiatedAircraft.inputManager.SetInput(TGControllerSurface.ELEVATOR, CorrectedElevatorInput, true);
            AIInstantiatedAircraft.inputManager.SetInput(TGControllerSurface.RUDDER, CorrectedRudderInput, true);
            if (AIInstantiatedAircraft != null)
            {
                hudUserName.Update();
                // The copy's transform is set from this transform every frame.
                AIInstantiatedAircraft.aircraftTransform.position = myTransform.position;
                AIInstantiatedAircraft.aircraftTransform.rotation = myTransform.rotation;
            }
        }
    }

    /// <summary>
    /// CheckNearTimer builds up frame time so that CheckProximity does real work only once more
    /// than 2 s have passed. SpawnDistance is compared against the world distance to the local
    /// player.
    /// </summary>
    private float CheckNearTimer = 0f;

    private const float Delay = 2;
    private const float SpawnDistance = 10000;

    /// <summary>
    /// There are three outcomes. Near with no copy spawns one; near with an inactive copy
    /// reactivates it; far with a copy deactivates it. The copy is never destroyed here, so it is
    /// reused later.
    /// </summary>
    private void CheckProximity()
    {
        CheckNearTimer += Time.deltaTime;
        if (CheckNearTimer > Delay)
        {
            // MyPlayerTransform is not null-checked here, so this relies on the local player being
            // initialized first.
            if (Vector3.Distance(MyPlayerTransform.position, myTransform.position) < SpawnDistance)
            {
                if (AIInstantiatedGameobject == null)
                {
                    // The prefab is loaded from Resources at the path from ConfigNewPlayer plus
                    // "_AI".
                    AIInstantiatedGameobject = Instantiate(Resources.Load<GameObject>(AircraftPathName + "_AI"));
                    AIInstantiatedAircraft = AIInstantiatedGameobject.GetComponent<TGAircraft>();//get its ai aircraft

                    AIInstantiatedAircraft.StartCustom(false);//init it
                    // The copy is registered in the scene-wide list; ToDestroyAircraftOnly removes
                    // it again.
                    GameManager.instance.allAircraftsOnScene.Add(AIInstantiatedAircraft);//add it to the list
                    AIInstantiatedAircraft.SetVolumes(GameManager.MaxAircraftVolume, GameManager.MaxAircraftVolume);

                    // This zero pose is overwritten by Update on the next frame, which copies this
                    // transform's pose.
                    AIInstantiatedAircraft.aircraftTransform.localPosition = Vector3.zero;//set its position to the player relative to the player script
                    AIInstantiatedAircraft.aircraftTransform.localRotation = Quaternion.Euler(Vector3.zero);//its rotation

                    // Applies the livery index received in ConfigNewPlayer.
                    AIInstantiatedAircraft.aircraftConfig.LoadTexture(MyLivery, false, false, AIInstantiatedAircraft.isHelicopter);//load correct livery

                    // From now on, Update drives the copy's simulation, inputs and label.
                    DoAIInstantiatedAircraftUpdate = true;
                }
                else if (!AIInstantiatedGameobject.activeSelf)
                {
                    AIInstantiatedGameobject.SetActive(true);
                    DoAIInstantiatedAircraftUpdate = true;
                }
            }
            else
            {
                if (AIInstantiatedGameobject != null)
                {
                    // Deactivating rather than destroying keeps the loaded livery and the copy's
                    // state for when the player comes back within range.
                    AIInstantiatedGameobject.SetActive(false);
                    DoAIInstantiatedAircraftUpdate = false;
                }
            }
            // The timer resets after every check, whether near or far.
            CheckNearTimer = 0;
        }
    }

    /// <summary>
    /// If the copy is still intact it is crashed first. Both branches attach ToDestroyAircraftOnly
    /// to the copy's own GameObject, so cleanup continues after this component is gone.
    /// </summary>
    void OnDestroy()
    {
        DisableDelegates();
        if (AIInstantiatedAircraft != null)
        {
            if (!AIInstantiatedAircraft.destroyed)
            {
                AIInstantiatedAircraft.CrashAirplane(GameManager.WorldOffset, true, false);
                var auxiliar = AIInstantiatedGameobject.AddComponent<ToDestroyAircraftOnly>();
                auxiliar.aircraft = AIInstantiatedAircraft;
                auxiliar.userName = hudUserName;
            }
            else
            {
                var auxiliar = AIInstantiatedGameobject.AddComponent<ToDestroyAircraftOnly>();
                auxiliar.aircraft = AIInstantiatedAircraft;
                auxiliar.userName = hudUserName;
            }
        }
    }

    /// <summary>
    /// On Start, this unregisters the aircraft, destroys its GameObject after 5 s and the HUD label
    /// after 1 s.
    /// </summary>
    public class ToDestroyAircraftOnly : UnityEngine.MonoBehaviour
    {
        public HUDUserName userName;
        public TGAircraft aircraft;

        void Start()
        {
            GameManager.instance.allAircraftsOnScene.Remove(aircraft);
            Destroy(gameObject, 5);
            userName.Destroy(1);
        }
    }

    /// <summary>
    /// A plain serializable class, not a component. It owns the label GameObject it creates, and
    /// its Update has to be called by its owner every frame.
    /// </summary>
    [System.Serializable]
    public class HUDUserName
    {
        private enum HudInfoType
        {
            /// <summary>
            /// Length is only a count used to wrap the cycle and is never displayed. The cycle
            /// order is name, aircraft, distance, altitude.
            /// </summary>
            PlayerName, AircraftName, Distance, Altitude, Length

        }

        private string userName, aircraftName;
        private float distance, altitude;

        private Transform transform;
        private TextMeshProUGUI text;
        private RectTransform rectTransform;
        private GameObject gameObject;
        private Camera camera;
        private Vector2 sizeDelta;
        private Image flagImg;
        private const string prefab = "HUDUserName";
    
        public HUDUserName(Transform transform, string userName, string aicraftName, int userFlag, RectTransform parentHUD, Camera mainCam)
        {
            gameObject = Instantiate((GameObject)Resources.Load(prefab));
            gameObject.name = "HUDUserName - " + userName;
            aircraftName = aicraftName.ToUpper();
            rectTransform = gameObject.GetComponent<RectTransform>();
            // Passing false keeps the prefab's local layout. SetAsFirstSibling makes the label
            // render first, so other GAME_UI elements draw over it.
            rectTransform.SetParent(parentHUD, false);
            rectTransform.SetAsFirstSibling();
            // The size is taken once and used as the off-screen margin in Update.
            sizeDelta = rectTransform.sizeDelta;
            this.userName = userName.ToUpper();
            this.transform = transform;
            camera = mainCam;
            text = gameObject.GetComponent<TextMeshProUGUI>();
            flagImg = gameObject.GetComponentInChildren<Image>();

            // The flag sheet is loaded on every construction. A missing sheet or an out-of-range
            // index leaves the prefab's own sprite.
            Sprite[] flags = Resources.LoadAll<Sprite>("FlagSprites/flags");
            if (flags != null && userFlag >= 0 && userFlag < flags.Length)
            {
                flagImg.sprite = flags[userFlag];
            }
        }

        /// <summary>
        /// TimeToCalculate limits distance and altitude text updates to every 0.5 s. IsHidden
        /// starts false, so the first Hide does take effect.
        /// </summary>
        private float TimeToCalculate;
        private const float DelayToCalculate = 0.5f;
        private bool IsHidden;

        public void Update()
        {
            Vector3 worldToScreenPoint = camera.WorldToScreenPoint(transform.position);
            // The label shows when the point is in front of the camera and within the screen
            // widened by half the label size. Example: a label 100 wide on a 1920-wide screen
            // stays visible for x from -50 to 1970.
            if (worldToScreenPoint.z > 0 && !(worldToScreenPoint.x < -(sizeDelta.x / 2)) && !(worldToScreenPoint.x > Screen.width + (sizeDelta.x / 2)) && !(worldToScreenPoint.y < -(sizeDelta.y / 2)) && !(worldToScreenPoint.y > Screen.height + (sizeDelta.y / 2)))
            {
                // The anchored position is measured from the parent's centre. Screen.width / 2
                // uses integer division, so 1919 gives 959.
                rectTransform.anchoredPosition = (new Vector2(worldToScreenPoint.x - Screen.width / 2, worldToScreenPoint.y - Screen.height / 2));
                switch (hudInfoType)
                {
                    case HudInfoType.PlayerName:
                        PlayerNameMethod();
                        break;
                    case HudInfoType.Distance:
                        CalculateDistance();
                        break;
                    case HudInfoType.AircraftName:
                        AircraftNameMethod();
                        break;
                    case HudInfoType.Altitude:
                        CalculateHeight();
                        break;
                }

                // The rotation timer only advances while the label is visible.
                TimeToChangeInfo += Time.deltaTime;

                if (TimeToChangeInfo > DelayToChangeInfo)
                {
                    TimeToChangeInfo = 0;
                    // Priming the timer with the full delay means the next distance or altitude
                    // step exceeds 0.5 s on its first frame and shows text at once.
                    TimeToCalculate = DelayToCalculate;
                    // Adding 1 moves to the next enum value; reaching the Length sentinel wraps
                    // back to PlayerName.
                    hudInfoType += 1;
                    if (hudInfoType == HudInfoType.Length)
                    {
                        hudInfoType = HudInfoType.PlayerName;
                    }

                }

            }
            else
            {
                Hide();
            }
        }

        private void CalculateHeight()
        {
            TimeToCalculate += Time.deltaTime;

            if (TimeToCalculate > DelayToCalculate)
            {
                TimeToCalculate = 0;
                bool isMetric = GameManager.MenuConfigs.MesurementSystem == GameManager.MenuConfiguration.MeasurementSystems.Metric;

                // This is the raw world y of the followed transform; WorldOffset is not
                // subtracted.
                altitude = transform.position.y;

                if (isMetric)
                {
                    Show("ALTITUDE: " + altitude.ToString("0") + " m");
                }
                else
                {
                    Show("ALTITUDE: " + (altitude * TGConversions.MetersToFeet).ToString("0") + " ft");
                }
            }
        }

        private float TimeToChangeInfo;
        private const float DelayToChangeInfo = 3f;

        private HudInfoType hudInfoType;

        private void AircraftNameMethod()
        {
            Show(aircraftName);
        }

        private void PlayerNameMethod()
        {
            Show(userName);
        }

        private void CalculateDistance()
        {
            TimeToCalculate += Time.deltaTime;

            if (TimeToCalculate > DelayToCalculate)
            {
                TimeToCalculate = 0;
                distance = Vector3.Distance(transform.position, MyPlayerTransform.position);

                bool isMetric = GameManager.MenuConfigs.MesurementSystem == GameManager.MenuConfiguration.MeasurementSystems.Metric;
                // Example: 2500 gives "2.50 km" in metric. Imperial scales the kilometre figure by
                // KmhToMph. At 1000 or below, whole metres or feet are shown.
                if (distance > 1000)
                {


                    if (isMetric)
                    {
                        Show("DISTANCE: " + (distance / 1000).ToString("0.00") + " km");
                    }
                    else
                    {
                        Show("DISTANCE: " + ((distance / 1000) * TGConversions.KmhToMph).ToString("0.00") + " mi");
                    }
                }
                else
                {
                    if (isMetric)
                    {
                        Show("DISTANCE: " + (distance).ToString("0") + " m");
                    }
                    else
                    {
                        Show("DISTANCE: " + ((distance) * TGConversions.MetersToFeet).ToString("0") + " ft");
                    }
                }
            }
        }
    
        /// <summary>
        /// The flag is re-enabled only on the change from hidden to shown.
        /// </summary>
        public void Show(string text)
        {
            if (IsHidden)
            {
                flagImg.enabled = true;
                IsHidden = false;
            }
            this.text.text = text;
        }

        /// <summary>
        /// Clears the text and hides the flag once; further calls do nothing until Show runs again.
        /// </summary>
        public void Hide()
        {
            if (!IsHidden)
            {
                text.text = string.Empty;
                IsHidden = true;
                flagImg.enabled = false;
            }
        }

        /// <summary>
        /// Uses Unity's delayed destroy; the default of 0 destroys the label at the end of the
        /// frame.
        /// </summary>
        public void Destroy(float time = 0)
        {
            if (gameObject != null)
            {
                Object.Destroy(gameObject, time);
            }
        }
    }

    /// <summary>
    /// True only while the copy exists and is active; only CheckProximity sets it.
    /// </summary>
    private bool DoAIInstantiatedAircraftUpdate = false;

    /// <summary>
    /// The last received target pose, relative to WorldOffset; it stays at zero and identity until
    /// the first packet arrives.
    /// </summary>
    private Vector3 correctPlayerPos = Vector3.zero;
    private Quaternion correctPlayerRot = Quaternion.identity;
}
