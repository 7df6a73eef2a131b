/*
 * Assembles the whole game scene in code by creating GameObjects, adding components and assigning
 * their serialized references by hand. Build is the single entry point. It first creates the
 * camera, sky, menu audio, debug overlays and multiplayer object, then the HUD tree under GAME_UI,
 * and last GameManager, which receives the HUD, joystick and multiplayer references built before
 * it. Inside the HUD builder each part is assigned to HUDManager or a sibling component as soon as
 * it exists, so later steps (layout manager, tutorial indicator, pause and end screens) can read
 * rects and references from parts already built. Small helpers at the end size RectTransforms,
 * stretch panels, add EventTrigger entries and set a private field by reflection.
 */
using TMPro;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.UI;

/// <summary>
/// Builds GameScene as the Unity scene holds it: the main camera, the sky and weather rig (WorldSky), the HUD canvas
/// "GAME_UI" (HUDManager and every HUD part it drives, the pause, calibration, revive and end screens, the top
/// bar and the fade), the menu audio, the multiplayer manager, the debug overlays and GameManager, which loads the
/// aircraft and the city the menu chose. Inspector references and UI events are wired as the scene wires them.
/// </summary>
public static class GameScene
{
    /// <summary>
    /// Path from the canvas root to the HUD node, made of the names BuildHud gives the canvas, its
    /// Bkg node and the HUD node; it only stays valid while those names stay in step with this
    /// string.
    /// </summary>
    public const string Hud = "GAME_UI/Bkg/HUD";
    /// <summary>
    /// Extends the HUD path with the name OneSide gives the throttle slider in BuildHud.
    /// </summary>
    public const string ThrottleSlider = Hud + "/SliderThrottle";

    /// <summary>
    /// Order matters here: the HUD and the multiplayer manager must exist before GameManager is
    /// created, because GameManager's fields are filled from them right after.
    /// </summary>
    public static void Build()
    {
        BuildCamera();
        WorldSky.Build();
        BuildAudio();
        Scenery.AddDebug();

        // PhotonView is added first so it is already on the object when MultiplayerManager is
        // added next to it.
        var multiplayer = new GameObject("MultiplayerManager");
        multiplayer.AddComponent<PhotonView>();
        MultiplayerManager multiplayerManager = multiplayer.AddComponent<MultiplayerManager>();

        // The joystick is handed back through the out parameter because BuildHud's return value is
        // the HUDManager.
        HUDManager hud = BuildHud(out HUDJoystick joystick);

        var gmGo = new GameObject("GameManager");
        var gm = gmGo.AddComponent<GameManager>();
        gm.aircraftUI = hud;
        gm.joystickUI = joystick;
        gm.multiplayerManager = multiplayerManager;
        // ~0 sets every bit, so all three camera masks include every layer.
        gm.airplaneCameraLayerMask = ~0;
        gm.cockpitCameraLayerMask = ~0;
        gm.clearCameraLayerMask = ~0;
        // The replay music source sits on GameManager's own object, loops, and does not start by
        // itself; its clip is loaded by Resources path, and Resources.Load gives null when nothing
        // is found there.
        AudioSource replayMusic = gmGo.AddComponent<AudioSource>();
        replayMusic.playOnAwake = false;
        replayMusic.loop = true;
        replayMusic.clip = Resources.Load<AudioClip>("Music/replay");
        gmGo.AddComponent<CheckAirplanePosition>();
    }

    static void BuildCamera()
    {
        // The MainCamera tag is what lets Camera.main find this camera.
        var go = new GameObject("Main Camera");
        go.tag = "MainCamera";
        // The camera starts 10 units up and 30 units back from the origin, and sees out to 15000
        // units.
        go.transform.position = new Vector3(0, 10, -30);
        var camera = go.AddComponent<Camera>();
        camera.fieldOfView = 60;
        camera.farClipPlane = 15000;
        // The scene's AudioListener goes on the main camera.
        go.AddComponent<AudioListener>();
    }

    static void BuildAudio()
    {
        // Two child audio sources, click and chime, are given to MenuAudioManager; neither plays
        // on awake.
        var go = new GameObject("AudioManager");
        var audio = go.AddComponent<MenuAudioManager>();
        audio.audioClick = Source(go, "Click", "Sounds/click");
        audio.audioChime = Source(go, "Chime", "Sounds/chime");
    }

    // ---------------------------------------------------------------- HUD

    static HUDManager BuildHud(out HUDJoystick joystick)
    {
        // The canvas carries HUDManager and HUDInputBlocker at its root; Bkg and HUD below it are
        // stretched to fill the canvas.
        GameObject ui = Ui.Canvas("GAME_UI");
        var hud = ui.AddComponent<HUDManager>();
        var blocker = ui.AddComponent<HUDInputBlocker>();
        GameObject bkg = Stretch(Ui.Node(ui, "Bkg"));
        GameObject screen = Stretch(Ui.Node(bkg, "HUD"));
        // hudScreen is the HUD node; the calibration screen reads it later through hud.hudScreen,
        // so it must be set before CalibrateScreen runs.
        hud.hudScreen = screen;

        // Header: altitude, speed, RPM.
        GameObject header = Ui.Node(screen, "Header");
        // Size sets anchoredPosition and sizeDelta only, so the header is 500 units above its
        // anchor and 900 by 80 in size.
        Size(header, 0, 500, 900, 80);
        var info = header.AddComponent<HUDHeaderInfo>();
        info.textAltitude = Ui.Tmp(header, "Altitude");
        info.textSpeed = Ui.Tmp(header, "Speed");
        info.textRpm = Ui.Tmp(header, "RPM");
        hud.hudHeaderInfo = info;

        // Compass: the ruler slides inside its mask; airport marks go on the compass itself.
        GameObject compass = Ui.Node(screen, "Compass");
        Size(compass, 0, 430, 600, 50);
        // The ruler node is a child of Mask and is what HUDRuller is given to move, while the
        // heading text and airport icons hang on the compass node.
        var ruller = compass.AddComponent<HUDRuller>();
        GameObject mask = Ui.Node(compass, "Mask");
        GameObject ruler = Ui.Node(mask, "Ruler");
        // The ruler strip is 1440 wide and 40 high and holds four mark images, Marks0 to Marks3.
        Size(ruler, 0, 0, 1440, 40);
        for (int i = 0; i < 4; i++)
            Ui.Image(ruler, "Marks" + i);
        ruller.ruller = Rt(ruler);
        ruller.txtCompass = Ui.Tmp(compass, "Heading");
        ruller.airportIconPrefab = Resources.Load<GameObject>(GamePrefabs.AirportIcon);
        hud.hudRuller = ruller;

        // HUDNamesFade is shared: the spoiler toggle, the brake triggers, the camera button and
        // the input blocker are all given this same instance.
        var names = Ui.Add<HUDNamesFade>(screen, "Names");
        names.lblGear = Ui.Tmp(names.gameObject, "Gear");
        names.lblSpoiler = Ui.Tmp(names.gameObject, "Spoiler", "SPOILERS");
        names.lblBrake = Ui.Tmp(names.gameObject, "Brake", "BRAKE");
        names.lblCamera = Ui.Tmp(names.gameObject, "Camera");
        hud.namesFade = names;

        // The chat box sits beside the HUD, not in it: missions write to it through GameManager.ChatBox (found among
        // active objects) also while the calibration screen hides the HUD; the screens built after it cover it.
        var chat = Ui.Add<HUDChatBox>(bkg, "ChatBox");
        // The chat box keeps its own rect and its background rect.
        chat.myRect = Rt(chat);
        chat.background = Rt(Ui.Image(chat.gameObject, "Background"));
        chat.texto = Ui.Tmp(chat.gameObject, "Text");
        // The open and closed positions have the same height and differ only along x, where the
        // closed one is 1200 units to the left.
        chat.firstPosition = new Vector2(0, 300);
        chat.closedPosition = new Vector2(-1200, 300);
        hud.chatBox = chat;

        // Gear lamps and buttons, spoilers, brake, camera, pushback, pause.
        var gearState = Ui.Add<HUDGearState>(screen, "GearState");
        // The three lamps go into gearStates in the order Nose, Left, Right.
        gearState.gearStates = new[] { Ui.Image(gearState.gameObject, "Nose"), Ui.Image(gearState.gameObject, "Left"), Ui.Image(gearState.gameObject, "Right") };
        hud.hudGearState = gearState;
        // Both gear buttons share one Gear node, placed at x -860, the column where the other HUD
        // buttons and drawers also sit.
        GameObject gear = Ui.Node(screen, "Gear");
        Size(gear, -860, 200, 120, 120);
        hud.buttonGearUp = Ui.Button(gear, "ButtonGearUp", hud.onGearUpPress);
        hud.buttonGearDown = Ui.Button(gear, "ButtonGearDown", hud.onGearDownPress);

        // The spoiler toggle starts off and calls hud.onSpoilerPress first, then the spoiler label
        // fade, in the order the listeners are added.
        Toggle spoiler = Ui.Toggle(screen, "ButtonSpoiler", false, hud.onSpoilerPress);
        spoiler.onValueChanged.AddPersistentListener(names.fadeInSpoiler);
        Size(spoiler.gameObject, -860, 60, 120, 120);

        // The brake is a bare Image with an EventTrigger rather than a Button, so pressing and
        // releasing arrive as separate events.
        GameObject brake = Ui.Node(screen, "ButtonBrake");
        Size(brake, -860, -80, 120, 120);
        brake.AddComponent<Image>();
        // PointerDown sends true and PointerUp sends false, both to HUDManager and to the label
        // fade; each Trigger call appends its own entry, so the brake has two PointerDown and two
        // PointerUp entries.
        Trigger(brake, EventTriggerType.PointerDown, hud.onBrakePress, true);
        Trigger(brake, EventTriggerType.PointerDown, names.fadeInBrake, true);
        Trigger(brake, EventTriggerType.PointerUp, hud.onBrakePress, false);
        Trigger(brake, EventTriggerType.PointerUp, names.fadeInBrake, false);

        Button cameraButton = Ui.Button(screen, "Camera");
        Size(cameraButton.gameObject, -860, -220, 120, 120);
        // HUDCamera gets both icons and starts out showing the plain camera icon.
        var hudCamera = cameraButton.gameObject.AddComponent<HUDCamera>();
        hudCamera.MyImg = cameraButton.GetComponent<Image>();
        hudCamera.CameraIcon = Resources.Load<Sprite>("HUD/camera");
        hudCamera.ResetCameraIcon = Resources.Load<Sprite>("HUD/camera_reset");
        hudCamera.MyImg.sprite = hudCamera.CameraIcon;
        hudCamera.cameraDotPrefab = Resources.Load<GameObject>(GamePrefabs.CameraDot);
        hudCamera.namesFade = names;
        // The click goes to HUDCamera.onClick, which also has the camera dot prefab and the name
        // fade to work with.
        cameraButton.onClick.AddPersistentListener(hudCamera.onClick);
        hud.hudCamera = hudCamera;

        // Pushback follows the brake pattern: an Image with triggers that send true on press and
        // false on release to PushBackPressed.
        GameObject pushbackGo = Ui.Node(screen, "ButtonPushback");
        Size(pushbackGo, -860, -360, 120, 120);
        pushbackGo.AddComponent<Image>();
        var pushback = pushbackGo.AddComponent<PushbackAirplane>();
        Trigger(pushbackGo, EventTriggerType.PointerDown, pushback.PushBackPressed, true);
        Trigger(pushbackGo, EventTriggerType.PointerUp, pushback.PushBackPressed, false);
        hud.pushback = pushback;

        // The pause button keeps no reference; it only calls hud.onPausePress.
        Ui.Button(screen, "ButtonPause", hud.onPausePress);
        hud.fireMissileButton = Ui.Button(screen, "ButtonFireMissile");
        // The missile button is created but hidden at the start.
        hud.fireMissileButton.gameObject.SetActive(false);

        // Sliders: throttle, rudder, trim, reverser, flaps.
        hud.slideThrottle = OneSide(screen, "SliderThrottle", 800, 0, 0.8f, 1f);
        // The rudder is two-sided, from -1 to 1, resting at 0; HUDRudder also gets pointer down
        // and up events so it can tell when the finger lets go.
        hud.slideRudder = TwoSide(screen, "SliderRudder", 0, -460);
        var rudder = hud.slideRudder.gameObject.AddComponent<HUDRudder>();
        rudder.slider = hud.slideRudder;
        Trigger(rudder.gameObject, EventTriggerType.PointerDown, rudder.sliderPress);
        Trigger(rudder.gameObject, EventTriggerType.PointerUp, rudder.sliderRelease);
        hud.slideTrim = TwoSide(screen, "SliderTrim", 650, 0);
        // The reverser is built like the throttle but stored twice, as a Slider and as its
        // GameObject, because the layout manager takes the GameObject.
        hud.slideReverso = OneSide(screen, "SliderReverse", 700, -300, 0.8f, 1f);
        hud.sliderReverse = hud.slideReverso.gameObject;
        hud.flapManager = Flaps(screen, hud);

        // Drawers: lights, autopilot, engines.
        GameObject onOff = Resources.Load<GameObject>(GamePrefabs.OnOffItem);
        var lights = Drawer<HUDLight>(screen, "DrawerLight", 340, onOff);
        // The lights drawer also gets a Blink image child.
        lights.imgBlink = Ui.Image(lights.gameObject, "Blink");
        hud.hudLights = lights;
        hud.hudAutoPilot = AutoPilot(screen, onOff);
        hud.hudEngines = Engines(screen, onOff);

        hud.landingHelper = BuildLandingHelper(screen, hud);
        // LandingHelperWorld is a prefab reference, not a built object.
        hud.LandingHelperWorld = Resources.Load<GameObject>(GamePrefabs.LandingHelperWorld);

        var viewer = Ui.Add<DamageViewerController>(screen, "DamageViewer");
        viewer.OilLeakImg = Ui.Image(viewer.gameObject, "OilLeak");
        viewer.PistonFailImg = Ui.Image(viewer.gameObject, "PistonFailure");
        viewer.EngineFireImg = Ui.Image(viewer.gameObject, "EngineFire");
        viewer.EngineDmgImg = Ui.Image(viewer.gameObject, "EngineDamage");
        viewer.HeaderText = Ui.Tmp(viewer.gameObject, "Header", "ENGINE FAILURE");
        viewer.BoxBackground = Ui.Image(viewer.gameObject, "Box");
        // All six damage images and texts start disabled, so the viewer shows nothing until
        // something enables them.
        foreach (Behaviour b in new Behaviour[] { viewer.OilLeakImg, viewer.PistonFailImg, viewer.EngineFireImg, viewer.EngineDmgImg, viewer.HeaderText, viewer.BoxBackground })
            b.enabled = false;

        var feedback = Ui.Add<MissionFeedbackUI>(screen, "MissionFeedback");
        // The mission feedback has a 5 for shiftMessageTimer and a Message text child that is not
        // stored in any field.
        feedback.shiftMessageTimer = 5;
        feedback.gameObject.AddComponent<Image>();
        Ui.Tmp(feedback.gameObject, "Message");

        var target = Ui.Add<Image>(screen, "TargetHUD");
        // FSTargetHUD is given the HUD screen's rect.
        target.gameObject.AddComponent<FSTargetHUD>().screen = Rt(screen);

        // The layout manager only reads rects, so it has to come after every control, drawer and
        // slider above has been built.
        var layout = screen.AddComponent<HUDLayoutManager>();
        layout.buttonGear = Rt(gear);
        layout.buttonSpoiler = Rt(spoiler);
        layout.buttonBrake = Rt(brake);
        layout.buttonCamera = Rt(cameraButton);
        layout.buttonPushback = Rt(pushbackGo);
        layout.drawerLight = Rt(lights);
        layout.drawerAutomaticPilot = Rt(hud.hudAutoPilot);
        layout.drawerEngine = Rt(hud.hudEngines);
        layout.sliderFlap = Rt(hud.flapManager);
        layout.sliderTrim = Rt(hud.slideTrim);
        layout.ReverseSlider = hud.sliderReverse;
        hud.layoutManager = layout;

        // The virtual joystick, shown only when the joystick is the chosen controller.
        GameObject joystickGo = Ui.Node(screen, "Joystick");
        joystick = BuildJoystick(joystickGo);

        // Weather and throttle test panel of the mobile build.
        var force = screen.AddComponent<ForceThrottleMobile>();
        // ForceThrottleMobile is given the real throttle slider and a separate weather slider from
        // 0 to 7 that calls ChangeWeather.
        force.ThrottleSlider = hud.slideThrottle;
        GameObject debug = Ui.Node(screen, "DebugWeather");
        force.WeatherSlider = Ui.Slider(debug, "WeatherSlider", 0, 7, 0, true);
        force.WeatherSlider.onValueChanged.AddPersistentListener(force.ChangeWeather);
        force.WeatherText = Ui.Text(debug, "WeatherText");

        // The indicator reads the throttle, trim, flap, rudder, header and joystick rects, so it
        // must run after all of them exist.
        BuildIndicator(screen, hud, info, joystickGo);

        // Screens over the HUD.
        GameObject pause = Stretch(Ui.Node(bkg, "SCREEN PAUSE", false));
        hud.screenPause = pause;
        // The calibration screen is built before the pause screen because the controller choice
        // inside the pause screen keeps a reference to it.
        GameObject calibrate = CalibrateScreen(bkg, hud);
        hud.controllerType = PauseScreen(pause, hud, calibrate, joystickGo);
        hud.ReviveAirplanePanel = RevivePanel(bkg, hud);
        // The top bar must exist before EndScreen, which copies hud.topbarMenu.
        hud.topbarMenu = TopBar(bkg);
        hud.screenEndMission = EndScreen(bkg, hud);
        hud.prefabEndComplete = Resources.Load<GameObject>(GamePrefabs.MissionComplete);

        blocker.inputBlockerPanel = Stretch(Ui.Node(bkg, "InputBlocker", false));
        blocker.inputBlockerPanel.AddComponent<Image>();
        // The blocker's targets are the HUD node only; its panel stretches over the whole
        // background.
        blocker.targetParents = new[] { screen };
        blocker.namesFade = names;
        hud.inputBlocker = blocker;

        // The fade from black when the flight starts.
        Stretch(Ui.Add<Image>(ui, "Fade").gameObject).AddComponent<Fadeout>();
        return hud;
    }

    /// <summary>
    /// Builds a vertical slider from 0 to 1, starting at 0, 80 wide and 500 high, and lets
    /// HUDOneSideSlider redraw its Fill, White and Black images on every value change.
    /// </summary>
    static Slider OneSide(GameObject parent, string name, float x, float y, float pedalStart, float pedalEnd)
    {
        Slider slider = Ui.Slider(parent, name, 0, 1, 0);
        Size(slider.gameObject, x, y, 80, 500);
        var one = slider.gameObject.AddComponent<HUDOneSideSlider>();
        one.slider = slider;
        one.filledImage = Ui.Image(slider.gameObject, "Fill");
        one.imgWhite = Ui.Image(slider.gameObject, "White");
        one.imgBlack = Ui.Image(slider.gameObject, "Black");
        one.pedalStart = pedalStart;
        one.pedalEnd = pedalEnd;
        slider.onValueChanged.AddPersistentListener(one.onValueChange);
        return slider;
    }

    /// <summary>
    /// Builds a horizontal slider from -1 to 1, resting at 0, 500 wide and 80 high, with fill and
    /// white/black images for each side; both of its uses get the same pedal range, 0.5 to 0.9.
    /// </summary>
    static Slider TwoSide(GameObject parent, string name, float x, float y)
    {
        Slider slider = Ui.Slider(parent, name, -1, 1, 0);
        Size(slider.gameObject, x, y, 500, 80);
        var two = slider.gameObject.AddComponent<HUDTwoSideSlider>();
        two.slider = slider;
        two.leftImage = Ui.Image(slider.gameObject, "FillLeft");
        two.rightImage = Ui.Image(slider.gameObject, "FillRight");
        two.leftWhite = Ui.Image(slider.gameObject, "LeftWhite");
        two.leftBlack = Ui.Image(slider.gameObject, "LeftBlack");
        two.rightWhite = Ui.Image(slider.gameObject, "RightWhite");
        two.rightBlack = Ui.Image(slider.gameObject, "RightBlack");
        two.pedalStart = 0.5f;
        two.pedalEnd = 0.9f;
        slider.onValueChanged.AddPersistentListener(two.onValueChange);
        return slider;
    }

    /// <summary> The flap lever: a slider snapping to the aircraft's flap angles, showing the angle in digits. </summary>
    static HUDFlap Flaps(GameObject parent, HUDManager hud)
    {
        // The flap slider runs from 0 to 1 at x 550 and is 400 high.
        Slider slider = Ui.Slider(parent, "SliderFlap", 0, 1, 0);
        Size(slider.gameObject, 550, 0, 80, 400);
        var flap = slider.gameObject.AddComponent<HUDFlap>();
        flap.flapSlide = slider;
        flap.hudManager = hud;
        // The flap angle uses two digits, and the degree sign is a single letter covering the full
        // range 0 to 1.
        flap.reverseFont = Digits(slider.gameObject, "Degrees", slider, 2);
        flap.grauFont = Letter(slider.gameObject, "DegreeSign", 0, 1);
        // On each change HUDFlap is notified first, then the digit font.
        slider.onValueChanged.AddPersistentListener(flap.onSliderValueChange);
        slider.onValueChanged.AddPersistentListener(flap.reverseFont.onSliderValueChange);
        return flap;
    }

    /// <summary> A number drawn with digit sprites that fill white to black as the slider moves. </summary>
    static ReverseNumberFont Digits(GameObject parent, string name, Slider slider, int count)
    {
        // hasHundred is true only for three digits, which the fuel gauge uses; the flaps use two.
        var font = Ui.Add<ReverseNumberFont>(parent, name);
        font.slider = slider;
        font.hasHundred = count == 3;
        // Sprites HUD/number_0 to HUD/number_9 are loaded into slots 0 to 9.
        font.numbers = new Sprite[10];
        for (int i = 0; i < 10; i++)
            font.numbers[i] = Resources.Load<Sprite>("HUD/number_" + i);
        font.lstLetters = new ReverseNumberLetter[count];
        for (int i = 0; i < count; i++)
            font.lstLetters[i] = Letter(font.gameObject, "Digit" + i, i / (float)count, (i + 1) / (float)count);
        return font;
    }

    /// <summary>
    /// A letter is a white and a black image plus the slider range, pedalStart to pedalEnd, over
    /// which it changes.
    /// </summary>
    static ReverseNumberLetter Letter(GameObject parent, string name, float pedalStart, float pedalEnd)
    {
        var letter = Ui.Add<ReverseNumberLetter>(parent, name);
        letter.imgWhite = Ui.Image(letter.gameObject, "White");
        letter.imgBlack = Ui.Image(letter.gameObject, "Black");
        letter.pedalStart = pedalStart;
        letter.pedalEnd = pedalEnd;
        return letter;
    }

    /// <summary> A drawer that slides out of its button, with the row of on/off items HUDDrawerCreateAutomatically lays out. </summary>
    static T Drawer<T>(GameObject parent, string name, float y, GameObject onOffPrefab) where T : HUDDrawerComponent
    {
        // Every drawer sits at x -860, 120 by 120, and only y varies between them.
        GameObject go = Ui.Node(parent, name);
        Size(go, -860, y, 120, 120);
        var drawer = go.AddComponent<T>();
        drawer.myRect = Rt(go);
        drawer.imgBackgroundDeselected = Ui.Image(go, "BackgroundDeselected");
        drawer.imgBackgroundSelected = Ui.Image(go, "BackgroundSelected");
        GameObject maskGo = Ui.Node(go, "Mask");
        GameObject content = Ui.Node(maskGo, "Drawer");
        // The content starts with width 0 and height 120, and is a child of the Mask node.
        Size(content, 0, 0, 0, 120);
        drawer.drawer = Rt(content);
        var auto = content.AddComponent<HUDDrawerCreateAutomatically>();
        auto.rectDrawer = drawer.drawer;
        auto.rectMascaraLayout = Rt(maskGo);
        auto.rectBackgroundBlack = Rt(Ui.Image(content, "BackgroundBlack"));
        auto.prefabOnOff = onOffPrefab;
        drawer.drawerAutomatic = auto;
        // The open button calls showDrawer and the close button calls hideDrawer; their images are
        // kept so the drawer can swap them.
        Button open = Ui.Button(go, "ButtonOpen", drawer.showDrawer);
        drawer.btnDrawerDeselected = open;
        drawer.imgDrawerDeselected = open.GetComponent<Image>();
        Button close = Ui.Button(go, "ButtonClose", drawer.hideDrawer);
        drawer.btnDrawerSelected = close;
        drawer.imgDrawerSelected = close.GetComponent<Image>();
        return drawer;
    }

    static HUDAutoPilot AutoPilot(GameObject parent, GameObject onOff)
    {
        var ap = Drawer<HUDAutoPilot>(parent, "DrawerAutoPilot", 480, onOff);
        // OnOpenBar is added after showDrawer on the same open button, so it runs second.
        ap.btnDrawerDeselected.onClick.AddPersistentListener(ap.OnOpenBar);
        ap.imgCloud = Ui.Image(ap.gameObject, "Cloud");
        ap.rectCloud = Rt(ap.imgCloud);
        GameObject content = ap.drawer.gameObject;
        // Row i is cast to AutoPilotType i, so the titles, the enum and the value texts assigned
        // below all have to follow the same order: altitude, speed, heading, vertical speed.
        string[] titles = { "ALTITUDE", "SPEED", "HEADING", "VERTICAL SPEED" };
        ap.autoPilotTypes = new AutoPilotTypeController[4];
        TextMeshProUGUI[] values = new TextMeshProUGUI[4];
        for (int i = 0; i < 4; i++)
        {
            var row = Ui.Add<AutoPilotTypeController>(content, titles[i]);
            row.hudauto = ap;
            row.autoPilotType = (AutoPilotTypeController.AutoPilotType)i;
            ap.autoPilotTypes[i] = row;
            TextMeshProUGUI title = Ui.Tmp(row.gameObject, "Title", titles[i]);
            values[i] = Ui.Tmp(row.gameObject, "Value");
            // Every row except vertical speed gets an Enable toggle that starts off.
            if (row.autoPilotType != AutoPilotTypeController.AutoPilotType.VerticalSpeed)
                Ui.Toggle(row.gameObject, "Enable", false, row.OnClickEnableDisable);
            Button up = Ui.Button(row.gameObject, "ArrowUp");
            // Holding an arrow sends +1 or -1 to OnClickArrow, and releasing it calls OnArrowUp.
            Trigger(up.gameObject, EventTriggerType.PointerDown, row.OnClickArrow, 1);
            Trigger(up.gameObject, EventTriggerType.PointerUp, row.OnArrowUp);
            Button down = Ui.Button(row.gameObject, "ArrowDown");
            Trigger(down.gameObject, EventTriggerType.PointerDown, row.OnClickArrow, -1);
            Trigger(down.gameObject, EventTriggerType.PointerUp, row.OnArrowUp);
            // The speed row's title and its two arrows are kept apart as speedHeader and
            // SpeedGroup.
            if (row.autoPilotType == AutoPilotTypeController.AutoPilotType.Speed)
            {
                ap.speedHeader = title;
                ap.SpeedGroup = new[] { up, down };
            }
        }
        ap.altitudeText = values[0];
        ap.speedText = values[1];
        ap.headingText = values[2];
        ap.verticalSpeedText = values[3];
        return ap;
    }

    /// <summary> The engine drawer: a switch per engine, then the fuel dump button and the fuel gauge in percent. </summary>
    static HUDEngine Engines(GameObject parent, GameObject onOff)
    {
        var engines = Drawer<HUDEngine>(parent, "DrawerEngine", 200, onOff);
        // The fuel dump button and the gauge go into lstAfterDrawer below, along with a size of
        // 100.
        engines.sizeAfterDrawer = 100;
        GameObject content = engines.drawer.gameObject;
        engines.buttonDrop = Ui.Button(content, "ButtonFuelDump");
        engines.textDrop = Ui.Tmp(engines.buttonDrop.gameObject, "Text", "FUEL DUMP");
        // Fuel dump works on press and release through triggers, like the brake.
        Trigger(engines.buttonDrop.gameObject, EventTriggerType.PointerDown, engines.OnFuelPressed);
        Trigger(engines.buttonDrop.gameObject, EventTriggerType.PointerUp, engines.OnFuelReleased);

        // The gauge slider runs from 0 to 1 and starts full at 1; it is not interactable, so only
        // code moves it.
        Slider fuel = Ui.Slider(content, "Fuel", 0, 1, 1);
        fuel.interactable = false;
        var gauge = fuel.gameObject.AddComponent<HUDFuelConsumption>();
        gauge.fuelSlide = fuel;
        gauge.reverseFont = Digits(fuel.gameObject, "Percent", fuel, 3);
        gauge.percentFont = Letter(fuel.gameObject, "PercentSign", 0, 1);
        // The three digits update before HUDFuelConsumption does.
        fuel.onValueChanged.AddPersistentListener(gauge.reverseFont.onSliderValueChange);
        fuel.onValueChanged.AddPersistentListener(gauge.onSliderValueChange);
        engines.FuelSlider = fuel;
        engines.lstAfterDrawer = new[] { Rt(engines.buttonDrop), Rt(fuel) };
        return engines;
    }

    static LandingHelper BuildLandingHelper(GameObject screen, HUDManager hud)
    {
        var helper = Ui.Add<LandingHelper>(screen, "LandingHelper");
        helper.hudManager = hud;
        // The objective pin is the Image on the helper's own object, and the arrow, ETA and
        // distance are its children.
        helper.objectivePin = helper.gameObject.AddComponent<Image>();
        helper.spinningArrow = Ui.Image(helper.gameObject, "Arrow");
        helper.textETA = Ui.Tmp(helper.gameObject, "ETA");
        helper.textDistance = Ui.Tmp(helper.gameObject, "Distance");
        return helper;
    }

    static HUDJoystick BuildJoystick(GameObject go)
    {
        Size(go, -700, -300, 300, 300);
        var rt = Rt(go);
        // The pivot is set to the bottom left corner after Size, so the anchored position (-700,
        // -300) places that corner.
        rt.pivot = Vector2.zero;
        var joystick = go.AddComponent<HUDJoystick>();
        joystick.rectJoystickParent = rt;
        joystick.imgArea = go.AddComponent<Image>();
        joystick.imgBorda = Ui.Image(go, "Border");
        joystick.imgCenter = Ui.Image(go, "Center");
        joystick.rectCenter = Rt(joystick.imgCenter);
        // The center knob is 100 by 100 inside the 300 by 300 area.
        joystick.rectCenter.sizeDelta = new Vector2(100, 100);
        joystick.imgFeedBack = Ui.Image(go, "Feedback");
        joystick.rectFeedback = Rt(joystick.imgFeedBack);
        return joystick;
    }

    /// <summary> The tutorial pointer and where it points for each HUDIndicator.HUDObjects entry, in the enum's order. </summary>
    static void BuildIndicator(GameObject screen, HUDManager hud, HUDHeaderInfo header, GameObject joystick)
    {
        var go = Ui.Node(screen, "HUDIndicator");
        var image = go.AddComponent<Image>();
        // The pointer image starts with a fill amount of 0.
        image.fillAmount = 0;
        var indicator = go.AddComponent<HUDIndicator>();
        // Eight targets give eight configs, and each config only sets its rect.
        RectTransform[] targets = { Rt(hud.slideThrottle), Rt(hud.slideTrim), Rt(hud.flapManager), Rt(hud.slideRudder),
            Rt(header), Rt(header.textAltitude), Rt(header.textRpm), Rt(joystick) };
        var configs = new HUDIndicator.ShowConfig[targets.Length];
        for (int i = 0; i < targets.Length; i++)
            configs[i] = new HUDIndicator.ShowConfig { rectTransform = targets[i] };
        GameObject tilt = Ui.Node(screen, "TiltHint");
        tilt.AddComponent<Image>();
        // Both fields are private, so they are set by reflection; if a field name no longer
        // matches, GetField returns null and SetValue throws.
        Set(indicator, "defaultConfigs", configs);
        Set(indicator, "specialControls", new[] { new HUDIndicator.SpecialControlDisplay { gameObject = tilt } });
    }

    // ---------------------------------------------------------------- screens

    /// <summary>
    /// The pause screen: simulation speed, flight hours, resume, restart, menu, best moments, the failures
    /// ("Background/SimulationPaused/Failures", with HUDManager's references to them as the inspector holds them) and the
    /// controller choice.
    /// </summary>
    static HUDControllerType PauseScreen(GameObject pause, HUDManager hud, GameObject calibrate, GameObject joystick)
    {
        // Background and SimulationPaused are both stretched, so the paused content fills the
        // pause screen.
        GameObject paused = Stretch(Ui.Node(Stretch(Ui.Node(pause, "Background")), "SimulationPaused"));
        Ui.Tmp(paused, "Title", "SIMULATION PAUSED");

        GameObject failures = Ui.Node(paused, "Failures");
        // A new FailureButtonRefs holds the four failure buttons, each of which calls its own
        // HUDManager switch.
        hud.failureButtons = new HUDManager.FailureButtonRefs();
        hud.failureButtons.oilLeak = Failure(failures, "Oil Leak", hud.SwitchDamageOilLeak);
        hud.failureButtons.pistonFailure = Failure(failures, "Piston Failure", hud.SwitchDamagePitonFailure);
        hud.failureButtons.engineFire = Failure(failures, "Engine Fire", hud.SwitchDamageEngineFire);
        hud.failureButtons.engineDamage = Failure(failures, "Engine Damage", hud.SwitchDamageEngineDamage);

        // Simulation speed runs from 1 to 4 and starts at 1; the slider passes itself to
        // ChangeSimulationSpeed, and the text starts at 1X.
        Slider speed = Ui.Slider(paused, "SimulationSpeed", 1, 4, 1, true);
        speed.onValueChanged.AddPersistentListener<Slider>(hud.ChangeSimulationSpeed, speed);
        hud.simulationSpeedText = Ui.Tmp(paused, "SimulationSpeedText", "1X");

        var hours = Ui.Add<HUDShowFlightHours>(paused, "FlightHours");
        hours.textHours = Ui.Tmp(hours.gameObject, "Text");

        Button resume = Ui.Button(paused, "ButtonResume", hud.onResume, "RESUME");
        var plane = resume.gameObject.AddComponent<HUDResumeGame>();
        // The resume button draws 30 marks, and each mark's HUDTracoFade is told its own index 0
        // to 29 next to the plane image.
        plane.tracos = new RectTransform[30];
        for (int i = 0; i < plane.tracos.Length; i++)
        {
            Image mark = Ui.Image(resume.gameObject, "Mark" + i);
            var fade = mark.gameObject.AddComponent<HUDTracoFade>();
            fade.myImage = mark;
            fade.myIndex = i;
            plane.tracos[i] = Rt(mark);
        }
        plane.aviao = Rt(Ui.Image(resume.gameObject, "Plane"));
        Ui.Button(paused, "ButtonRestart", hud.RestartGame, "RESTART");
        Ui.Button(paused, "ButtonMenu", hud.ReturnToMenu, "MENU");

        Button best = Ui.Button(paused, "ButtonBestMoments", hud.PlayBestMoments);
        var disabler = best.gameObject.AddComponent<PauseBestMomentsDisabler>();
        disabler.playVideoBtn = best;
        disabler.textBestMoments = Ui.Tmp(best.gameObject, "Text", "BEST MOMENTS");

        // The mission block panel is the only entry in missionPauseBlockPanel.
        GameObject block = Ui.Node(paused, "MissionBlock", false);
        block.AddComponent<Image>();
        hud.missionPauseBlockPanel = new[] { block };

        var controller = Ui.Add<HUDControllerType>(paused, "Controller");
        GameObject c = controller.gameObject;
        controller.hudManager = hud;
        controller.calibrateScreen = calibrate;
        controller.joystickVirtual = joystick;
        // Both controller buttons call onClickActivateAccelerometer, with true for the
        // accelerometer and false for the joystick.
        controller.toggleAccelerometer = PauseToggle(c, "ButtonAccelerometer");
        controller.toggleAccelerometer.GetComponent<Button>().onClick.AddPersistentListener<bool>(controller.onClickActivateAccelerometer, true);
        controller.toggleJoystick = PauseToggle(c, "ButtonJoystick");
        controller.toggleJoystick.GetComponent<Button>().onClick.AddPersistentListener<bool>(controller.onClickActivateAccelerometer, false);
        controller.imgAccelerometer = Ui.Image(c, "ImageAccelerometer").gameObject;
        controller.imgJoystick = Ui.Image(c, "ImageJoystick").gameObject;
        // The calibrate button's label is kept in textCalibrate.
        controller.buttonCalibrate = Ui.Button(c, "ButtonCalibrate", controller.calibrateClicked);
        controller.textCalibrate = Ui.Tmp(controller.buttonCalibrate.gameObject, "Text");
        return controller;
    }

    /// <summary>
    /// The visible label is the name upper-cased, so "Oil Leak" shows "OIL LEAK"; BkgSelecao and
    /// BkgSelecaoOn are kept as the selection backgrounds.
    /// </summary>
    static HUDManager.FailureButton Failure(GameObject parent, string name, UnityAction onClick)
    {
        Button button = Ui.Button(parent, name, onClick, name.ToUpper());
        var failure = new HUDManager.FailureButton { button = button, selectBkg = Ui.Image(button.gameObject, "BkgSelecao") };
        failure.selectOn = Ui.Node(button.gameObject, "BkgSelecaoOn", false);
        failure.selectOn.AddComponent<Image>();
        return failure;
    }

    static HUDPauseToggleButton PauseToggle(GameObject parent, string name)
    {
        Button button = Ui.Button(parent, name);
        var toggle = button.gameObject.AddComponent<HUDPauseToggleButton>();
        toggle.selected = Ui.Node(button.gameObject, "Selected");
        toggle.selected.AddComponent<Image>();
        toggle.deSelected = Ui.Node(button.gameObject, "Deselected");
        toggle.deSelected.AddComponent<Image>();
        // preventAutoStart is set on every pause toggle this helper builds.
        toggle.preventAutoStart = true;
        return toggle;
    }

    /// <summary> The calibration screen: a tap anywhere takes the device's pose as neutral and resumes. </summary>
    static GameObject CalibrateScreen(GameObject bkg, HUDManager hud)
    {
        GameObject go = Stretch(Ui.Node(bkg, "CalibrateScreen", false));
        go.AddComponent<Image>();
        var calibrate = go.AddComponent<HUDCalibrate>();
        calibrate.hudManager = hud;
        calibrate.hudScreen = hud.hudScreen;
        // A Button covering the whole stretched screen is what makes a tap anywhere call
        // HUDCalibrate.onClick.
        go.AddComponent<Button>().onClick.AddPersistentListener(calibrate.onClick);
        Ui.Tmp(go, "Text", "HOLD YOUR DEVICE IN A COMFORTABLE POSITION AND TAP THE SCREEN");
        return go;
    }

    static GameObject RevivePanel(GameObject bkg, HUDManager hud)
    {
        GameObject go = Stretch(Ui.Node(bkg, "ReviveAirplanePanel", false));
        go.AddComponent<Image>();
        Ui.Tmp(go, "Title", "AIRCRAFT DESTROYED");
        // TextRevive is the text inside the revive button, and the button calls RestoreAirplane.
        hud.TextRevive = Ui.Tmp(Ui.Button(go, "ButtonRevive", hud.RestoreAirplane).gameObject, "Text", "WATCH A VIDEO TO REVIVE");
        Ui.Button(go, "ButtonGiveUp", hud.GiveUp, "GIVE UP");
        return go;
    }

    /// <summary> The top bar shown over the pause and end screens: home, free flight and missions leave the flight after a confirmation. </summary>
    static GameObject TopBar(GameObject bkg)
    {
        GameObject go = Ui.Node(bkg, "TopBar", false);
        // The width is Screen.width as read at build time and is set only once.
        Size(go, 0, 490, Screen.width, 100);
        var topBarUi = go.AddComponent<TopBarGameUI>();
        var topBar = go.AddComponent<TopBarMenu>();
        var modes = go.AddComponent<MenuGameModes>();
        // MenuGameModes is added but left disabled.
        modes.enabled = false;
        topBar.isGame = true;
        topBar.menuGameModes = modes;
        // AllPanels and volumeSliders are set to empty arrays, not left null.
        topBar.AllPanels = new GameObject[0];
        topBar.volumeSliders = new Slider[0];
        topBar.aircraftButton = Ui.Toggle(go, "ToggleFreeFlight");
        topBar.missionButton = Ui.Toggle(go, "ToggleMissions");
        // PlayToggles lists missions first, then free flight, and modes.buttons is given the same
        // array instance.
        topBar.PlayToggles = new[] { topBar.missionButton, topBar.aircraftButton };
        modes.buttons = topBar.PlayToggles;
        modes.topBarMenu = topBar;
        modes.isGameScene = true;
        modes.headerText = Ui.Tmp(go, "Header");
        topBar.textHour = Ui.Tmp(go, "FlightHours");
        topBar.textHourLevel = Ui.Tmp(go, "Rank");

        topBar.MessageBoxGoToMenu = Ui.Node(go, "MessageBox", false);
        topBar.textAreYouSure = Ui.Tmp(topBar.MessageBoxGoToMenu, "Text");
        Ui.Button(topBar.MessageBoxGoToMenu, "ButtonYes", topBar.OnQuitPressed, "YES");
        Ui.Button(topBar.MessageBoxGoToMenu, "ButtonNo", topBar.CloseMessageBox, "NO");

        var buttons = new TopBarMenuButton[3];
        string[] names = { "ButtonHome", "ButtonFreeFlight", "ButtonMissions" };
        for (int i = 0; i < 3; i++)
        {
            Button b = Ui.Button(go, names[i]);
            var tab = b.gameObject.AddComponent<TopBarMenuButton>();
            tab.topBarMenu = topBar;
            tab.imgBar = Ui.Image(b.gameObject, "Bar");
            tab.imgIcon = Ui.Image(b.gameObject, "Icon");
            b.onClick.AddPersistentListener(tab.onClick);
            // A tab click calls the tab's own onClick first, then TopBarGameUI.onClick with a
            // screen type picked by index: 0 gives HOME, 1 gives FREE_FLIGHT and 2 gives MISSION.
            b.onClick.AddPersistentListener<int>(topBarUi.onClick, i == 0 ? (int)TopBarGameUI.ScreenType.HOME : i == 1 ? (int)TopBarGameUI.ScreenType.FREE_FLIGHT : (int)TopBarGameUI.ScreenType.MISSION);
            buttons[i] = tab;
        }
        topBar.lstMenuButtons = buttons;
        modes.homeButton = buttons[0];
        topBarUi.menuGameModes = modes;
        topBarUi.topbar = topBar;
        // The home tab's icon is the one TopBarGameUI can swap to the finished sprite.
        topBarUi.imageHome = buttons[0].imgIcon;
        topBarUi.sptFinished = Resources.Load<Sprite>("HUD/home_finished");
        return go;
    }

    /// <summary> The end of flight screen: the result, the flight time and its doubling by a video or the club. </summary>
    static GameObject EndScreen(GameObject bkg, HUDManager hud)
    {
        GameObject go = Stretch(Ui.Node(bkg, "SCREEN END", false));
        var end = go.AddComponent<HudEndMissionManager>();
        // This copies hud.topbarMenu, so TopBar must have run before it.
        end.topbarMenu = hud.topbarMenu;
        end.icon = Ui.Image(go, "Icon");
        end.iconAccomplished = Resources.Load<Sprite>("HUD/accomplished");
        end.iconFailed = Resources.Load<Sprite>("HUD/failed");
        end.textTittle = Ui.Tmp(go, "Title");
        end.textFlightHourTotal = Ui.Tmp(go, "FlightHoursTotal");
        end.congratulationScreen = Rt(Ui.Node(go, "Hours"));
        GameObject hours = end.congratulationScreen.gameObject;
        end.textTimePlayed = Ui.Tmp(hours, "TimePlayed");
        end.tittle = Ui.Tmp(hours, "ClubTitle", "PREMIUM CLUB").gameObject;
        end.included = Ui.Tmp(hours, "ClubIncluded", "DOUBLE FLIGHT HOURS INCLUDED").gameObject;
        end.texto = Ui.Tmp(hours, "ClubText", "JOIN THE CLUB TO DOUBLE YOUR FLIGHT HOURS").gameObject;
        end.painelWatchVideo = Ui.Node(hours, "WatchVideo");
        Button watch = Ui.Button(end.painelWatchVideo, "ButtonWatchVideo", end.onClickShowVideo, "WATCH A VIDEO TO DOUBLE");
        // HUDDoubleHours is a child of the watch button but is given the button's rect.
        Ui.Add<HUDDoubleHours>(watch.gameObject, "DoubleHours").myRect = Rt(watch);
        end.painelVideoWatched = Ui.Node(hours, "VideoWatched");
        end.textVideoWatched = Ui.Tmp(end.painelVideoWatched, "Text");
        end.painelMember = Ui.Node(hours, "Member");
        end.textPremiumClub = Ui.Tmp(end.painelMember, "Text");
        end.painelNotMember = Ui.Node(hours, "NotMember");
        end.textTotal = Ui.Tmp(hours, "Total");

        end.panelButtonAccomplished = Ui.Node(go, "ButtonsAccomplished");
        end.panelButtonFailed = Ui.Node(go, "ButtonsFailed");
        // Both button panels get Menu and Restart, and the restart label is TRY AGAIN on the
        // failed panel and FLY AGAIN on the accomplished one.
        foreach (GameObject panel in new[] { end.panelButtonAccomplished, end.panelButtonFailed })
        {
            Ui.Button(panel, "ButtonMenu", hud.ReturnToMenu, "MENU");
            Ui.Button(panel, "ButtonRestart", hud.RestartGame, panel == end.panelButtonFailed ? "TRY AGAIN" : "FLY AGAIN");
        }
        return go;
    }

    // ---------------------------------------------------------------- helpers

    static RectTransform Rt(Component c) { return c.GetComponent<RectTransform>(); }
    /// <summary>
    /// Each overload returns whatever GetComponent finds; Size and Stretch use the result straight
    /// away, so their GameObject must have a RectTransform.
    /// </summary>
    static RectTransform Rt(GameObject go) { return go.GetComponent<RectTransform>(); }

    static void Size(GameObject go, float x, float y, float width, float height)
    {
        RectTransform rt = Rt(go);
        // The position is relative to the anchors, and neither the anchors nor the pivot are
        // changed here.
        rt.anchoredPosition = new Vector2(x, y);
        rt.sizeDelta = new Vector2(width, height);
    }

    /// <summary> Fills its parent's rect (anchors at the corners). </summary>
    static GameObject Stretch(GameObject go)
    {
        RectTransform rt = Rt(go);
        rt.anchorMin = Vector2.zero;
        rt.anchorMax = Vector2.one;
        // With the anchors at the corners, a zero sizeDelta makes the rect exactly match its
        // parent; anchoredPosition is left as it is.
        rt.sizeDelta = Vector2.zero;
        return go;
    }

    static AudioSource Source(GameObject parent, string name, string clip)
    {
        var source = Ui.Child(parent, name).AddComponent<AudioSource>();
        source.playOnAwake = false;
        // Each sound gets its own child object, and none plays on awake.
        source.clip = Resources.Load<AudioClip>(clip);
        return source;
    }

    static EventTrigger.Entry Entry(GameObject go, EventTriggerType type)
    {
        // One EventTrigger per object is reused, but every call appends a new entry even when one
        // for the same event type already exists, and the entries fire in list order.
        var trigger = go.GetComponent<EventTrigger>();
        if (trigger == null)
            trigger = go.AddComponent<EventTrigger>();
        var entry = new EventTrigger.Entry { eventID = type };
        trigger.triggers.Add(entry);
        return entry;
    }

    static void Trigger(GameObject go, EventTriggerType type, UnityAction call)
    {
        Entry(go, type).callback.AddPersistentListener(call);
    }

    /// <summary>
    /// The argument is fixed when the trigger is built, for example true or false for press and
    /// release, or 1 or -1 for the autopilot arrows.
    /// </summary>
    static void Trigger<T>(GameObject go, EventTriggerType type, UnityAction<T> call, T argument)
    {
        Entry(go, type).callback.AddPersistentListener(call, argument);
    }

    /// <summary> A private serialized field, as the inspector sets it. </summary>
    static void Set(object target, string field, object value)
    {
        target.GetType().GetField(field, System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).SetValue(target, value);
    }
}
