using System;
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary> The store's jobs (J26, J27, J30): Fly, fuel, the missions menu and the store screens, played from
/// MenuScene as the player would. </summary>
public class StoreTests
{
    const string Fly = "\"Menu Canvas/Fly Button\"", TopBar = "Menu Canvas/Screens/Top Bar", Aircraft = "Menu Canvas/Free Flight/Aircraft";
    const string Missions = "Menu Canvas/Missions", Offers = "Menu Canvas/Screens/Offers/Scroll/Content";

    static int Fuel => TGTools.Billing.GetCurrencyAmount(TGInAppsCurrencyName.fuelCurrency);

    [Fact]
    public void J26_FlyTakesTheChoicesToTheFlightAndSpendsFuel()
    {
        Scene.Load("MenuScene");
        Scene.DoAll($"click \"{TopBar}/Free Flight\"", "wait 1.5", $"click \"{Aircraft}/Family\"", $"click \"{Aircraft}/Families/Viewport/Content/arbus320\"");
        Assert.Equal(("$2.99", "Buy Airbus A320"), (Scene.Text("Menu Canvas/Fly Button/Buy/Price"), Scene.Text("Menu Canvas/Fly Button/Buy/Description")));
        Scene.DoAll("click " + Fly);
        Assert.Equal(new[] { "arbus320" }, TGTools.Billing.purchaseRequests);  // the store can't be reached: not bought
        Assert.Equal(("MenuScene", 10), (EngineLoop.CurrentScene, Fuel));

        // a family earned with flight hours shows the hours it needs, and is granted once they are flown
        Scene.DoAll($"click \"{Aircraft}/Family\"", $"click \"{Aircraft}/Families/Viewport/Content/helicoptercivil\"");
        Assert.Equal("10 HOURS", Scene.Text("Menu Canvas/Fly Button/Hours/Text"));
        PlayerPrefs.SetFloat("TOTAL_FLIGHT_HOURS", 10 * 3600);
        Scene.DoAll($"click \"{Aircraft}/Family\"", $"click \"{Aircraft}/Families/Viewport/Content/helicoptercivil\"", "wait 1.5");
        Assert.True(TGTools.Billing.IsPurchased("helicoptercivil"));
        Assert.True(Scene.Active("Menu Canvas/Fly Button/Fly") && !Scene.Active("Menu Canvas/Fly Button/Hours"));

        // livery, the helipad on the map, half the fuel
        Scene.DoAll($"click \"{Aircraft}/Livery\"", $"click \"{Aircraft}/Liveries/Viewport/Content/yellow\"");
        var camera = Scene.Find<Camera>("Spawn Camera");
        Vector3 map = HostCommands.Find("Menu Canvas/Free Flight/Location/Map").transform.position;
        Vector3 offset = (HostCommands.Find("Spawn Map/Spawns/lasvegas_spawns/KLAS/Helipad").transform.position - camera.transform.position) * (300 / camera.orthographicSize);
        Scene.DoAll($"click \"Menu Canvas/Free Flight/Location/Map\" {map.x + offset.x} {map.y + offset.z}", "click \"Menu Canvas/Free Flight/Tabs/Payload\"",
            "set \"Menu Canvas/Free Flight/Payload/Fuel/Slider\" Slider value 50");
        Scene.DoAll("click " + Fly, "wait 0.5");

        Assert.Equal(("GameScene", 9), (EngineLoop.CurrentScene, Fuel));
        TGAircraft aircraft = GameManager.instance.aircraft;
        Assert.Equal(("bell_206", "bell206_livery_yellow"), (aircraft.name.Replace("(Clone)", ""), aircraft.aircraftConfig.AIRPLANE_AIRPLANE.sharedMaterial.GetTexture("_MainTex").name));
        Vector3 at = GameManager.AircraftPosition;
        Assert.True(Mathf.Abs(at.x - 300) < 5 && Mathf.Abs(at.z - 2000) < 5, at.ToString());
        Assert.Equal(0.5f, aircraft.fuelManager.GetFuelNormalized(), 2);
        Scene.NoErrors();
    }

    /// <summary> The fuel bar: a unit every 600 s up to the full tank of 10, also for the time the game was closed,
    /// and a unit for a rewarded video from the fuel offer that an empty tank opens. </summary>
    [Fact]
    public void FuelRefillsWhileClosedAndWithAVideo()
    {
        const string bar = "Menu Canvas/Screens/Top Bar/Fuel", offer = "Menu Canvas/Screens/Fuel Offer";
        Scene.Load("MenuScene");
        TGTools.Billing.SetCurrencyAmount(TGInAppsCurrencyName.fuelCurrency, 0);
        Scene.DoAll($"click \"{TopBar}/Free Flight\"", "wait 1", "click " + Fly);
        Assert.Equal("MenuScene", EngineLoop.CurrentScene);
        Assert.True(Scene.Active(offer));
        Scene.DoAll($"click \"{offer}/Watch Video\"");
        Assert.Equal(1, Fuel);
        Assert.False(Scene.Active(offer));
        Assert.Equal(0.1f, Scene.Find<Image>(bar + "/Fill").fillAmount, 3);

        Scene.DoAll($"set \"{bar}\" FuelBarController timer 0.5", "wait 1");
        Assert.Equal(2, Fuel);
        Assert.Equal("00:09:59", Scene.Text(bar + "/Timer"));

        // closed for 1300 s past the due time: three units, the next in 500 s; closed for hours: full, not over
        PlayerPrefs.SetString("FuelTime", DateTime.Now.AddSeconds(-1300).ToBinary().ToString());
        Scene.DoAll("load MenuScene");
        Assert.Equal(5, Fuel);
        Assert.InRange(Scene.Find<FuelBarController>(bar).timer, 495, 500);
        PlayerPrefs.SetString("FuelTime", DateTime.Now.AddHours(-3).ToBinary().ToString());
        Scene.DoAll("load MenuScene");
        Assert.Equal((10, "FULL"), (Fuel, Scene.Text(bar + "/Timer")));
        Scene.NoErrors();
    }

    [Fact]
    public void J27_TheMissionsMenuFliesTheChosenMission()
    {
        // a player who finished the first mission and flies with the joystick (no calibration screen first)
        Scene.Load("MenuScene", ("MISSION_Private 1 - First Flight", 1), ("OPTIONS_CONTROLLER", "JOYSTICK"));
        Scene.DoAll($"click \"{TopBar}/Missions\"");
        string texts = Scene.Do("texts");
        foreach (string category in new[] { "Private", "Exhibition", "War" })
            Assert.Contains($"{Missions}/Tree/{category}/{category} 1/Text", texts);
        Sprite Look(string mission) { return Scene.Find<Image>($"{Missions}/Tree/{mission}").sprite; }
        Assert.Equal(("mission_done_0", "mission_unlocked_0", "mission_unlocked_0", "mission_locked_0"),
            (Look("Private/Private 1").name, Look("Private/Private 2").name, Look("War/War 1").name, Look("War/War 2").name));

        // a locked mission offers the unlock of all missions
        Scene.DoAll($"click \"{Missions}/Tree/War/War 2\"");
        Assert.Equal(("Mission 2", "Escort", "$4.99"), (Scene.Text($"{Missions}/Info/Number"), Scene.Text($"{Missions}/Info/Name"), Scene.Text("Menu Canvas/Fly Button/Buy/Price")));

        Scene.DoAll($"click \"{Missions}/Tree/Private/Private 1\"", $"click \"{Missions}/Aircraft Selection/Buttons/arbus320\"", "click " + Fly);
        Assert.Equal(new[] { "arbus320" }, TGTools.Billing.purchaseRequests);
        Scene.DoAll($"click \"{Missions}/Tree/Private/Private 2\"");
        Assert.Equal(("Flight School", "Hold the area, keep your altitude, find the runway and let the autopilot fly."),
            (Scene.Text($"{Missions}/Info/Name"), Scene.Text($"{Missions}/Info/Description")));
        Assert.True(Scene.Active("Menu Canvas/Fly Button/Fly"));
        Scene.DoAll("click " + Fly, "wait 0.5");

        Assert.Equal(("GameScene", 9), (EngineLoop.CurrentScene, Fuel));
        Assert.Equal(("MISSION", "cessna_182"), (PlayerPrefs.GetString("GAME_MODE"), GameManager.instance.aircraft.name.Replace("(Clone)", "")));
        Assert.Equal("Private 2 - Flight School", Mission.Instance.name.Replace("(Clone)", ""));
        Scene.NoErrors();
    }

    [Fact]
    public void J30_NavigationAndStoreScreensShowWhatIsOwned()
    {
        Scene.Load("MenuScene");
        const string badge = TopBar + "/Offers/Badge";
        Assert.Equal(("Welcome", "3"), (Scene.Text("Menu Canvas/Header"), Scene.Text(badge + "/Count")));
        Assert.True(Scene.Active("Menu Canvas/Background Closed") && !Scene.Active("Menu Canvas/Fly Button"));  // an owned aircraft needs no button at home
        RectTransform arrow = Scene.Find<RectTransform>("Menu Canvas/Welcome/Tutorial/Arrow");
        Scene.DoAll("wait 0.5");
        Assert.InRange(arrow.anchoredPosition.y, 14.5f, 15.5f);
        Scene.DoAll("wait 1.5");
        Assert.InRange(arrow.anchoredPosition.y, 4, 5.5f);  // back at the start each 55 units

        Scene.DoAll($"click \"{TopBar}/Missions\"");
        Assert.Equal("Missions", Scene.Text("Menu Canvas/Header"));
        Assert.True(Scene.Active(Missions) && !Scene.Active("Menu Canvas/Free Flight") && Scene.Active("Menu Canvas/Background Open"));
        Scene.DoAll("key Escape");
        Assert.Equal("Welcome", Scene.Text("Menu Canvas/Header"));
        Assert.False(Scene.Find<Toggle>(TopBar + "/Missions").isOn);

        // offers and the subscription screen: prices, purchases asked of the store
        Scene.DoAll($"click \"{TopBar}/Offers\"", $"click \"{Offers}/Airbus A320\"", $"click \"{TopBar}/Fuel\"", "click \"Menu Canvas/Screens/Fuel Offer/Premium\"");
        Assert.Equal("$39.99", Scene.Text("TGSubscriptionCanvas/Subscribe/Price"));
        Scene.DoAll("click \"TGSubscriptionCanvas/Plans/Premium Club (1 week)\"", "click TGSubscriptionCanvas/Subscribe", "key Escape");
        Assert.Equal(new[] { "arbus320", "premiumclubweekly" }, TGTools.Billing.purchaseRequests);
        Assert.False(TGTools.Subscription.canvasVisible || TGTools.Billing.IsPremiumClub());

        // what the player owns: an aircraft bought while in missions opens free flight; the locks and badges follow
        Scene.DoAll($"click \"{TopBar}/Missions\"");
        Scene.Grant("arbus320");
        Assert.True(Scene.Find<Toggle>(TopBar + "/Free Flight").isOn);
        Assert.Equal("2", Scene.Text(badge + "/Count"));
        Scene.DoAll($"click \"{TopBar}/Offers\"");
        Assert.False(Scene.Find<Button>(Offers + "/Airbus A320").interactable);
        Scene.Grant("premiumclubmonthly");
        Assert.True(HostCommands.Find(Offers + "/Premium Club/Member").activeSelf && !HostCommands.Find(Offers + "/Premium Club/Price").activeSelf);
        Assert.Equal("1", Scene.Text(badge + "/Count"));  // the missions unlock is still on offer
        Scene.DoAll($"click \"{TopBar}/Multiplayer\"");
        Assert.False(Scene.Active("Menu Canvas/Screens/Multiplayer/Buy Multiplayer"));
        Scene.DoAll($"click \"{TopBar}/Missions\"");
        Assert.False(Scene.Active($"{Missions}/Aircraft Selection/Buttons/helicoptercivil/Lock") || Scene.Active($"{Missions}/Aircraft Selection/Buttons/arbus320/Lock"));
        Scene.Find<MenuGameModes>("Menu Canvas/Game Modes").headerText = null;  // a scene without the header
        Scene.DoAll($"click \"{TopBar}/Free Flight\"");
        Assert.Equal(MenuFlyButton.FlyButtonContext.FreeFlightScreen, MenuFlyButton.Instance.flyButtonContext);
        Scene.NoErrors();
    }
}
