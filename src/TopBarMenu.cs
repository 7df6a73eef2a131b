/*
 * Runs the menu top bar in both the main menu and the pause screen, switching its panels,
 * flight-hour display and go-to-menu message box. Choices made while paused pass through two
 * static flags to the next TopBarMenu instance, whose Start turns on the matching play toggle and
 * clears the flag. TopBarMenuButton calls into OnButtonPressed, OpenMessageBox and CloseMessageBox
 * and records lastSelectedScreen here. With isGame false, Escape returns to the home state.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

#pragma warning disable 108

public class TopBarMenu : MonoBehaviour {
	
	[HeaderAttribute("ONLY MENU OBJECTS")]

	public MenuGameModes menuGameModes;
	public GameObject[] AllPanels;
	public Toggle[] PlayToggles;
	[HideInInspector]
	public TopBarMenuButton lastSelectedScreen;
   
    public TopBarMenuButton[] lstMenuButtons;

	public Toggle missionButton, aircraftButton;
	public TopBarMenuButton missionMenuButton, aircraftMenuButton;
	public CountryChooser countryChooser;

	public TextMeshProUGUI textHourLevel, textHour;
	public FlightHourScreenManager flightHourScreenManager;
	public Slider[] volumeSliders;
	public MenuGameOptions menuGameOptions;
	
	[HideInInspector]
	public GameObject MessageBoxGoToMenu;
	[HideInInspector]
	public TextMeshProUGUI textAreYouSure;

    public bool isGame;

    /// <summary>
    /// Static, so a flag set by the pause-screen instance is read by a later instance's Start;
    /// CloseMessageBox clears both.
    /// </summary>
    private static bool MissionPressed = false;
    private static bool FreeFlightPressed = false;

    void Start () {
        for (int i = 0; i < volumeSliders.Length; i++)
        {
            volumeSliders[i].value = volumeSliders[i].maxValue;
        }
        
        if (!GameManager.MissionKeysInitialized)
            GameManager.SetupMissionKeys();

        // Mission wins if both flags are set, and only it is cleared, so the other stays for a
        // later Start.
        if (MissionPressed)
        {
            PlayToggles[0].isOn = true;
            MissionPressed = false;
        }
        else if (FreeFlightPressed)
        {
            PlayToggles[1].isOn = true;
            FreeFlightPressed = false;
        }
        
        updatePlayerStats();

        if (menuGameOptions != null)
            menuGameOptions.StartCustom();
    }

	void updatePlayerStats() {
		// FlightHours is in seconds; this gives minutes.
		int minutesPlayed = (int)GameManager.FlightHours / 60;

        if (textHour != null)
		    textHour.text = "Flight Hours: " + getClock(minutesPlayed);

        if (textHourLevel != null)
		    textHourLevel.text = getLevel(minutesPlayed);

		if (flightHourScreenManager != null)
			flightHourScreenManager.updateEarns(true);
	}

	public void OnHomePressed()
	{
		//deselect old
		for (int i = 0; i < AllPanels.Length; i++)
            AllPanels[i].SetActive(false);
		
        missionButton.isOn = false;
        aircraftButton.isOn = false;
	}

	public string getLevel(int totalMinutes) {
		int hours = totalMinutes / 60;
		// Thresholds are tested in order, and the first one the hours fall below names the level;
		// reaching none gives "ACE I".
		return hours < MenuProfile.STUDENT_HOURS ? "Student" : hours < MenuProfile.PRIVATE_HOURS ? "Private" : hours < MenuProfile.COMMERCIAL_HOURS ? "Commercial" : hours < MenuProfile.ACE_HOURS ? "ACE" : "ACE I";
	}

	/// <summary>
	/// Same format as HUDShowFlightHours.getClock: 59 gives "59 MIN", 61 gives "01:01".
	/// </summary>
	public string getClock(int totalMinutes) {
		int hours = totalMinutes / 60;
		int min = totalMinutes - (hours * 60);
		
		if (hours <= 0) return min + " MIN";
		
		string hours_s = hours < 10 ? "0" + hours : "" + hours;
		string min_s = min < 10 ? "0" + min : "" + min;
		
		return hours_s + ":" + min_s;
	}
	
	public void OnButtonPressed(GameObject MyPanel)
	{
		updatePlayerStats();
        //deselect old
        for (int i = 0; i < AllPanels.Length; i++) 
        {
            // Toggles MyPanel and closes all others; passing null, as TopBarMenuButton does,
            // closes every panel.
            if (MyPanel != AllPanels[i])
            {
                AllPanels[i].SetActive(false);
            }
            else {
				MyPanel.SetActive (!MyPanel.activeSelf);
            }
        }
	}

	public void OnlyClosePanels() {
		//deselect old
		for (int i = 0; i < AllPanels.Length; i++)
			AllPanels[i].SetActive(false);
	}
	
	public void OnHomePressedInGame()
	{
		MessageBoxGoToMenu.SetActive(true);
        
	}

	public void OnQuitPressed() {
        // The HUD manager is looked up on each call rather than cached.
        HUDManager manager = FindObjectOfType<HUDManager>();
        manager.onResume();
        manager.onPausePress();
		manager.screenPause.SetActive(false);

		MessageBoxGoToMenu.SetActive(false);
        manager.screenEndMission.GetComponent<HudEndMissionManager>().setupEndMission(HudEndMissionManager.TypeOfEnding.NEUTRAL);
	}

    /// <summary>
    /// Only sets the flag; the matching toggle is applied by a later Start.
    /// </summary>
    public void OnQuitPressedByFreeFlightButton()
    {
        FreeFlightPressed = true;
    }

    public void OnQuitPressedByMissionButton()
    {
        MissionPressed = true;
    }

	public void CloseMessageBox()
	{
		MessageBoxGoToMenu.SetActive(false);
        FreeFlightPressed = false;
        MissionPressed = false;
    }

	public void OpenMessageBox()
	{
		MessageBoxGoToMenu.SetActive(true);

        // The warning depends on whether the stored game mode contains "MISSION"; with none
        // stored, the free-flight text is used.
        string gameMode = PlayerPrefs.GetString("GAME_MODE", "");
        if (gameMode.IndexOf("MISSION") >= 0)
        {
		    textAreYouSure.text = "YOUR CURRENT PROGRESS IN THIS MISSION WILL BE LOST AND YOU WILL NEED TO PLAY IT AGAIN.";
        }
        else
        {
		    textAreYouSure.text = "DURING FREE FLIGHT AND MULTIPLAYER MODES YOU CAN RETURN TO MAIN MENU AT ANY TIME.";
        }
	}
	
	void Update() {
        if (isGame) return;

		// Only outside the game does Escape close panels, clear the mission and aircraft toggles
		// and rerun game-mode setup.
		if (Input.GetKeyDown(KeyCode.Escape)) {
			OnHomePressed();
			menuGameModes.SetupGameMode();
		}
	}
}
