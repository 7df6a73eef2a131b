using TMPro;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Registers the prefabs GameScene loads by name ("TGSayManager", "ReplayObject") and the prefab assets its objects
/// reference in the inspector (the HUD's item prefabs, the landing square, the mission result animation), which the
/// scene builder fetches through the paths below. (The weather's prefabs are WorldSky's.)
/// </summary>
public static class GamePrefabs
{
    public const string OnOffItem = "GameScene/HUDOnOffItem";
    public const string CameraDot = "GameScene/HUDCameraDot";
    public const string AirportIcon = "GameScene/HUDAirportIcon";
    public const string LandingHelperWorld = "GameScene/LandingHelperWorld";
    public const string MissionComplete = "GameScene/MissionComplete";

    public static void Register()
    {
        EngineLoop.RegisterPrefab("TGSayManager", BuildTGSay);
        EngineLoop.RegisterPrefab("ReplayObject", BuildReplayObject);
        EngineLoop.RegisterPrefab(OnOffItem, BuildOnOffItem);
        EngineLoop.RegisterPrefab(CameraDot, BuildCameraDot);
        EngineLoop.RegisterPrefab(AirportIcon, BuildAirportIcon);
        EngineLoop.RegisterPrefab(LandingHelperWorld, BuildLandingHelperWorld);
        EngineLoop.RegisterPrefab(MissionComplete, BuildMissionComplete);
    }

    /// <summary> Blank spoken words of 0.6 s named "&lt;name&gt;_&lt;i&gt;". </summary>
    static AudioClip[] Clips(string name, int count)
    {
        var clips = new AudioClip[count];
        for (int i = 0; i < count; i++)
            clips[i] = new AudioClip { name = name + "_" + i, length = 0.6f };
        return clips;
    }

    /// <summary> The voice callouts: each phrase for the instructor (0) and the tower (1); numbers 0-19 then the tens 20-90. </summary>
    static GameObject BuildTGSay()
    {
        var go = new GameObject("TGSayManager");
        var say = go.AddComponent<TGSay>();
        say.myAudio = go.AddComponent<AudioSource>();
        say.myAudio.playOnAwake = false;
        say.climbTo = Clips("climb_to", 2); say.descendTo = Clips("descend_to", 2); say.degrees = Clips("degrees", 2);
        say.turnLeftTo = Clips("turn_left_to", 2); say.turnRightTo = Clips("turn_right_to", 2);
        say.feet = Clips("foot", 2); say.feets = Clips("feet", 2); say.meter = Clips("meter", 2); say.meters = Clips("meters", 2);
        say.kilometerPerHour = Clips("kilometer_per_hour", 2); say.kilometersPerHour = Clips("kilometers_per_hour", 2);
        say.milePerHour = Clips("mile_per_hour", 2); say.milesPerHour = Clips("miles_per_hour", 2);
        say.thousand = Clips("thousand", 2); say.hundred = Clips("hundred", 2);
        say.reachTheSpeedOf = Clips("reach_the_speed_of", 2); say.and = Clips("and", 2); say.lazyProgramer = Clips("zero_zero", 2);
        say.numbersInstrutor = Clips("instructor_number", 28);
        say.numbersTower = Clips("tower_number", 28);
        return go;
    }

    /// <summary> The replay overlay: a canvas whose child "ReplayCanvas" shows who flew what, where and when. </summary>
    static GameObject BuildReplayObject()
    {
        var go = new GameObject("ReplayObject", typeof(RectTransform));
        go.AddComponent<Canvas>();
        var canvas = Ui.Node(go, "ReplayCanvas");
        var info = canvas.AddComponent<InfoBoxBehaviour>();
        info.myAnimator = canvas.AddComponent<Animator>();
        info.fadeImage = Ui.Image(canvas, "Fade");
        info.infoBoxObject = Ui.Node(canvas, "InfoBox", false);
        info.upperText = Ui.Tmp(info.infoBoxObject, "UpperText");
        info.lowerText = Ui.Tmp(info.infoBoxObject, "LowerText");
        return go;
    }

    /// <summary> One switch of a HUD drawer (an engine, a light): on and off images, a label, a click that flips it. </summary>
    static GameObject BuildOnOffItem()
    {
        var go = new GameObject("OnOffItem", typeof(RectTransform));
        var item = go.AddComponent<HUDOnOffComponent>();
        item.myRect = go.GetComponent<RectTransform>();
        item.myRect.sizeDelta = new Vector2(160, 120);
        item.buttonOn = Ui.Image(go, "On");
        item.buttonOff = Ui.Image(go, "Off");
        item.label = Ui.Tmp(go, "Label");
        go.AddComponent<Image>();
        go.AddComponent<Button>().onClick.AddPersistentListener(item.onClick);
        return go;
    }

    static GameObject BuildCameraDot()
    {
        var go = new GameObject("CameraDot", typeof(RectTransform));
        var dot = go.AddComponent<HUDCameraDot>();
        dot.myRect = go.GetComponent<RectTransform>();
        dot.myRect.sizeDelta = new Vector2(12, 12);
        go.AddComponent<Image>();
        dot.imageOn = Ui.Image(go, "On");
        return go;
    }

    static GameObject BuildAirportIcon()
    {
        var go = new GameObject("AirportIcon", typeof(RectTransform));
        go.GetComponent<RectTransform>().sizeDelta = new Vector2(60, 40);
        var icon = go.AddComponent<HUDRulerAirport>();
        icon.airportIcon = Ui.Image(go, "Icon");
        icon.airportIcao = Ui.Tmp(go, "ICAO");
        icon.imgBolinha = Ui.Image(go, "Dot");
        return go;
    }

    /// <summary> The landing square: a world-space canvas with the square image the landing helper moves. </summary>
    static GameObject BuildLandingHelperWorld()
    {
        var go = new GameObject("LandingHelperWorld", typeof(RectTransform));
        go.AddComponent<Canvas>();
        var world = go.AddComponent<LandingHelperWorld>();
        var square = Ui.Image(go, "LandingSquare");
        world.landingSquare = square.GetComponent<RectTransform>();
        world.landingSquare.sizeDelta = new Vector2(60, 60);
        return go;
    }

    /// <summary> prefabEndComplete: the animated "MISSION ACCOMPLISHED / FAILED" banner shown before the result screen. </summary>
    static GameObject BuildMissionComplete()
    {
        var go = new GameObject("MissionComplete", typeof(RectTransform));
        go.AddComponent<Canvas>();
        var mc = go.AddComponent<MCManager>();
        mc.animationAccomplished = Ui.Node(go, "AnimationAccomplished", false);
        mc.animationFailed = Ui.Node(go, "AnimationFailed", false);
        mc.textoLine0 = Ui.Tmp(go, "Line0");
        mc.textoLine1 = Ui.Tmp(go, "Line1");
        mc.textoLine2 = Ui.Tmp(go, "Line2");
        mc.all = new[] { mc.textoLine0.gameObject, mc.textoLine1.gameObject, mc.textoLine2.gameObject };
        return go;
    }
}
