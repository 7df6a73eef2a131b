/*
 * Sets up and runs a flight scene. Awake reads PlayerPrefs to choose the aircraft, city, livery
 * and mission, then spawns them from Resources. It also applies fuel, payload, weather and time of
 * day from MenuConfigs, builds the camera list and wires up the HUD. After that, Update,
 * FixedUpdate and LateUpdate drive the aircraft and UI every frame. A planar world offset keeps
 * the player near the scene origin: once the aircraft is more than 1000 units away horizontally,
 * the terrain is shifted, each listed aircraft is moved back, and subscribers are notified. Static
 * state is reset in Awake and OnDestroy so each scene load starts fresh; the class also keeps
 * flight-time totals in PlayerPrefs, builds mission keys from menu buttons and fades aircraft
 * audio.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;

public class GameManager : MonoBehaviour {

	public const float OFFSET_DISTANCE = 1000;
	public  const float AUTOSAVE_PERIOD = 60; //Seconds
	public static float MaxAircraftVolume = 1;
	/// <summary>
	/// Set in Awake and read by the static position helpers and the WorldOffset setter, which need
	/// all three transforms to be non-null.
	/// </summary>
	public static Transform AircraftTransform = null;
	public static Transform MainCamTransform = null;
	public static Transform TerrainTransform = null;

	public HUDManager aircraftUI;
	public HUDJoystick joystickUI;
	public TGAircraft aircraft;
	public TGCameraManager cameraManager = null;
	public LayerMask airplaneCameraLayerMask, cockpitCameraLayerMask, clearCameraLayerMask;
	public MultiplayerManager multiplayerManager;
	public GameObject multiplayerPlayerObj;
	/// <summary>
	/// Every aircraft that must follow world recentering and audio fades; Awake adds the spawned
	/// player aircraft here.
	/// </summary>
	public List<TGAircraft> allAircraftsOnScene = new List<TGAircraft>();
	/// <summary>
	/// Scene position of the terrain. It is also the amount subtracted from scene positions to get
	/// world positions, so world = scene - worldOffset.
	/// </summary>
	private static Vector3 worldOffset = Vector3.zero;
	private static Vector3 prevWorldOffset = Vector3.zero;
	public static Vector3 PrevWorldOffset { get { return prevWorldOffset; } }
	public static Vector3 WorldOffset
	{
		get
		{
			return worldOffset;
		}
		set
		{
			value.y = 0;//always planar
			if(value != worldOffset)
			{
				prevWorldOffset = worldOffset;
				worldOffset = value;
				TerrainTransform.position = WorldOffset;
				// The player aircraft keeps its height but goes back to x = z = 0. Each listed
				// aircraft is shifted by the opposite of its old x and z. Example: the aircraft at
				// scene (1200, 300, 0) ends at (0, 300, 0), and the others move by (-1200, 0, 0).
				Vector3 newAircraftPosition = new Vector3(0, AircraftTransform.position.y, 0);
				Vector3 difPosition = new Vector3(-AircraftTransform.position.x, 0, -AircraftTransform.position.z);
				for (int i = 0; i < instance.allAircraftsOnScene.Count; i++)
				{
					instance.allAircraftsOnScene[i].OffsetMoved(difPosition);
				}
				AircraftTransform.position = newAircraftPosition;
				// Subscribers receive the new offset after the terrain and the aircraft have been
				// moved.
				if (OnWorldOffsetChanged != null)
					OnWorldOffsetChanged(WorldOffset);
			}
		}
	}
	/// <summary>
	/// World positions stay the same when the origin is shifted, so code that compares positions
	/// across recentering should use these.
	/// </summary>
	public static Vector3 AircraftPosition { get { return AircraftTransform.position - WorldOffset; } }
	public static Vector3 MainCamPosition { get { return MainCamTransform.position - WorldOffset; } }

	public static GameManager instance;
	[HideInInspector] public string gameMode;
	private string airplaneName;
	private string scenarioName;
	[HideInInspector] public string missionPrefabName;

	public TOD_RainManager rainManager;

	private GameObject airplane;
	[HideInInspector] public bool explodedOutsideMap = false;

	public delegate void onWorldOffsetChanged(Vector3 worldOffset);
	public static onWorldOffsetChanged OnWorldOffsetChanged;

	public static MenuConfiguration MenuConfigs = new MenuConfiguration();
	public static bool SceneLoadCompleted = false;
	public static bool FirstAccelerometerPlay = true;

	private TGSay tgSay;

	/// <summary>
	/// Missions report Mission.MissionTime. Other modes report scaled seconds accumulated in
	/// Update, which stop counting once the aircraft is destroyed.
	/// </summary>
	public static float FlightTime
	{
		get
		{
			if (PlayerPrefs.GetString ("GAME_MODE", "FREEFLIGHT") == "MISSION")
				return Mission.MissionTime;
			else
				return instance.flightTime;
		}
	}
	/// <summary>
	/// Creates the TGSay prefab from Resources on first use and reuses it afterwards. Returns null
	/// when no GameManager exists.
	/// </summary>
	public static TGSay TgSay
	{
		get
		{
			if (instance != null)
			{
				if (instance.tgSay == null)
				{
					var tgSayObject = (GameObject)GameObject.Instantiate (Resources.Load ("TGSayManager"));
					tgSayObject.name = "TGSay Manager";
					instance.tgSay = tgSayObject.GetComponent<TGSay> ();
				}

				return instance.tgSay;
			}
			return null;

		}
	}
	private HUDChatBox chatBox;
	/// <summary>
	/// Looks up the chat box lazily and caches it on the instance. It is looked up again while the
	/// cached value is still null.
	/// </summary>
	public static HUDChatBox ChatBox
	{
		get
		{
			if (instance != null)
			{
				if (instance.chatBox == null)
				{
					instance.chatBox = GameObject.FindObjectOfType<HUDChatBox>();

				}
				return instance.chatBox;
			}
			return null;
		}
	}
	bool updateFlightTime = true;
	/// <summary>
	/// The order matters. The aircraft and terrain must exist before their transforms are cached,
	/// and StartCustom must run before fuel, weight, cameras and the spawn pose are applied.
	/// </summary>
	void Awake()
	{
		SceneLoadCompleted = false;
		// After 30 seconds of scaled time, SceneLoadCompleted becomes true, whatever the actual
		// load progress is.
		StartCoroutine(AwaitSceneLoad(new WaitForSeconds(30)));
		instance = this;
		autoSaveTime = 0;
		// Clears handlers left over from a previous scene, because the event and the offset are
		// static.
		OnWorldOffsetChanged = null;
		worldOffset = Vector3.zero;
		rainManager = GameObject.FindObjectOfType<TOD_RainManager> ();
		Camera.main.farClipPlane = 15000;
		float[] cameraCullingLayerDistances = Camera.main.layerCullDistances;
		cameraCullingLayerDistances [9] = 10000; // PARTICLE
		cameraCullingLayerDistances [10] = 4500; // PARTICLE CLOSE
		cameraCullingLayerDistances [11] = 3000; // PARTICLE FAR
		Camera.main.layerCullDistances = cameraCullingLayerDistances;

		GameObject mission = null;
		int liveryID = 0;
		bool isCargo = false;
		// Spawning from PlayerPrefs happens only when no aircraft was assigned in the inspector.
		// Otherwise gameMode, scenarioName and airplaneName stay unset.
		if (aircraft == null)
		{
			gameMode = PlayerPrefs.GetString ("GAME_MODE", "FREEFLIGHT");
			if (gameMode == "MISSION")
			{
				missionPrefabName = PlayerPrefs.GetString ("MISSION_SELECTED_PREFAB");
				mission = (GameObject)Resources.Load ("Missions/" + missionPrefabName);
				// A mission's city comes from its prefab rather than from the free-flight
				// preference, so the mission prefab must carry a Mission component.
				scenarioName = mission.GetComponent<Mission> ().city;
			}
			else
				scenarioName = PlayerPrefs.GetString ("FREEFLIGHT_CITY", "lasvegas");

			if (gameMode == "MISSION")
				airplaneName = PlayerPrefs.GetString ("MISSION_AIRCRAFT");
			else
				airplaneName = PlayerPrefs.GetString ("MENU_FREE_FLIGHT_LAST_AIRCRAFT_SELECTED", "cessna_182");

			// Cargo aircraft use the base prefab name without "_f" and are marked as cargo; a mission
			// takes the first cargo livery, free flight the one the menu saved under the "_f" name.
			if (airplaneName.EndsWith ("_f"))          // Substituindo aviões de carga por cargueiros
			{
				airplaneName = airplaneName.Replace ("_f", string.Empty);
				isCargo = true;
			}
			else
				isCargo = false;
			
			airplane = (GameObject)GameObject.Instantiate (Resources.Load (airplaneName));
			aircraft = airplane.GetComponent<TGAircraft> ();
			allAircraftsOnScene.Add (aircraft);

			// The city prefab becomes the terrain that the world offset moves.
			var terrain = (GameObject)GameObject.Instantiate (Resources.Load ("Cities/" + scenarioName));   // Inserindo na cena os elementos da cidade.
			terrain.name = scenarioName;
			TerrainTransform = terrain.transform;
			// apenas a missao de carga usa o liveryID forcado
			liveryID = (gameMode == "MISSION" ? GetMissionLivery(isCargo, aircraft) : PlayerPrefs.GetInt("MENU_FREE_FLIGHT_LAST_LIVERY_OF_" + airplaneName + (isCargo ? "_f" : string.Empty), 0));
			aircraft.aircraftConfig.LoadTexture(liveryID, true, true, aircraft.isHelicopter);

			// The brakes stay held until the fade finishes, when RestoreAirplaneMovement
			// (subscribed in Start) releases them.
			aircraftUI.onBrakePress(true);

			if (aircraft == null)
			{
				aircraft = FindObjectOfType<TGAircraft> (); //assume que existe um aviao na cena caso nao consiga pegar o aviao pelo airplaneName da ResourceFolder.
				if (aircraft == null)
				{
					Debug.LogError ("Avião não encontrado.");
				}
			}
		}

		if (aircraftUI == null)
		{
			aircraftUI = FindObjectOfType<HUDManager> ();
		}
		if (joystickUI == null)
		{
			joystickUI = FindObjectOfType<HUDJoystick > ();
		}
		AircraftTransform = aircraft.transform;
		MainCamTransform = Camera.main.transform;
		aircraft.StartCustom (true);
		// StartCustom makes a new instruments manager, so the crash event is subscribed after it.
		aircraft.instrumentsManager.aircraftDestroyed += OnAircraftDestroyed;
		// Also after it: the multiplayer player relays the state events of this instruments manager.
		if (MultiplayerPlayButton.IsMultiplayerGame)
		{
			multiplayerPlayerObj = multiplayerManager.Initialize("MultiplayerPlayerPrefab");
			multiplayerPlayerObj.GetComponent<PlayerMutiplayerController>().Initialize(airplaneName, liveryID, airplane.transform, aircraft);
		}
		// Fuel is a fraction of tank capacity, so the default of 1 gives a full tank.
		aircraft.instrumentsManager.SetFuel (GameManager.MenuConfigs.Fuel * aircraft.fuelManager.maxCapacity);
		Vector2 minMaxWeightKG = aircraft.instrumentsManager.GetMinMaxWeightKG_RigidBody ();
		// Linear interpolation between the rigidbody's minimum and maximum weight. Example: min
		// 1000 kg, max 3000 kg and Payload 0.25 give 1500 kg.
		float targetWeight = minMaxWeightKG.x + (minMaxWeightKG.y - minMaxWeightKG.x) * MenuConfigs.Payload;
		aircraft.instrumentsManager.SetWeightKG(targetWeight);

		aircraftUI.AwakeCustom (this);
		joystickUI.StartCustom (this);

		AddCameras ();
		aircraft.aircraftReplayManager.cameraManager = cameraManager;
		rainManager = GameObject.FindObjectOfType<TOD_RainManager> ();
		if (rainManager != null)
		{
			rainManager.UpdateComponents ();
		}

		// Menu weather, wind and time settings are applied only outside missions; each component
		// is skipped if it is not found in the scene.
		if (gameMode != "MISSION")
		{
			//Weather/Time Settings

			TOD_WeatherManager weatherManager = GameObject.FindObjectOfType<TOD_WeatherManager> ();
			if (weatherManager != null)
			{
				weatherManager.Preset = GameManager.MenuConfigs.WeatherPreset;
			}

			TOD_Animation windAnimation = GameObject.FindObjectOfType<TOD_Animation> ();
			if (windAnimation != null)
			{
				windAnimation.WindSpeed = MenuConfigs.windSpeed;
				windAnimation.WindDegrees = MenuConfigs.windDegrees;
			}

			TOD_Sky skyManager = GameObject.FindObjectOfType<TOD_Sky>();
			if (skyManager != null)
			{
				skyManager.Cycle.Hour = MenuConfigs.SkyHour;
				skyManager.Cycle.Day = MenuConfigs.SkyDay;
				skyManager.Cycle.Month = MenuConfigs.SkyMonth;
				skyManager.Cycle.Year = MenuConfigs.SkyYear;
			}
		}
		aircraftUI.initCameraButton (this);

		if (gameMode == "MISSION")
		{
			GameObject missionInstantiate = Instantiate<GameObject> (mission);
			missionInstantiate.name = missionPrefabName;
			// Parenting the mission to the terrain makes it move along with every world-offset
			// shift.
			missionInstantiate.transform.parent = TerrainTransform;
			missionInstantiate.GetComponent<Mission> ().StartCustom ();


			// The calibration screen appears only once per run, because FirstAccelerometerPlay is
			// static. Missions show it here; free flight waits for the fade in Start.
			if (GameManager.ControllerType == GameManager.ControllerTypes.Accelerometer)
			{
				if (FirstAccelerometerPlay)
				{
					FirstAccelerometerPlay = false;
					ShowCalibrateScreen ();
				}
			}
		}
		else
		{
			// The airport is found as the child named after the saved airport under the city's
			// "<city>_airports" object. DESIRED_SPAWNPOINT indexes both the rotation list and the
			// position list.
			AirportInfo airportInfo = TerrainTransform.Find(PlayerPrefs.GetString ("FREEFLIGHT_CITY", "lasvegas") + "_airports").Find (PlayerPrefs.GetString ("FREEFLIGHT_AIRPORT", "KLAS")).GetComponent<AirportInfo> ();

			airplane.transform.rotation = Quaternion.Euler (new Vector3(aircraft.groundAngle.x, airportInfo.spawnRotation[PlayerPrefs.GetInt("DESIRED_SPAWNPOINT")], aircraft.groundAngle.z));
			// The aircraft is lifted by its ground height plus 0.05 and pulled back along its
			// forward axis by groundPosition.z from the spawn point.
			airplane.transform.position = airportInfo.spawnPosition[PlayerPrefs.GetInt ("DESIRED_SPAWNPOINT")] + new Vector3 (0, instance.aircraft.groundPosition.y + 0.05f,0) - instance.aircraft.aircraftTransform.forward*instance.aircraft.groundPosition.z;
		}

		SpriteLights.Init (1, 1, AUTOSAVE_PERIOD, 1080);


		for (int i = 0; i < allAircraftsOnScene.Count; i++)
		{
			allAircraftsOnScene[i].SetVolumes(MaxAircraftVolume, MaxAircraftVolume);
		}

		// liveryID must be a valid index into the aircraft's livery list.
		InitializeReplayCanvas(liveryID);

		PlayerPrefs.SetInt("ACHIEVMENT_" + airplaneName, 1);
		StartCoroutine(AdjustVolumes());
	}

	void Start()
	{
		// Free-flight calibration waits for the fade-out to finish, so it does not appear over the
		// fading screen.
		if (gameMode == "FREEFLIGHT")
		{
			//FreeFlight
			if (ControllerType == GameManager.ControllerTypes.Accelerometer)
			{
				if (FirstAccelerometerPlay)
				{
					FirstAccelerometerPlay = false;
					Fadeout.OnFadeDone += OnFadeDoneShowCalibrate;
				}
			}
		}

		Fadeout.OnFadeDone += RestoreAirplaneMovement;
	}
	/// <summary>
	/// Unsubscribes itself, so the brakes are released only on the first fade-done event.
	/// </summary>
	public void RestoreAirplaneMovement()
	{
		aircraftUI.onBrakePress(false);
		Fadeout.OnFadeDone -= RestoreAirplaneMovement;
	}
	public void OnFadeDoneShowCalibrate()
	{
		ShowCalibrateScreen ();
		Fadeout.OnFadeDone -= OnFadeDoneShowCalibrate;
	}
	private float flightTime = 0;
	/// <summary>
	/// Needs a live instance and an HUDControllerType in the scene.
	/// </summary>
	public static void ShowCalibrateScreen()
	{

		instance.aircraftUI.onPausePress ();
		FindObjectOfType<HUDControllerType>().calibrateClicked();
	}

	/// <summary>
	/// For cargo aircraft, returns the index of the first livery flagged as cargo. Otherwise, or
	/// when no livery is flagged, it returns 0.
	/// </summary>
	int GetMissionLivery(bool isCargo, TGAircraft aircraft)
	{
		if (isCargo)
		{
			// encontra o indice do cargueiro na lista de liveries
			for (int i = 0; i < aircraft.aircraftConfig.liveryList.Count; i++)
			{
				if (aircraft.aircraftConfig.liveryList[i].cargo)
					return i;
			}
		}
		return 0;
	}

	/// <summary>
	/// Mutes all audio until the end of the first frame plus one second of scaled time, covering
	/// the sounds made while the scene starts.
	/// </summary>
	IEnumerator AdjustVolumes()
	{
		AudioListener.volume = 0f;
		yield return new WaitForEndOfFrame();
		yield return new WaitForSeconds(1f);
		AudioListener.volume = 1f;
	}

	/// <summary>
	/// The aircraft is placed at the scene origin at the target height, and the terrain is shifted
	/// so that the world point given lies under it.
	/// </summary>
	public static void WarpAircraft(Vector3 position)
	{
		if (AircraftTransform != null)
		{
			Vector3 warpPosition = new Vector3(0, position.y, 0);
			AircraftTransform.position = warpPosition;
			
			WorldOffset = -position;
		}
	}

	void InitializeReplayCanvas(int liveryID)
	{
		GameObject replayObj = Instantiate<GameObject>(Resources.Load<GameObject>("ReplayObject"));

		int skyHour = Mathf.FloorToInt(GameManager.MenuConfigs.SkyHour);
		// Splits the decimal hour into whole hours and minutes using the constant 60. Example:
		// SkyHour 10.5 gives 10:30.
		int skyMinute = Mathf.FloorToInt((GameManager.MenuConfigs.SkyHour - skyHour) * AUTOSAVE_PERIOD);
		DateTime skyDateTime = new DateTime(GameManager.MenuConfigs.SkyYear, GameManager.MenuConfigs.SkyMonth, GameManager.MenuConfigs.SkyDay, skyHour, skyMinute, 0);

		string scenarioName = string.Empty;
		// Maps internal city ids to display names; any other id leaves the name empty.
		switch(this.scenarioName)
		{
			case "saintmartin" : scenarioName = "Saint Martin"; break;
			case "nepal" : scenarioName = "Nepal"; break;
			case "alaska" : scenarioName = "Alaska"; break;
			case "lasvegas" : scenarioName = "Las Vegas"; break;
			case "newyork" : scenarioName = "New York"; break;
		}

		aircraft.SetReplayValues(replayObj.transform.Find("ReplayCanvas").GetComponent<InfoBoxBehaviour>()
			, TGTools.Social.GetUserName()
			, aircraft.aircraftConfig.title
			, aircraft.aircraftConfig.liveryList[liveryID].livery
			, skyDateTime, scenarioName, GetComponent<AudioSource>());
	}



	//CAMERA SUB ROUTINES
	public void AddCameras()
	{
		// Cameras are registered in a fixed order: Follow, then each cockpit view, Clear, the
		// aircraft's other named views, Tower and Cinematic.
		cameraManager = base.gameObject.AddComponent<TGCameraManager>();
		float elasticDistance = 1;
		float elasticAltitude = TGCamera.TARGET_DISTANCE_BASED_ON_AIRCRAFT_SIZE*0;
		float distanceFromCoGToShadow = (aircraft.transform.Find("airplane_shadow").position - aircraft.centerOfGravity.transform.position).magnitude;
		// Follow distance is 1 plus elasticDistance plus half the larger plane dimension plus the
		// distance from the centre of gravity to the shadow. Example: size (10, 12) and a shadow 2
		// away give 1 + 1 + 6 + 2 = 10.
		float distZ = 1 + elasticDistance + Mathf.Max(aircraft.airplaneSize.x, aircraft.airplaneSize.y) / 2f + distanceFromCoGToShadow;
		float dalfa = Mathf.DeltaAngle(0, -(aircraft.aircraftTransform.eulerAngles.x + aircraft.airplane_model.eulerAngles.x));
		// DeltaAngle folds the combined pitch into (-180, 180]. Angles smaller than 10 degrees are
		// pushed out to ±10, and 0 becomes +10 because Mathf.Sign(0) is 1. Example: -3 becomes
		// -10.
		if (dalfa < 10 && dalfa > -10)
		{
			dalfa = Mathf.Sign(dalfa) * 10;
		}

		cameraManager.AddCamera(airplaneCameraLayerMask, 70, 0, LayerMask.GetMask(new string[] { "TG_GROUND" }), "Follow", distZ, Quaternion.Euler(dalfa, 0, 0), new Vector3(), TGCameraType.DEFAULT, true,true,true, 50, elasticDistance, elasticAltitude, aircraft.centerOfGravity.transform, null, null);

		TGAircraftCamera[] tgAircraftCameras = aircraft.GetComponentsInChildren<TGAircraftCamera> ();
		Transform InGameCockpitCamera = null;
		foreach (TGAircraftCamera tgAircraftCamera in tgAircraftCameras)
		{
			if (tgAircraftCamera.isCockpit)
			{
				InGameCockpitCamera = tgAircraftCamera.transform;

				cameraManager.AddCamera(cockpitCameraLayerMask, 80, 80, LayerMask.GetMask(new string[] { "TG_GROUND" }), "Cockpit", 20, tgAircraftCamera.transform.localRotation, new Vector3(), TGCameraType.DEFAULT, false, true, false, 10*elasticDistance, 0.1f, 0, null, tgAircraftCamera.transform, null);
			} 
		}

		// Clear uses the last cockpit camera found, or null if the aircraft has none.
		cameraManager.AddCamera(clearCameraLayerMask, 80, 80, LayerMask.GetMask(new string[] { "TG_GROUND" }), "Clear", 20, new Quaternion(), new Vector3(), TGCameraType.DEFAULT, false, true, false, 50, elasticDistance, elasticAltitude, null, InGameCockpitCamera, null);


		foreach (TGAircraftCamera tgAircraftCamera in tgAircraftCameras)
		{
			if (!tgAircraftCamera.isCockpit)
			{
				InGameCockpitCamera = tgAircraftCamera.transform;
				cameraManager.AddCamera(airplaneCameraLayerMask, 0, 0, LayerMask.GetMask(new string[] { "TG_GROUND" }), tgAircraftCamera.cameraName, 0, new Quaternion(), new Vector3(), TGCameraType.DEFAULT, false, false, false, tgAircraftCamera.cameraFOV, elasticDistance, 0, null, InGameCockpitCamera, null);
			}
		}
		// Tower sits at (5, 2, 15) times the follow distance relative to the centre of gravity.
		cameraManager.AddCamera(airplaneCameraLayerMask, 0, 0, LayerMask.GetMask(new string[] { "TG_GROUND" }), "Tower", 0, new Quaternion(), new Vector3(distZ * 5, distZ * 2, distZ * 15), TGCameraType.DEFAULT, false, false, false, 0, 2, 0, aircraft.centerOfGravity.transform , null, null);
		

		//set Cinematic cam to first cockpit camera found
		TGCamera camCinematic = cameraManager.AddCamera(airplaneCameraLayerMask, 0, 0, LayerMask.GetMask(new string[] { "TG_GROUND" }), "Cinematic", distZ, new Quaternion(), new Vector3() , TGCameraType.CINEMATIC, true, false, false, 0, 2, 0, aircraft.cockpit.pivot, null, null);

		((TGCameraCinematic)camCinematic).alternateTarget = aircraft.centerOfGravity.transform;
	}

	public static TGCameraManager.TransitionDirection nextCameraTransition = TGCameraManager.TransitionDirection.LEFT;

	public void NextCamera()
	{
		string cameraName;
		cameraName = cameraManager.SetCameraActive (-1).GetSettings().cameraName;

		// The aircraft is told whether the newly active view is the cockpit.
		aircraft.ChangeCameraView (cameraName == "Cockpit");
		
		if(cameraName == "Tower")
		{
			Ray ray = new Ray();
			ray.direction = Vector3.down;
			// Casts downward from a point 50 units to the side and 300 ahead in the aircraft's
			// frame. The ray's length is the aircraft's height plus OFFSET_DISTANCE and it only
			// hits layer 27.
			ray.origin = aircraft.aircraftTransform.position + aircraft.aircraftTransform.rotation*new Vector3(50,0,300);

			RaycastHit raycastHit;
			if(Physics.Raycast(ray, out raycastHit, aircraft.aircraftTransform.position.y + OFFSET_DISTANCE, 1 << 27))
			{
				Vector3 cameraPosition = MainCamTransform.position;
				// The Tower camera height becomes 50 above the ground that was hit, or 50 below
				// the aircraft when nothing is hit.
				cameraPosition.y = raycastHit.point.y + 50;
				MainCamTransform.position = cameraPosition;
			}
			else
			{
				Vector3 cameraPosition = aircraft.aircraftTransform.position;
				cameraPosition.y-=50;
				MainCamTransform.position = cameraPosition;
			}
		}
	}

	public void ResetCameraView()
	{
		cameraManager.ResetCameraView();
	}

	void Update()
	{
		aircraft.UpdateCustom(Time.deltaTime, worldOffset);

		if (updateFlightTime)
		{
			// Every 60 unscaled seconds the unsaved session time is written to CachedFlightHours.
			// If the session never reaches ComputeFlightHours, the first FlightHours access in a
			// later run still folds that value into the total.
			autoSaveTime += Time.unscaledDeltaTime;
			if (autoSaveTime >= AUTOSAVE_PERIOD)
			{
				autoSaveTime -= AUTOSAVE_PERIOD;
				CachedFlightHours = realFlightTime;
			} 
			flightTime += Time.deltaTime;
			// Real flight time grows only while scaled time advances, so a paused game with
			// timeScale 0 adds nothing.
			if(Time.deltaTime > 0)realFlightTime += Time.unscaledDeltaTime;
		}

		// Recenters once the aircraft's scene position is more than 1000 units away horizontally
		// (1,000,000 squared).
		if (SqrDistance2D(AircraftPosition, -WorldOffset) > 1000000)
			WorldOffset = -AircraftPosition;

		UpdateGameSFX();
	}

	void FixedUpdate () { aircraft.FixedUpdateCustom(); }

	void LateUpdate ()
	{
		aircraftUI.LateUpdateCustom ();
	}

	/// <summary>
	/// Clears the static singleton and event so that nothing from this scene is reached after it
	/// unloads.
	/// </summary>
	void OnDestroy()
	{
		aircraftUI.OnDestroyCustom();
		SceneLoadCompleted = false;
		OnWorldOffsetChanged = null;
		instance = null;
	}
	static bool flightHoursInitialized = false;


	/// <summary>
	/// True when the first Exhibition key exists, which requires SetupMissionKeys to have run.
	/// </summary>
	public static bool MissionKeysInitialized
	{
		get
		{
			return GetMissionKey(0, Mission.Category.Exhibition) != string.Empty;
		}
	}

	//SE ESSA FUNÇÃO RETORNAR VAZIO FOI PQ NÃO INICIALIZOU A CLASSE
	public static string GetMissionKey(int index, Mission.Category category)
	{
		// The else below belongs to the inner if, so a null dictionary returns an empty string
		// without logging, while a missing category or index logs an error.
		if(missionKeys != null)
		if (missionKeys.ContainsKey(category))
		{
			if (missionKeys[category].Count > index)
			{
				return missionKeys[category][index];
			}
			else
			{
				Debug.LogError("Nao tinha indice na chave de missao : " + category + " indice " + index);
			}
		}
		else
		{
			Debug.LogError("Nao tinha chave de missao : " + category);
		}
		return string.Empty;
	}

	/// <summary>
	/// Needs SetupMissionKeys to have run first, because the dictionary is null until then.
	/// </summary>
	public static List<string> GetCategoryMissionKeys(Mission.Category category)
	{
		return missionKeys[category];
	}

	static Dictionary<Mission.Category, List<string>> missionKeys;

	public static void SetupMissionKeys()
	{
		// FindObjectsOfTypeAll also returns inactive objects and loaded assets, so buttons that
		// are not in the active scene are included too.
		MenuMissionButton[] mb = (MenuMissionButton[])Resources.FindObjectsOfTypeAll(typeof(MenuMissionButton));

		// Every category starts with an empty list, so lookups find each category even when it has
		// no buttons.
		int[] catArray = (int[])Enum.GetValues (typeof(Mission.Category));
		missionKeys = new Dictionary<Mission.Category, List<string>>();
		for (int i = 0; i < catArray.Length; i++)
		{
			missionKeys.Add ((Mission.Category)catArray [i], new List<string> ());
		}
		for (int i = 0; i < mb.Length; i++)
		{
			if (mb [i].title == string.Empty)
				continue;
			if(missionKeys.ContainsKey(mb[i].category))
			{
				// Keys have the form "MISSION_<category> <number> - <title>".
				string key = "MISSION_" + mb [i].category + " "+mb[i].number+" - "+mb[i].title;

				List<string> categoryList = missionKeys[mb[i].category];
				//garante que HAJA INDICE X da lista, assim quando for colocar a chave na lista não causa erro
				while (categoryList.Count < mb [i].number)
					categoryList.Add (string.Empty);

				// Button numbers are 1-based. The list is padded with empty strings up to the
				// number, so mission 3 on an empty list gives ["", "", key]. A repeated number
				// overwrites the earlier key.
				categoryList[mb [i].number-1] = key;

				missionKeys.Remove (mb [i].category);
				missionKeys.Add (mb [i].category, categoryList);
			} 
		}
	}

	/// <summary>
	/// Adds the unsaved real seconds to the stored total, clears both the session counter and the
	/// cache, and returns the seconds that were added. Returns 0 when there is no scene instance.
	/// </summary>
	public static float ComputeFlightHours ()
	{
		if(instance == null){
			return 0;
		}
		float hoursFlown = instance.realFlightTime;
		FlightHours += hoursFlown;
		instance.realFlightTime = 0;
		CachedFlightHours = 0;
		return hoursFlown;
	}
	/// <summary>
	/// Fade state: elapsed is the current volume factor and moves toward min or max in the
	/// direction given by updateState (-1, 0 or 1).
	/// </summary>
	float airplaneSFXelapsed = 1;
	float airplaneSFXmax = 1;
	private float airplaneSFXspeed = 0.2f;
	private int airplaneSFXupdateState = 0;
	private float airplaneSFXmin;


	private float realFlightTime;
	private float autoSaveTime;
	IEnumerator AwaitSceneLoad(WaitForSeconds time)
	{
		yield return time;
		SceneLoadCompleted = true;
	}


	void UpdateGameSFX()
	{
		if (airplaneSFXupdateState != 0)
		{
			// Example: fading out at speed 5 with a 0.02 s frame moves the factor by 0.1 per
			// frame, from 1 to 0 in about 0.2 s.
			airplaneSFXelapsed += Time.deltaTime * airplaneSFXupdateState * airplaneSFXspeed;
			// Clamping to the target also sets the state back to 0, so volumes stop being
			// rewritten once the fade ends.
			if (airplaneSFXelapsed > airplaneSFXmax)
			{
				airplaneSFXelapsed = airplaneSFXmax;
				airplaneSFXupdateState = 0;
			}
			else if (airplaneSFXelapsed < airplaneSFXmin)
			{
				airplaneSFXelapsed = airplaneSFXmin;
				airplaneSFXupdateState = 0;
			}
			for (int i = 0; i < allAircraftsOnScene.Count; i++)
			{
				allAircraftsOnScene[i].SetVolumes(MaxAircraftVolume*airplaneSFXelapsed, MaxAircraftVolume*airplaneSFXelapsed);
			}
			if (rainManager != null)
				rainManager.UpdateRainVolume (airplaneSFXelapsed);
		}
	}

	/// <summary>
	/// Fades every listed aircraft, and the rain if there is any, from the current factor down to
	/// `to`. Needs a live instance.
	/// </summary>
	public static void AirplaneSFXfadeOut(float to = 0, float speed = 5)
	{
		instance.airplaneSFXupdateState = -1;
		instance.airplaneSFXspeed = speed;
		instance.airplaneSFXmin = to;
		instance.airplaneSFXmax = 1;
	}

	public static void AirplaneSFXfadeIn(float to = 1, float speed = 5)
	{
		instance.airplaneSFXupdateState = 1;
		instance.airplaneSFXspeed = speed;
		instance.airplaneSFXmax = to;
		instance.airplaneSFXmin = 0;
	}
	/// <summary>
	/// While destroyed is true, flight time and the autosave timer stop.
	/// </summary>
	public void OnAircraftDestroyed(bool destroyed)
	{
		updateFlightTime = !destroyed;
	}

	/// <summary>
	/// Squared horizontal distance, ignoring height. Example: (3, 50, 4) and (0, 0, 0) give 25.
	/// </summary>
	public static float SqrDistance2D(Vector3 a, Vector3 b)
	{
		a.y = 0;
		b.y = 0;
		return (a-b).sqrMagnitude;
	}

	/// <summary>
	/// Any stored value other than "JOYSTICK" counts as the accelerometer.
	/// </summary>
	public static ControllerTypes ControllerType { get
		{
			switch (PlayerPrefs.GetString("OPTIONS_CONTROLLER", "ACCELEROMETER"))
			{
				case "JOYSTICK": return ControllerTypes.Joystick;
				case "ACCELEROMETER":
				default:
					return ControllerTypes.Accelerometer;
			}
		}
	}
	public enum ControllerTypes
	{
		Joystick, Accelerometer
	}

	public class MenuConfiguration
	{
		public TOD_WeatherManager.WeatherPreset WeatherPreset = TOD_WeatherManager.WeatherPreset.Cirrus;
		public float Fuel = 1;
		/// <summary>
		/// Static, so it is shared by every MenuConfiguration. While it is true, the getters return
		/// hour 10 and today's date.
		/// </summary>
		public static bool UseSystemTime = true;
		private float skyHour = 0;
		private int skyDay = 0;
		private int skyMonth = 0;
		private int skyYear = 0;
		public float SkyHour
		{
			get
			{
				if (UseSystemTime)
				{
					return 10;
				}
				else
				{
					return skyHour;
				}
			}
			set
			{
				// The first explicit set copies the other values from the system date, then
				// switches system time off, so setting only the hour keeps today's date.
				if (UseSystemTime)
				{
					skyDay = SkyDay;
					skyMonth = SkyMonth;
					skyYear = SkyYear;
					UseSystemTime = false;
				}
				// Hour 24 wraps to 0.
				if (value == 24)
					skyHour = 0;
				else
					skyHour = value;
			}
		}

		public int SkyDay
		{
			get
			{
				if (UseSystemTime)
				{
					return DateTime.Now.Day;
				}
				else
				{
					return skyDay;
				}
			}
			set
			{
				// Same handover as SkyHour: the other fields are copied from the current values
				// before system time is switched off.
				if (UseSystemTime)
				{
					skyHour = SkyHour;
					skyMonth = SkyMonth;
					skyYear = SkyYear;
					UseSystemTime = false;
				}
				skyDay = value;
			}
		}

		public int SkyMonth
		{
			get
			{
				if (UseSystemTime)
				{
					return DateTime.Now.Month;
				}
				else
				{
					return skyMonth;
				}
			}
			set
			{
				if (UseSystemTime)
				{
					skyHour = SkyHour;
					skyDay = SkyDay;
					skyYear = SkyYear;
					UseSystemTime = false;
				}
				skyMonth = value;
			}
		}

		public int SkyYear
		{
			get
			{
				if (UseSystemTime)
				{
					return DateTime.Now.Year;
				}
				else
				{
					return skyYear;
				}
			}
			set
			{
				if (UseSystemTime)
				{
					skyHour = SkyHour;
					skyDay = SkyDay;
					skyMonth = SkyMonth;
					UseSystemTime = false;
				}
				skyYear = value;
			}
		}

		#region MeasurementSystem
		/*0 - Metric system | 1 - Imperial system*/
		private bool measureSystemInited = false;
		private MeasurementSystems measureSystem = 0;
		public MeasurementSystems MesurementSystem
		{
			get
			{
				if (!measureSystemInited)
				{
					// Loaded once from PlayerPrefs, defaulting to 1 (Imperial). The setter saves
					// every change.
					measureSystem = (MeasurementSystems)PlayerPrefs.GetInt("OPTIONS_UNIT_MEASUREMENT", 1);
					measureSystemInited = true;
				}

				return measureSystem;
			}
			set
			{
				measureSystemInited = true;
				measureSystem = value;
				PlayerPrefs.SetInt("OPTIONS_UNIT_MEASUREMENT", (int)measureSystem);
			}
		}

		public enum MeasurementSystems
		{
			Metric = 0
			, Imperial = 1
		}

		public enum DistanceUnits
		{
			Meters = 0
			, Feets = 1
		}

		public DistanceUnits DistanceUnit
		{
			get
			{
				switch (MesurementSystem)
				{
					case MeasurementSystems.Metric: return DistanceUnits.Meters;
					case MeasurementSystems.Imperial: return DistanceUnits.Feets;
					default: return DistanceUnits.Meters;
				}
			}
		}
		#endregion

		public float Payload, windSpeed, windDegrees;
	}

	#region Ranks
	public enum PlayerRanks
	{
		Student,
		Private,
		Commercial,
		ACE,
	}
	
	public static PlayerRanks PlayerRank
	{ get
		{
			// FlightHours is stored in seconds, so it is divided by 3600. Example: 36,000 s is 10
			// h, which gives Private.
			int hoursFlown = Mathf.FloorToInt(FlightHours / 3600);
			if (hoursFlown >= 150) return PlayerRanks.ACE;
			if (hoursFlown >= 40) return PlayerRanks.Commercial;
			if (hoursFlown >= 10) return PlayerRanks.Private;
			return PlayerRanks.Student;
		}
	}

	/// <summary>
	/// The first read or write in a run folds any cached session seconds into the saved total,
	/// through the setter.
	/// </summary>
	public static float FlightHours {
		get {
			if(flightHoursInitialized == false){
				flightHoursInitialized = true;
				FlightHours += CachedFlightHours;
				CachedFlightHours = 0;
			}
			return PlayerPrefs.GetFloat("TOTAL_FLIGHT_HOURS", 0);
		}
		set {
			if (flightHoursInitialized == false)
			{
				flightHoursInitialized = true;
				float totalFlightHours = value + CachedFlightHours;
				CachedFlightHours = 0;
				FlightHours = totalFlightHours;
			}

			else if (value > FlightHours)
			{
				PlayerPrefs.SetFloat("TOTAL_FLIGHT_HOURS", value);
				TGTools.Social.ReportScore((long)value,TGTools.TGLeaderBoardID.hours);
			}
		}
	}
	public static float CachedFlightHours {
		get { return PlayerPrefs.GetFloat("CACHED_FLIGHT_HOURS", 0); }
		// The first write in a run also folds the previous cache into the total before overwriting
		// it.
		private set {
			if (flightHoursInitialized == false)
			{
				flightHoursInitialized = true;
				FlightHours += CachedFlightHours;
				CachedFlightHours = 0;
			}
			PlayerPrefs.SetFloat("CACHED_FLIGHT_HOURS", value); 
		}
	}
	#endregion
}
