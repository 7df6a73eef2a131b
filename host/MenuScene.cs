/*
 * Builds the menu scene's objects and wires their components together in code rather than in the
 * editor. Build runs the steps in a fixed order because the builder methods share static fields:
 * the top bar, Fly button, country chooser and profile must exist before later steps read them.
 * Most wiring uses persistent listeners, so each button's click is stored in the scene. Panels
 * that open on demand start inactive, while the profile and welcome start active. The small
 * helpers at the end place UI rects, create 3D objects and make named sprite arrays.
 */
using System;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Builds MenuScene as the Unity scene holds it: the showroom where the chosen aircraft is shown (sky, lights,
/// cameras, the ground spots of the hangar, cargo and weather scenes), the spawn map's world, and the menu canvas:
/// the top bar and its screens (welcome, profile, options, country, offers, fuel, flight hours, multiplayer), the
/// free-flight selection (aircraft, location, weather, payload), the missions menu and the Fly button.
/// The parts are in MenuShowroom.cs, MenuFreeFlight.cs and MenuMissions.cs.
/// </summary>
public static partial class MenuScene
{
    /// <summary>
    /// Shared by the builder methods so that one step can wire into what an earlier step made; each
    /// is null until its step in Build has run.
    /// </summary>
    static MenuSpawnController spawnController;
    static TopBarMenu topBar;
    static MenuFlyButton flyButton;
    static MenuFreeFlightSelection freeFlightSelection;
    static ClickSpawn clickSpawn;
    static CountryChooser countryChooser;
    static MenuProfile profile;

    /// <summary>
    /// Order matters throughout: topBar must exist before any top button, flyButton before the
    /// multiplayer menu and hours screen, countryChooser before the profile, and the profile before
    /// the flag button.
    /// </summary>
    public static void Build()
    {
        Showroom();
        SpawnMapWorld();

        GameObject canvas = Ui.Canvas("Menu Canvas");
        // Both backgrounds go to the game modes component below, which switches between them.
        var backgroundClosed = Ui.Image(canvas, "Background Closed").gameObject;
        var backgroundOpen = Ui.Image(canvas, "Background Open").gameObject;
        var header = Ui.Tmp(canvas, "Header", "Welcome");
        // the welcome fills in the profile before the top bar may close it (back from a flight it opens a mode)
        var welcome = Welcome(canvas);
        GameObject screens = Ui.Node(canvas, "Screens");
        // Every later top bar button is parented under this node and reads this field.
        topBar = Ui.Add<TopBarMenu>(screens, "Top Bar");
        Rect(topBar.gameObject, 0, 490, 1920, 100);

        // Fly button first: the family buttons and the game modes talk to it
        flyButton = FlyButton(canvas);
        var freeFlight = FreeFlight(canvas);
        var missions = Missions(canvas);

        countryChooser = CountryChooserPanel(screens);
        var profilePanel = Profile(screens);
        var options = Options(screens);
        var offers = Offers(screens);
        // Starts empty and inactive; its offer contents are added by FuelOffer once the fuel
        // button exists.
        var fuelPanel = Ui.Node(screens, "Fuel Offer", false);
        // Receives the Fly button, so it must come after FlyButton.
        var multiplayer = MultiplayerParts.Menu(canvas, screens, flyButton);
        // Sizes its lists from the Fly button's promo items, so it must come after FlyButton.
        var hoursScreen = FlightHoursScreen(screens);

        // game modes: Home, Free Flight and Missions; set up after the welcome has filled in the profile
        var gameModes = Ui.Add<MenuGameModes>(canvas, "Game Modes");
        var modes = Ui.Add<ToggleGroup>(topBar.gameObject, "Modes");
        // Lets both mode toggles be off at once, which is the state while Home is selected.
        modes.allowSwitchOff = true;
        // Not a popup and no panel, so TopButton adds no click listener; the two added next are
        // its only ones.
        var home = TopButton("Home", false, null, "HOME");
        home.GetComponent<Button>().onClick.AddPersistentListener(topBar.OnHomePressed);
        home.GetComponent<Button>().onClick.AddPersistentListener(gameModes.SetupGameMode);
        home.isSelected = true;
        Toggle freeFlightToggle = ModeToggle(modes, "Free Flight", gameModes, out TopBarMenuButton freeFlightButton);
        Toggle missionsToggle = ModeToggle(modes, "Missions", gameModes, out TopBarMenuButton missionsButton);
        // the missions tree fills in (and tells the Fly button the mission) once the mode is set
        missionsToggle.onValueChanged.AddPersistentListener(missions.transform.Find("Lines").gameObject.SetActive);
        gameModes.buttons = new[] { freeFlightToggle, missionsToggle };
        gameModes.backgroundClosed = backgroundClosed;
        gameModes.backgroundOpen = backgroundOpen;
        gameModes.selectionFreeFlight = freeFlight;
        gameModes.selectionMissions = missions;
        gameModes.headerText = header;
        gameModes.topBarMenu = topBar;
        gameModes.homeButton = home;

        var profileButton = TopButton("Profile", true, profilePanel, "PROFILE");
        var optionsButton = TopButton("Options", true, options.gameObject, "OPTIONS");
        var offersButton = TopButton("Offers", true, offers, "OFFERS");
        // The count text of this badge is filled by OfferNotification from the bundles listed
        // below.
        var badge = Ui.Node(offersButton.gameObject, "Badge");
        var notification = badge.AddComponent<OfferNotification>();
        notification.notificationText = Ui.Tmp(badge, "Count");
        // the premium club's offer has an empty slot: the badge counts the premium club itself
        notification.packBundles = new[] { "", "unlocksmissions", "arbus320" };
        var multiplayerButton = TopButton("Multiplayer", true, multiplayer, "MULTIPLAYER");
        // A popup with a panel, so a click both opens the fuel panel through the top bar and runs
        // the button's own onClick.
        var fuelButton = TopButton("Fuel", true, fuelPanel, null);
        // Puts the FuelBarController on the fuel button itself, which MenuStore.AddTo reads at the
        // end of Build.
        FuelBar(fuelButton.gameObject, fuelPanel);
        FuelOffer(fuelPanel, fuelButton);
        FlagButton();

        var hours = Ui.Button(topBar.gameObject, "Hours", null);
        // Stores the constant false as the argument, so every click calls showScreen(false).
        hours.onClick.AddPersistentListener<bool>(hoursScreen.showScreen, false);
        topBar.textHourLevel = Ui.Tmp(hours.gameObject, "Level");
        topBar.textHour = Ui.Tmp(hours.gameObject, "Time");

        topBar.menuGameModes = gameModes;
        // The panels the top bar manages; their order matches the popup buttons added above.
        topBar.AllPanels = new[] { profilePanel, options.gameObject, offers, fuelPanel, multiplayer };
        // Missions comes before Free Flight here, while gameModes.buttons lists them the other way
        // round.
        topBar.PlayToggles = new[] { missionsToggle, freeFlightToggle };
        // Holds every top button in the order they appear on the bar, with the two mode tabs right
        // after Home.
        topBar.lstMenuButtons = new[] { home, freeFlightButton, missionsButton, profileButton, optionsButton, offersButton, multiplayerButton, fuelButton };
        topBar.missionButton = missionsToggle;
        topBar.aircraftButton = freeFlightToggle;
        topBar.missionMenuButton = missionsButton;
        topBar.aircraftMenuButton = freeFlightButton;
        topBar.countryChooser = countryChooser;
        topBar.flightHourScreenManager = hoursScreen;
        // An empty array rather than null, so the top bar gets no volume sliders.
        topBar.volumeSliders = new Slider[0];
        topBar.menuGameOptions = options;
        flyButton.topBarMenu = topBar;

        // The profile field was set by Profile earlier in Build.
        welcome.menuProfile = profile;
        welcome.countryChooser = countryChooser;
        Tutorial(welcome.gameObject);

        // the screen is black until the first aircraft has loaded
        var fade = Ui.Image(canvas, "Fade");
        Rect(fade.gameObject, 0, 0, 1920, 1080);
        // spawnController must already be assigned by this point, which this method never does
        // itself, or this line throws.
        spawnController.fadeOutImage = fade;
        // GetComponent finds the controller because FuelBar added it to the fuel button's own
        // GameObject; MyImg is that bar's Fill image.
        MenuStore.AddTo(canvas, fuelButton.GetComponent<FuelBarController>().MyImg.gameObject, freeFlight, freeFlightToggle);
    }

    // ---- top bar ----

    static TopBarMenuButton TopButton(string name, bool popup, GameObject panel, string label)
    {
        // All top buttons share the top bar as parent and so appear in the order they are created.
        var button = Ui.Button(topBar.gameObject, name, null, label);
        var top = TopBarButton(button.gameObject, popup);
        // With a panel, a click passes that panel to the top bar; with none, a caller adds its own
        // listeners.
        if (panel != null)
            button.onClick.AddPersistentListener<GameObject>(topBar.OnButtonPressed, panel);
        // Popup listeners are added after the panel one, so a click runs OnButtonPressed first.
        if (popup)
            button.onClick.AddPersistentListener(top.onClick);
        return top;
    }

    /// <summary>
    /// Used for plain buttons and for the mode toggles, giving both the same bar and icon images
    /// and the same top bar reference.
    /// </summary>
    static TopBarMenuButton TopBarButton(GameObject go, bool popup)
    {
        var top = go.AddComponent<TopBarMenuButton>();
        top.imgBar = Ui.Image(go, "Bar");
        top.imgIcon = Ui.Image(go, "Icon");
        top.topBarMenu = topBar;
        top.isPopup = popup;
        return top;
    }

    /// <summary> A game mode tab: a toggle of the Modes group that selects its top bar button and sets the mode. </summary>
    static Toggle ModeToggle(ToggleGroup group, string name, MenuGameModes gameModes, out TopBarMenuButton top)
    {
        // Each tab is a Toggle under the top bar, placed in the shared group so turning one on
        // turns the other off.
        var toggle = Ui.Toggle(topBar.gameObject, name);
        Ui.Tmp(toggle.gameObject, "Text", name.ToUpperInvariant());
        toggle.group = group;
        top = TopBarButton(toggle.gameObject, false);
        // Every change of the toggle, on or off, runs the button's onClick first and then the mode
        // setup.
        toggle.onValueChanged.AddPersistentListener(top.onClick);
        toggle.onValueChanged.AddPersistentListener(gameModes.SetupGameMode);
        return toggle;
    }

    /// <summary>
    /// The fuel bar lives on the fuel button; its fill image, timer text and buy panel are children
    /// or the panel passed in.
    /// </summary>
    static void FuelBar(GameObject button, GameObject fuelPanel)
    {
        var bar = button.AddComponent<FuelBarController>();
        bar.MyImg = Ui.Image(button, "Fill");
        bar.Timertext = Ui.Tmp(button, "Timer");
        bar.PanelBuyFuel = fuelPanel;
    }

    /// <summary> The fuel offer: a video refills a unit of fuel; the premium club fills the tank. </summary>
    static void FuelOffer(GameObject panel, TopBarMenuButton fuelButton)
    {
        // The offer component sits on the fuel panel itself and keeps the top bar and fuel button
        // it can return to.
        var offer = panel.AddComponent<FuelOfferScreen>();
        offer.topBarMenu = topBar;
        offer.topbarButton = fuelButton;
        Ui.Tmp(panel, "Title", "OUT OF FUEL? WATCH A VIDEO TO REFILL ONE UNIT");
        Ui.Button(panel, "Watch Video", offer.WatchVideo, "WATCH VIDEO");
        Ui.Button(panel, "Premium", offer.BuyPremium, "PREMIUM CLUB: UNLIMITED FUEL");
        // Starts inactive; FuelOfferScreen decides when to show it.
        offer.NoVideoAvailable = Ui.Node(panel, "No Video", false);
        Ui.Tmp(offer.NoVideoAvailable, "Text", "NO VIDEO AVAILABLE");
    }

    /// <summary>
    /// Needs the profile and the country chooser, so it runs after both are built.
    /// </summary>
    static void FlagButton()
    {
        var flag = Ui.Button(topBar.gameObject, "Flag", null);
        // Stores true as the argument, so a click only ever opens the chooser; the profile's flag
        // button does the same.
        flag.onClick.AddPersistentListener<bool>(countryChooser.gameObject.SetActive, true);
        var manager = flag.gameObject.AddComponent<CountryFlagManager>();
        // Finds the profile's flag button, a direct child named Flag, and takes its Image; the
        // chooser also gets this top bar flag's image below.
        manager.imgFlag = profile.transform.Find("Flag").GetComponent<Image>();
        manager.countryChooser = countryChooser;
        manager.PanelFlag = countryChooser.gameObject;
        countryChooser.imgFlagMenu = flag.GetComponent<Image>();
    }

    static FlightHourScreenManager FlightHoursScreen(GameObject parent)
    {
        // Starts inactive; the Hours button and the top bar open it.
        var go = Ui.Node(parent, "Flight Hours Screen", false);
        var screen = go.AddComponent<FlightHourScreenManager>();
        screen.promoItens = flyButton.GetComponent<PromoItemsManager>();
        // One entry per promo item, that is one per family that needs flight hours; with two such
        // families, n is 2 and each of the four arrays has two slots.
        int n = screen.promoItens.promoItems.Length;
        screen.lstErns = new GameObject[n];
        screen.lstNotErns = new GameObject[n];
        screen.lstErnsTexts = new TextMeshProUGUI[n];
        screen.lstNotErnsTexts = new TextMeshProUGUI[n];
        // Index i in all four arrays refers to the same promo item, and each item node is named
        // after its bundle.
        for (int i = 0; i < n; i++)
        {
            var item = Ui.Node(go, screen.promoItens.promoItems[i].bundle);
            screen.lstErns[i] = Ui.Node(item, "Earned");
            screen.lstErnsTexts[i] = Ui.Tmp(screen.lstErns[i], "Text");
            screen.lstNotErns[i] = Ui.Node(item, "Not Earned");
            screen.lstNotErnsTexts[i] = Ui.Tmp(screen.lstNotErns[i], "Text");
        }
        screen.textDescription = Ui.Tmp(go, "Description");
        Ui.Button(go, "OK", screen.onOKClicked, "OK");
        // Close only hides this screen, while OK goes through the screen's own handler.
        Ui.Button(go, "Close", null, "X").onClick.AddPersistentListener<bool>(go.SetActive, false);
        return screen;
    }

    // ---- home: welcome, tutorial ----

    static MenuWelcomeConfig Welcome(GameObject canvas)
    {
        var go = Ui.Node(canvas, "Welcome");
        // Placed on the 1920 by 1080 layout at x -600, y 300, 600 wide and 200 high.
        Rect(go, -600, 300, 600, 200);
        var welcome = go.AddComponent<MenuWelcomeConfig>();
        welcome.PlayerName = Ui.Tmp(go, "Player Name");
        welcome.PlayerSkillLevel = Ui.Tmp(go, "Skill Level");
        welcome.FlightHours = Ui.Tmp(go, "Flight Hours");
        // The welcome panel has its own flag image, separate from the top bar flag and the profile
        // flag.
        welcome.playerFlag = Ui.Image(go, "Flag");
        return welcome;
    }

    /// <summary> The arrow that shows a new player where to start. </summary>
    static void Tutorial(GameObject parent)
    {
        // Built under the welcome node, so it is shown and hidden together with the welcome.
        var go = Ui.Node(parent, "Tutorial");
        var tutorial = go.AddComponent<MenuStartTutorial>();
        // The arrow's RectTransform and Image belong to the same child; the image is read back
        // from the rect.
        tutorial.arrow = Ui.Image(go, "Arrow").GetComponent<RectTransform>();
        tutorial.arrowImage = tutorial.arrow.GetComponent<Image>();
        tutorial.texto = Ui.Tmp(go, "Text", "CHOOSE YOUR AIRCRAFT AND FLY");
    }

    // ---- profile and country ----

    static readonly string[] Countries = { "United States", "Brazil", "United Kingdom", "Germany", "France", "Japan" };

    /// <summary>
    /// Starts inactive; both flag buttons open it.
    /// </summary>
    static CountryChooser CountryChooserPanel(GameObject parent)
    {
        var go = Ui.Node(parent, "Country Chooser", false);
        var chooser = go.AddComponent<CountryChooser>();
        var flags = Ui.Node(go, "Flags");
        chooser.lstFlags = new CountryFlagButton[Countries.Length];
        // lstFlags follows the order of Countries, so index i is always Countries[i].
        for (int i = 0; i < Countries.Length; i++)
        {
            var b = Ui.Button(flags, Countries[i], null, Countries[i]);
            // The sprite name drops spaces and lowercases, so United States gives
            // flag_unitedstates.
            b.GetComponent<Image>().sprite = new Sprite { name = "flag_" + Countries[i].Replace(" ", "").ToLowerInvariant() };
            chooser.lstFlags[i] = b.gameObject.AddComponent<CountryFlagButton>();
            // Each flag button's click goes to its own CountryFlagButton; OK then confirms through
            // the chooser.
            b.onClick.AddPersistentListener(chooser.lstFlags[i].onClick);
        }
        chooser.imgFlagToChoose = Ui.Image(go, "Chosen");
        Ui.Button(go, "OK", chooser.selectThisFlag, "OK");
        return chooser;
    }

    static GameObject Profile(GameObject parent)
    {
        // open as the scene starts, for the welcome to fill it in; going home closes it
        var go = Ui.Node(parent, "Profile");
        // Stored in the static field because FlagButton and the welcome read it later in Build.
        profile = go.AddComponent<MenuProfile>();
        profile.playerAvatar = Ui.Add<RawImage>(go, "Avatar");
        profile.playerName = Ui.Tmp(go, "Player Name");
        profile.rankingText = Ui.Tmp(go, "Ranking");
        profile.flightHoursText = Ui.Tmp(go, "Flight Hours");
        profile.aircraftOwnedText = Ui.Tmp(go, "Aircraft Owned");
        var flag = Ui.Button(go, "Flag", null);
        flag.onClick.AddPersistentListener<bool>(countryChooser.gameObject.SetActive, true);
        // The chooser keeps both this flag image and the top bar's, the two places a chosen flag
        // shows up.
        countryChooser.imgFlagProfile = flag.GetComponent<Image>();
        Ui.Button(go, "Leaderboard", profile.ShowLeaderboard, "LEADERBOARD");

        var skills = Ui.Node(go, "Skill Level");
        // Four cards in rank order; each starts with a locked image laid over its label.
        profile.studentCard = Card(skills, "Student");
        profile.privateCard = Card(skills, "Private");
        profile.commercialCard = Card(skills, "Commercial");
        profile.aceCard = Card(skills, "ACE");
        var badges = Ui.Node(go, "Mission Badges");
        profile.privateBadge = Ui.Image(badges, "Private").gameObject;
        profile.commercialBadge = Ui.Image(badges, "Commercial").gameObject;
        profile.warBadge = Ui.Image(badges, "War").gameObject;
        profile.exhibitionBadge = Ui.Image(badges, "Exhibition").gameObject;

        var achievements = Ui.Node(go, "Achievements");
        profile.percentageAchievment = Ui.Tmp(achievements, "Percentage");
        profile.sliderAchievment = Ui.Slider(achievements, "Progress");
        // the missions done (the missions helper's prefabs), the hours flown (minutes) and the aircraft flown
        foreach (var mission in MissionList())
            if (Enum.TryParse("MISSION_" + mission.category.ToString().ToUpperInvariant(), out AchievmentLine.TypeOfAchievment type))
                Achievement(achievements, mission.title, type, mission.title, mission.number);
        // For FLIGHT_HOUR the number is in minutes: 60 is one hour and 600 is ten.
        Achievement(achievements, "Fly 1 hour", AchievmentLine.TypeOfAchievment.FLIGHT_HOUR, "", 60);
        Achievement(achievements, "Fly 10 hours", AchievmentLine.TypeOfAchievment.FLIGHT_HOUR, "", 600);
        // For AIRCRAFT the text is the aircraft's id and the number is unused, left at 0.
        Achievement(achievements, "Fly the Cessna 172", AchievmentLine.TypeOfAchievment.AIRCRAFT, "cessna_172", 0);
        Achievement(achievements, "Fly the Cessna 182", AchievmentLine.TypeOfAchievment.AIRCRAFT, "cessna_182", 0);
        Achievement(achievements, "Fly the Airbus A320", AchievmentLine.TypeOfAchievment.AIRCRAFT, "a320", 0);
        Achievement(achievements, "Fly the Bell 206", AchievmentLine.TypeOfAchievment.AIRCRAFT, "bell_206", 0);
        return go;
    }

    static GameObject Card(GameObject parent, string name)
    {
        var card = Ui.Node(parent, name);
        // The label is the rank name in capitals, so ACE stays ACE and Student shows STUDENT.
        Ui.Tmp(card, "Text", name.ToUpperInvariant());
        Ui.Image(card, "Card Locked");
        return card;
    }

    static void Achievement(GameObject parent, string label, AchievmentLine.TypeOfAchievment type, string auxText, float auxNumber)
    {
        var go = Ui.Node(parent, label);
        var line = go.AddComponent<AchievmentLine>();
        line.typeOfAchievment = type;
        line.auxText = auxText;
        line.auxNumber = auxNumber;
        Ui.Tmp(go, "Text", label);
        // Starts inactive; AchievmentLine is given this node to show once the line is done.
        line.isDone = Ui.Node(go, "Done", false);
        Ui.Tmp(line.isDone, "Text", "DONE");
    }

    // ---- options ----

    static MenuGameOptions Options(GameObject parent)
    {
        // Starts inactive; the Options top button opens it through the top bar.
        var go = Ui.Node(parent, "Options", false);
        var options = go.AddComponent<MenuGameOptions>();
        // The three volume sliders run from 0 to 1 and start at 1, and each sends its new value to
        // its setter.
        options.masterVolumeSlider = Ui.Slider(go, "Master Volume", 0, 1, 1);
        options.masterVolumeSlider.onValueChanged.AddPersistentListener(options.SetMasterVolume);
        options.musicVolumeSlider = Ui.Slider(go, "Music Volume", 0, 1, 1);
        options.musicVolumeSlider.onValueChanged.AddPersistentListener(options.SetMusicVolume);
        options.sfxVolumeSlider = Ui.Slider(go, "SFX Volume", 0, 1, 1);
        options.sfxVolumeSlider.onValueChanged.AddPersistentListener(options.SetSfxVolume);

        // Metric and Imperial are separate toggles; MenuGameOptions is given both.
        options.metricToggle = OptionToggle(go, "Metric", options);
        options.imperialToggle = OptionToggle(go, "Imperial", options);
        options.accelerometerToggle = OptionToggle(go, "Accelerometer", options);
        options.joystickToggle = OptionToggle(go, "Joystick", options);

        // Runs from 0 to 6 and starts at 0, with its fill image added under the slider and the
        // label kept apart.
        options.videoQualitySlider = Ui.Slider(go, "Video Quality", 0, 6, 0, true);
        options.videoQualitySlider.onValueChanged.AddPersistentListener(options.SetVideoQuality);
        options.imgVideoQualityFill = Ui.Image(options.videoQualitySlider.gameObject, "Fill");
        options.videoQualityLabel = Ui.Tmp(go, "Video Quality Label");
        options.qualityAutomaticSlider = Ui.Slider(go, "Automatic Quality", 0, 1, 1, true);
        options.qualityAutomaticSlider.onValueChanged.AddPersistentListener(options.SetQualityAutomatic);

        Ui.Button(go, "More Games", options.MoreGamesClicked, "MORE GAMES");
        Ui.Button(go, "Rate Us", options.RateUsClicked, "RATE US");
        Ui.Button(go, "Bug Report", options.BugReportClicked, "REPORT A BUG");
        Ui.Button(go, "Restore Purchases", options.RestorePurchasesClicked, "RESTORE PURCHASES");
        return options;
    }

    static ToggleMenuOptions OptionToggle(GameObject parent, string name, MenuGameOptions options)
    {
        // Each option toggle is a Button whose own Image is the background, with a Selected image
        // added over it.
        var button = Ui.Button(parent, name, null, name.ToUpperInvariant());
        var toggle = button.gameObject.AddComponent<ToggleMenuOptions>();
        toggle.background = button.GetComponent<Image>();
        toggle.selected = Ui.Image(button.gameObject, "Selected");
        toggle.menuGameOptions = options;
        button.onClick.AddPersistentListener(toggle.onClick);
        return toggle;
    }

    // ---- store screens ----

    static GameObject Offers(GameObject parent)
    {
        var go = Ui.Node(parent, "Offers", false);
        // The offers sit in the scroll view's Content node, which is also set as the scroll
        // content.
        var scroll = Ui.Add<ScrollRect>(go, "Scroll");
        scroll.content = Ui.Node(scroll.gameObject, "Content").GetComponent<RectTransform>();
        GameObject content = scroll.content.gameObject;

        // The premium offer swaps its price for a member label once bought.
        var premium = Offer(content, "Premium Club", "premiumclubmonthly");
        var premiumSwap = premium.gameObject.AddComponent<DisableOfferButtonIfPremiumClub>();
        premiumSwap.hideIfPurchased = premium.priceLabel.gameObject;
        premiumSwap.showIfPurchased = Ui.Tmp(premium.gameObject, "Member", "YOU ARE A MEMBER").gameObject;
        foreach (string bundle in new[] { "unlocksmissions", "arbus320" })
        {
            // The name is Unlock Missions for that bundle and Airbus A320 for any other one in the
            // list.
            var offer = Offer(content, bundle == "unlocksmissions" ? "Unlock Missions" : "Airbus A320", bundle);
            var owned = offer.gameObject.AddComponent<CheckInappOwned>();
            owned.inappBundle = bundle;
            // CheckInappOwned gets the offer's own Button so it can act on it when the bundle is
            // owned.
            owned.myButton = offer.GetComponent<Button>();
        }
        go.AddComponent<MenuOffers>();
        return go;
    }

    static TGMenuBuyButton Offer(GameObject parent, string name, string bundle)
    {
        // The bundle is expected to be listed in TGInApps.INAPPS; Array.Find returns the type's
        // default when none matches, and its title and price are read next.
        TGInAppPurchase inapp = System.Array.Find(TGInApps.INAPPS, p => p.bundle == bundle);
        var button = Ui.Button(parent, name, null, inapp.title);
        var buy = button.gameObject.AddComponent<TGMenuBuyButton>();
        buy.bundle = bundle;
        buy.priceLabel = Ui.Tmp(button.gameObject, "Price", inapp.priceText);
        // The button's title and price come from the store entry, and a click goes to the buy
        // component.
        button.onClick.AddPersistentListener(buy.OnButtonPressed);
        return buy;
    }

    // ---- Fly ----

    /// <summary> The Fly button: its looks (fly, buy, hours, video, premium), the store item it sells and the
    /// families earned with flight hours. </summary>
    static MenuFlyButton FlyButton(GameObject canvas)
    {
        var button = Ui.Button(canvas, "Fly Button", null);
        // Bottom right of the 1920 by 1080 layout, 360 wide and 160 high.
        Rect(button.gameObject, 760, -440, 360, 160);
        var go = button.gameObject;
        // Added before PromoItemsManager and MenuFlyButton, so all three share the button's
        // GameObject.
        go.AddComponent<TGMenuBuyButton>();
        var promo = go.AddComponent<PromoItemsManager>();
        var earned = new System.Collections.Generic.List<PromoItemsManager.PromoItem>();
        // Only families with more than 0 hours become promo items; a family with 0 hours is left
        // out of this list and of the flight hours screen.
        foreach (var family in MenuPrefabs.Families)
            if (family.hours > 0)
                earned.Add(new PromoItemsManager.PromoItem { bundle = family.family, requiredHours = family.hours });
        promo.promoItems = earned.ToArray();
        var fly = go.AddComponent<MenuFlyButton>();
        // A click goes to MenuFlyButton, which switches between the styles below.
        button.onClick.AddPersistentListener(fly.OnButtonPressed);
        // Only the Fly style starts active; Buy, Hours, Video and Premium start hidden.
        fly.flyStyle = Ui.Node(go, "Fly");
        Ui.Tmp(fly.flyStyle, "Text", "FLY");
        fly.buyStyle = Ui.Node(go, "Buy", false);
        fly.inAppPrice = Ui.Tmp(fly.buyStyle, "Price");
        fly.inAppDescription = Ui.Tmp(fly.buyStyle, "Description");
        fly.hoursStyle = Ui.Node(go, "Hours", false);
        fly.hoursText = Ui.Tmp(fly.hoursStyle, "Text");
        fly.videoStyle = Ui.Node(go, "Video", false);
        Ui.Tmp(fly.videoStyle, "Text", "WATCH A VIDEO AND FLY");
        fly.premiumStyle = Ui.Node(go, "Premium", false);
        Ui.Tmp(fly.premiumStyle, "Text", "PREMIUM CLUB");
        return fly;
    }

    // ---- helpers ----

    static GameObject Rect(GameObject go, float x, float y, float width, float height)
    {
        // Sets the anchored position and the size in place and returns the same object so calls
        // can be chained.
        var rt = go.GetComponent<RectTransform>();
        rt.anchoredPosition = new Vector2(x, y);
        rt.sizeDelta = new Vector2(width, height);
        return go;
    }

    static GameObject Object3D(string name, GameObject parent, Vector3 position, Vector3 euler = default(Vector3))
    {
        var go = new GameObject(name);
        // SetParent with false keeps local values, so position and euler are always relative to
        // the parent, or to the scene root when the parent is null.
        if (parent != null)
            go.transform.SetParent(parent.transform, false);
        go.transform.localPosition = position;
        go.transform.localEulerAngles = euler;
        return go;
    }

    /// <summary>
    /// Makes count sprites named prefix plus index: Sprites("a", 3) gives a0, a1 and a2, and a
    /// count of 0 gives an empty array.
    /// </summary>
    static Sprite[] Sprites(string prefix, int count)
    {
        var sprites = new Sprite[count];
        for (int i = 0; i < count; i++)
            sprites[i] = new Sprite { name = prefix + i };
        return sprites;
    }
}
