/*
 * Drives the free-flight aircraft picker as three linked lists of buttons: families, the aircraft
 * of the chosen family, and the liveries of the loaded aircraft. Each choice is saved in
 * PlayerPrefs. Start calls selectAircraftOnMenu, which runs SetupFamily and then setFamily;
 * setFamily rebuilds the aircraft list through SetupAircrafts and calls SetAircraft. SetAircraft
 * asks the spawn controller to load a new prefab, and when loading ends the aircraftSpawned
 * callback runs dealWithLiveries, which builds the livery list with SetupLiveries and applies one
 * with SetLivery. The panel's buttons are locked from a load request until dealWithLiveries
 * finishes, and aircraft and livery buttons are handed this component through configure.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class MenuFreeFlightSelection : MonoBehaviour
{
    public MenuPanelAircraft menuPanelAircraft;

    public Transform familiesScrollContent;
    public Transform airplanesScrollContent;
    public Transform liveriesScrollContent;

    public AirplanesTypeManager airplanesTypeManager;

    /// <summary>
    /// Aircraft from the latest spawn callback; while it is null, dealWithLiveries only unlocks the
    /// buttons.
    /// </summary>
    private TGAircraft aircraft;
    public MenuSpawnController spawnController;
    /// <summary>
    /// Index of the selected family in the manager's family list, passed to the panel by setFamily.
    /// </summary>
    int positionFamily;

    /// <summary>
    /// Aircraft buttons of the current family in list order; SetAircraft uses it to reorder the
    /// scroll content's children.
    /// </summary>
    SelectionButtonTraceBack[] lstAircraftButtons;
    /// <summary>
    /// Livery buttons shown for the current aircraft; each keeps its index into liveryList in
    /// numberAux.
    /// </summary>
    List<SelectionButtonTraceBack> lstLiveryButtons;
    [HideInInspector]
    public string familyNameSelected = string.Empty;
    [HideInInspector]
    public string aircraftNameSelected = string.Empty;
    [HideInInspector]
    public string liveryNameSelected = string.Empty;

    string playerPrefLastFamilySelected = "MENU_FREE_FLIGHT_LAST_FAMILY_SELECTED";
    string playerPrefLastAircraftSelected = "MENU_FREE_FLIGHT_LAST_AIRCRAFT_SELECTED";
    /// <summary>
    /// Prefix keys: the family or aircraft name is appended, giving one saved aircraft per family
    /// and one saved livery index per aircraft.
    /// </summary>
    string playerPrefLastAircraftOfFamily = "MENU_FREE_FLIGHT_LAST_AIRCRAFT_OF_";
    string playerPrefLastLiveryOfAircraft = "MENU_FREE_FLIGHT_LAST_LIVERY_OF_";

    /// <summary>
    /// True only while Start runs, so SetupAircrafts picks the globally last aircraft instead of
    /// the one remembered for that family.
    /// </summary>
    bool startingMenu = true;

    public List<GameObject> familyButtons = new List<GameObject>();
    public List<GameObject> aircraftButtons = new List<GameObject>();

    public TGMenuBuyButton mainScreenBuyButton;

    void Start()
    {
        startingMenu = true;

        // On first run, when the marker int is not yet stored, this seeds the saved aircraft, its
        // family's last aircraft and livery index 1, then writes the marker so the block runs
        // once.
        if (PlayerPrefs.GetInt("IS_MENU_VIRGIN") != 6969)
        {
            string airplaneFamily = "cezna172";
            string mostBought = "cessna_172";
            PlayerPrefs.SetString(playerPrefLastAircraftSelected, mostBought);
            PlayerPrefs.SetString(playerPrefLastAircraftOfFamily + airplaneFamily, mostBought);
            PlayerPrefs.SetInt(playerPrefLastLiveryOfAircraft + mostBought, 1);

            PlayerPrefs.SetInt("IS_MENU_VIRGIN", 6969);
            PlayerPrefs.Save();
        }

        if (spawnController == null)
        {
            spawnController = FindObjectOfType<MenuSpawnController>();
        }

        airplanesTypeManager = FindObjectOfType<AirplanesTypeManager>();

        // Restores the saved aircraft; this happens before the spawn callback is subscribed below.
        selectAircraftOnMenu(PlayerPrefs.GetString(playerPrefLastAircraftSelected));

        if (spawnController)
        {
            spawnController.aircraftSpawned += aircraftSpawned;
        }
        startingMenu = false;
    }


    /// <summary>
    /// Saves the name first because SetupFamily reads it back to decide which family button starts
    /// selected; with no matching family the first one is selected.
    /// </summary>
    public void selectAircraftOnMenu(string aircraftName)
    {
        PlayerPrefs.SetString(playerPrefLastAircraftSelected, aircraftName);
        GameObject btFamilySelected = SetupFamily();
        setFamily(btFamilySelected == null ? familyButtons[0] : btFamilySelected);
    }

    void OnDestroy()
    {
        if (spawnController)
        {
            spawnController.aircraftSpawned -= aircraftSpawned;
        }
    }

    /// <summary>
    /// Creates one button per family from Resources and returns the button of the family that lists
    /// the last saved aircraft, or null. The first loop stops at the first family containing that
    /// aircraft. Families with no prefab are skipped with a warning, so familyButtons indices can
    /// differ from the manager's list indices.
    /// </summary>
    public GameObject SetupFamily()
    {
        familyButtons.Clear();


        // Loads the family list on demand the first time it is needed.
        if (airplanesTypeManager.lstFamilyAirplanes == null)
        {
            airplanesTypeManager.parseFile();
        }

        // The loop below maps the last aircraft to its family.
        string lastAircraftSelected = PlayerPrefs.GetString(playerPrefLastAircraftSelected);

        string familyOfLastAircraft = string.Empty;

        GameObject btFamilySelected = null;

        for (int a = 0; a < airplanesTypeManager.lstFamilyAirplanes.Count; a++)
        {
            FamilyAndAircrafts family = airplanesTypeManager.lstFamilyAirplanes[a];

            bool found = false;

            for (int b = 0; b < family.lstAircrafts.Count; b++)
            {
                if (family.lstAircrafts[b] == lastAircraftSelected)
                {
                    familyOfLastAircraft = family.familyName;
                    found = true;
                    break;
                }
            }

            if (found)
            {
                break;
            }
        }


        for (int a = 0; a < airplanesTypeManager.lstFamilyAirplanes.Count; a++)
        {
            FamilyAndAircrafts familyAndAircrafts = airplanesTypeManager.lstFamilyAirplanes[a];
            string familyName = familyAndAircrafts.familyName;
            GameObject buttonPrefab = (GameObject)Resources.Load("MenuButtons/Family/" + familyName);

            if (buttonPrefab == null)
            {
                Debug.LogWarning("Button family " + familyName + " not found!");
            }
            else
            {
                GameObject buttonInst = Instantiate(buttonPrefab, Vector3.zero, Quaternion.identity, familiesScrollContent);
                familyButtons.Add(buttonInst);

                buttonInst.name = familyName;

                if (familyName == familyOfLastAircraft)
                {
                    btFamilySelected = buttonInst;
                }

                Button button = buttonInst.GetComponent<Button>();
                // buttonInst is declared inside the loop, so each listener captures its own
                // button.
                button.onClick.AddListener(delegate
                {
                    this.setFamily(buttonInst);
                });
                RectTransform rect = buttonInst.GetComponent<RectTransform>();
                rect.localScale = new Vector3(1, 1, 1);

                TGMenuItemButton menuItemButton = button.GetComponent<TGMenuItemButton>();
                menuItemButton.menuLocation = TGMenuItemButton.MenuLocation.FreeFlight;
                menuItemButton.menuBuyButton = mainScreenBuyButton;
            }
        }

        GC.Collect();
        return btFamilySelected;
    }

    /// <summary>
    /// Replaces the aircraft buttons with those of the family whose name equals the button's name
    /// (the last match if names repeat). It returns the button to select: the remembered aircraft,
    /// or else the first one.
    /// </summary>
    public GameObject SetupAircrafts(GameObject familyButton)
    {
        aircraftButtons.Clear();

        for (int a = 0; a < airplanesScrollContent.childCount; a++)
        {
            // Destroy is deferred to the end of the frame, so old buttons still count as children
            // until then.
            Destroy((airplanesScrollContent.GetChild(a).gameObject));
        }

        List<string> aircraftsOfFamily = null;

        for (int a = 0; a < airplanesTypeManager.lstFamilyAirplanes.Count; a++)
        {
            if (airplanesTypeManager.lstFamilyAirplanes[a].familyName == familyButton.name)
            {
                aircraftsOfFamily = airplanesTypeManager.lstFamilyAirplanes[a].lstAircrafts;
            }
        }

        // At startup or on the mission screen the globally last aircraft wins; otherwise the one
        // last chosen in this family is used, or empty, which falls back to the first button.
        string lastAirplaneSelected =
            (startingMenu || MenuFlyButton.Instance.flyButtonContext == MenuFlyButton.FlyButtonContext.MissionScreen) ? PlayerPrefs.GetString(playerPrefLastAircraftSelected) : PlayerPrefs.GetString(playerPrefLastAircraftOfFamily + familyButton.name, string.Empty);

        GameObject btAirplaneSelected = null;

        lstAircraftButtons = new SelectionButtonTraceBack[aircraftsOfFamily.Count];

        for (int a = 0; a < aircraftsOfFamily.Count; a++)
        {
            GameObject buttonPrefab = (GameObject)Resources.Load("MenuButtons/Aircraft/" + aircraftsOfFamily[a]);
            GameObject buttonInst = Instantiate(buttonPrefab);
            aircraftButtons.Add(buttonInst);

            buttonInst.name = aircraftsOfFamily[a];
            buttonInst.transform.SetParent(airplanesScrollContent.transform);
            lstAircraftButtons[a] = buttonInst.GetComponent<SelectionButtonTraceBack>();
            lstAircraftButtons[a].configure(this);
            RectTransform rect = buttonInst.GetComponent<RectTransform>();
            rect.localScale = new Vector3(1, 1, 1);

            if (lastAirplaneSelected == buttonInst.name)
            {
                btAirplaneSelected = buttonInst;
            }
        }

        GC.Collect();
        return btAirplaneSelected == null ? lstAircraftButtons[0].gameObject : btAirplaneSelected;
    }

    /// <summary>
    /// Builds livery buttons for the spawned aircraft and returns the one whose liveryList index
    /// equals lastLiverySelected, else the first. Aircraft names ending in "_f" list only cargo
    /// liveries and other names only non-cargo ones, while "mq9" treats every livery as non-cargo.
    /// </summary>
    public GameObject SetupLiveries(int lastLiverySelected)
    {
        GameObject livSelected = null;

        bool isCargo = aircraftNameSelected.EndsWith("_f");

        if (lstLiveryButtons != null)
        {
            lstLiveryButtons.Clear();
            lstLiveryButtons = null;
        }

        lstLiveryButtons = new List<SelectionButtonTraceBack>();

        bool isMq9 = aircraftNameSelected == "mq9";

        for (int a = 0; a < aircraft.aircraftConfig.liveryList.Count; a++)
        {
            bool isCargoLivery = isMq9 ? false : aircraft.aircraftConfig.liveryList[a].cargo;

            if ((isCargoLivery && isCargo) || (!isCargoLivery && !isCargo))
            {
                string liveryName = string.Empty;
                // The button name is the third '_'-separated part of the texture: a texture
                // "a_b_red" gives "red", and any other part count gives "UNKNOWN".
                string[] textureParts = aircraft.aircraftConfig.liveryList[a].texture.Split('_');

                if (textureParts.Length == 3)
                {
                    liveryName = textureParts[2];
                }
                else
                {
                    liveryName = "UNKNOWN";
                }

                GameObject buttonPrefab = (GameObject)Resources.Load("MenuButtons/Livery/" + liveryName);

                GameObject buttonInst = Instantiate(buttonPrefab, Vector3.zero, Quaternion.identity, liveriesScrollContent);

                buttonInst.name = liveryName;

                if (a == lastLiverySelected)
                {
                    livSelected = buttonInst;
                }

                SelectionButtonTraceBack liveryButton = buttonInst.GetComponent<SelectionButtonTraceBack>();
                liveryButton.configure(this);
                // Stores the liveryList index, because filtering leaves the shown buttons without
                // contiguous numbers.
                liveryButton.numberAux = a;
                lstLiveryButtons.Add(liveryButton);

                RectTransform rect = buttonInst.GetComponent<RectTransform>();
                rect.localScale = new Vector3(1, 1, 1);
            }
        }

        GC.Collect();
        return livSelected == null ? lstLiveryButtons[0].gameObject : livSelected;
    }

    /// <summary>
    /// Rebuilds the aircraft list only when the family differs from the current one or the mission
    /// screen is active, so clicking the selected family again just refreshes the panel. The family
    /// name is saved and the panel updated in every case.
    /// </summary>
    public void setFamily(GameObject button)
    {
        if (familyNameSelected != button.name || (MenuFlyButton.Instance.flyButtonContext == MenuFlyButton.FlyButtonContext.MissionScreen))
        {
            familyNameSelected = button.name;

            for (int a = 0; a < airplanesTypeManager.lstFamilyAirplanes.Count; a++)
            {
                if (airplanesTypeManager.lstFamilyAirplanes[a].familyName == familyNameSelected)
                {
                    positionFamily = a;
                }
            }

            GameObject btAirplaneSelected = SetupAircrafts(button);
            SetAircraft(btAirplaneSelected);
        }

        PlayerPrefs.SetString(playerPrefLastFamilySelected, button.name);

        menuPanelAircraft.setFamilySelected(button.GetComponent<Image>().sprite, positionFamily);
    }

    /// <summary>
    /// Compares the button's name with the previous one to decide how much work to do. With
    /// previous "a320" and new "b737" neither contains the other, so the prefab is loaded and the
    /// liveries are cleared until the spawn callback. With previous "a320" and new "a320_f" one
    /// contains the other and the lengths differ, so the prefab stays and only the liveries are
    /// rebuilt. With the same name nothing reloads, and wasEqual compares lengths only.
    /// </summary>
    public void SetAircraft(GameObject button)
    {
        // A name of length 0 or 1 is replaced first, because IndexOf with an empty string returns
        // 0 and would count as contained.
        aircraftNameSelected = aircraftNameSelected.Length <= 1 ? "NOT_SELECTED" : aircraftNameSelected;

        bool wasEqual = button.name.Length == aircraftNameSelected.Length;
        bool wasContains = button.name.IndexOf(aircraftNameSelected) >= 0 || aircraftNameSelected.IndexOf(button.name) >= 0;
        bool aircraftChanged = wasContains && !wasEqual;

        aircraftNameSelected = button.name;
        PlayerPrefs.SetString(playerPrefLastAircraftSelected, aircraftNameSelected);
        PlayerPrefs.SetString(playerPrefLastAircraftOfFamily + familyNameSelected, aircraftNameSelected);

        if (!wasContains)
        {
            // The "_f" suffix is dropped so the variant and its base share one prefab.
            string prefabName = button.name.EndsWith("_f") ? button.name.Substring(0, button.name.Length - 2) : button.name;
            // Stays locked until dealWithLiveries runs after the spawn.
            menuPanelAircraft.lockButtons(true);
            spawnController.LoadAircraft(prefabName);

            for (int a = 0; a < liveriesScrollContent.childCount; a++)
            {
                Destroy((liveriesScrollContent.GetChild(a).gameObject));
            }
        }

        if (aircraftChanged)
        {
            for (int a = 0; a < liveriesScrollContent.childCount; a++)
            {
                Destroy((liveriesScrollContent.GetChild(a).gameObject));
            }

            dealWithLiveries();
        }

        // Detaching and then reattaching every button puts them back in array order; the chosen
        // one is then moved first.
        for (int i = 0; i < lstAircraftButtons.Length; i++)
        {
            lstAircraftButtons[i].transform.SetParent(null, true);
        }

        for (int i = 0; i < lstAircraftButtons.Length; i++)
        {
            lstAircraftButtons[i].transform.SetParent(airplanesScrollContent, true);
        }


        button.transform.SetAsFirstSibling();
        // The flag tells the panel whether the family has only one aircraft.
        menuPanelAircraft.setAircraftSelected(button.GetComponent<Image>().sprite, (lstAircraftButtons.Length == 1));
    }

    /// <summary>
    /// Called by the spawn controller once loading ends. With no aircraft, dealWithLiveries lists
    /// no liveries and only unlocks the buttons.
    /// </summary>
    public void aircraftSpawned(TGAircraft aircraft)
    {
        this.aircraft = aircraft;
        dealWithLiveries();
    }

    public void dealWithLiveries()
    {
        if (aircraft == null)
        {
            menuPanelAircraft.lockButtons(false);
            return;
        }

        // Seeding with 0 makes the fallback index the same on every call for a given livery count;
        // it applies only when this aircraft has no saved index.
        UnityEngine.Random.InitState(0);
        int rnd = UnityEngine.Random.Range(0, aircraft.aircraftConfig.liveryList.Count);
        int liveryIndex = PlayerPrefs.GetInt(playerPrefLastLiveryOfAircraft + aircraftNameSelected, rnd);

        GameObject btLiverySelected = SetupLiveries(liveryIndex);
        SetLivery(btLiverySelected);
        menuPanelAircraft.lockButtons(false);
    }

    /// <summary>
    /// Maps the button back to its liveryList index through numberAux, applies that index, saves it
    /// under the aircraft's name for dealWithLiveries to read back, and moves the button first.
    /// </summary>
    public void SetLivery(GameObject button)
    {
        liveryNameSelected = button.name;

        int liveryIndex = 0;

        for (int a = 0; a < lstLiveryButtons.Count; a++)
        {
            if (lstLiveryButtons[a].gameObject == button)
            {
                liveryIndex = lstLiveryButtons[a].numberAux;
            }
        }

        // The livery is applied by index. If no listed button matches, index 0 is used.
        spawnController.LoadLivery(liveryIndex);

        PlayerPrefs.SetInt(playerPrefLastLiveryOfAircraft + aircraftNameSelected, liveryIndex);

        // Same reorder as for aircraft: the list order is restored, then the chosen button is
        // placed first.
        for (int i = 0; i < lstLiveryButtons.Count; i++)
        {
            lstLiveryButtons[i].transform.SetParent(null, true);
        }

        for (int i = 0; i < lstLiveryButtons.Count; i++)
        {
            lstLiveryButtons[i].transform.SetParent(liveriesScrollContent, true);
        }

        button.transform.SetAsFirstSibling();
        menuPanelAircraft.setLiverySelected(button.GetComponent<Image>().sprite, (lstLiveryButtons.Count == 1));
    }
}
