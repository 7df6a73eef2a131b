/*
 * Drives MenuScene with the Scene script commands to check the free-flight menu: aircraft and
 * livery choice, the map and spawn point, weather and payload, options, the profile and the
 * aircraft catalogue. Each test loads MenuScene and acts through click, set, scroll, drag and call
 * commands on object paths built from the constants below. It then checks the showroom,
 * PlayerPrefs and GameManager.MenuConfigs. Persistence is checked by loading MenuScene again; for
 * options and the profile, MenuConfigs is first replaced by a new MenuConfiguration so that only
 * stored preferences carry over. Settings that outlive a test, the quality level and the
 * system-time switch, are set back in finally blocks.
 */
using System;
using System.Linq;
using System.Reflection;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary> The menu's jobs (J23, J24, J25, J28, J29), played from MenuScene as the player would. </summary>
public class MenuTests
{
    /// <summary>
    /// Object paths under the menu canvas; they contain spaces, so commands wrap them in escaped
    /// double quotes.
    /// </summary>
    const string Aircraft = "Menu Canvas/Free Flight/Aircraft";
    const string Map = "Menu Canvas/Free Flight/Location/Map";
    const string Weather = "Menu Canvas/Free Flight/Weather";
    const string Payload = "Menu Canvas/Free Flight/Payload";
    const string Options = "Menu Canvas/Screens/Options";
    const string TopBar = "Menu Canvas/Screens/Top Bar";


    [Fact]
    public void J23_FamilyAircraftLiveryAndCargoAreShownAndKept()
    {
        Scene.Load("MenuScene");
        Scene.DoAll("wait 1.5");
        var showroom = Scene.Find<MenuSpawnController>("Showroom");
        Assert.Equal("cessna_172", showroom.lastAircraftLoaded);  // a new player's aircraft
        // an older paint whose button has the same name: the button clicked is the one loaded
        Resources.Load<GameObject>("a320").GetComponent<TGAircraft>().aircraftConfig.liveryList.Add(new TGAircraftLivery { texture = "a320_old_blue" });

        // Picking the arbus320 family loads a320 into the showroom; the 1.5 s wait lets the load
        // finish.
        Scene.DoAll($"click \"{Aircraft}/Family\"", $"click \"{Aircraft}/Families/Viewport/Content/arbus320\"", "wait 1.5");
        Assert.Equal("a320", showroom.aircraft.name);
        // The model buttons are sorted before comparing, so only the set of names is checked, not
        // their order.
        var models = Scene.Find<Transform>($"{Aircraft}/Models/Viewport/Content").Cast<Transform>().Select(t => t.name);
        Assert.Equal(new[] { "a320", "a320_f" }, models.OrderBy(n => n));
        // Clicking the blue livery button paints the shown aircraft's shared material with the
        // a320 blue texture.
        Scene.DoAll($"click \"{Aircraft}/Livery\"", $"click \"{Aircraft}/Liveries/Viewport/Content/blue\"", "wait 0.1");
        Material paint = showroom.aircraft.aircraftConfig.AIRPLANE_AIRPLANE.sharedMaterial;
        Assert.Equal("a320_livery_blue", paint.GetTexture("_MainTex").name);

        // the cargo variant lists only the cargo liveries and shows the cargo paint on the same aircraft
        Scene.DoAll($"click \"{Aircraft}/Model\"", $"click \"{Aircraft}/Models/Viewport/Content/a320_f\"", "wait 0.1");
        // After switching to a320_f, the livery list holds only the cargo button.
        Assert.Equal(new[] { "cargo" }, Scene.Find<Transform>($"{Aircraft}/Liveries/Viewport/Content").Cast<Transform>().Select(t => t.name));
        Assert.Equal("a320_livery_cargo", showroom.aircraft.aircraftConfig.AIRPLANE_AIRPLANE.sharedMaterial.GetTexture("_MainTex").name);
        Scene.DoAll($"click \"{Aircraft}/Model\"", $"click \"{Aircraft}/Models/Viewport/Content/a320\"", "wait 0.1");

        // kept for the flight (GameManager reads these) and for the next start
        Assert.Equal("a320", PlayerPrefs.GetString("MENU_FREE_FLIGHT_LAST_AIRCRAFT_SELECTED"));
        Assert.Equal("arbus320", PlayerPrefs.GetString("MENU_FREE_FLIGHT_LAST_FAMILY_SELECTED"));
        // Index 1 is the livery of the blue button that was clicked; the old paint was added to
        // the end of the list, so its index is higher.
        Assert.Equal(1, PlayerPrefs.GetInt("MENU_FREE_FLIGHT_LAST_LIVERY_OF_a320"));
        // A fresh MenuScene must bring back the stored aircraft and livery without any clicks.
        Scene.DoAll("load MenuScene", "wait 1.5");
        showroom = Scene.Find<MenuSpawnController>("Showroom");
        Assert.Equal(("a320", 1), (showroom.lastAircraftLoaded, showroom.lastLiveryLoaded));
        // The freighter is picked and GameScene is loaded straight away to check that the flight
        // uses the cargo variant.
        Scene.DoAll($"click \"{Aircraft}/Model\"", $"click \"{Aircraft}/Models/Viewport/Content/a320_f\"", "load GameScene", "wait 0.1");
        Assert.Equal("a320_livery_cargo", GameManager.instance.aircraft.aircraftConfig.AIRPLANE_AIRPLANE.sharedMaterial.GetTexture("_MainTex").name);  // the freighter flies

        // a saved aircraft the catalogue no longer lists: the first family's shows
        PlayerPrefs.SetString("MENU_FREE_FLIGHT_LAST_AIRCRAFT_SELECTED", "b747");
        // With the stored aircraft unknown, the showroom falls back to cessna_172.
        Scene.DoAll("load MenuScene", "wait 1.5");
        showroom = Scene.Find<MenuSpawnController>("Showroom");
        Assert.Equal("cessna_172", showroom.lastAircraftLoaded);
        // a livery asked for with a new aircraft waits for it: the aircraft going keeps its paint
        showroom.LoadAircraft("a320");
        // The livery is asked for while the a320 load is still running.
        showroom.LoadLivery(0);
        Scene.DoAll("wait 0.1");
        // After 0.1 s the Cessna is still shown with its own blue paint, so the livery was not put
        // on it.
        Assert.Equal("cessna172_livery_blue", showroom.aircraft.aircraftConfig.AIRPLANE_AIRPLANE.sharedMaterial.GetTexture("_MainTex").name);
        showroom.LoadAircraft("b747");  // no such aircraft: nothing loads, and the next can
        Scene.DoAll("wait 3");
        // aircraftLoaded is true again after the failed request, so later loads are not blocked.
        Assert.True(showroom.aircraftLoaded);
        Scene.NoErrors();
    }

    [Fact]
    public void J24_TheMapIsDraggedZoomedAndASpawnPointPicked()
    {
        Scene.Load("MenuScene");
        Scene.DoAll("wait 0.5");
        // A new player's location defaults to Las Vegas and KLAS.
        Assert.Equal(("lasvegas", "KLAS"), (PlayerPrefs.GetString("FREEFLIGHT_CITY"), PlayerPrefs.GetString("FREEFLIGHT_AIRPORT")));
        var camera = Scene.Find<Camera>("Spawn Camera");
        float wholeAirport = camera.orthographicSize;
        Scene.DoAll($"scroll \"{Map}\" 4");
        // A scroll of 4 lowers the orthographic size by exactly 500, for example from 1500 to
        // 1000, which zooms in.
        Assert.Equal(wholeAirport - 500, camera.orthographicSize);
        Vector3 before = camera.transform.position;
        Scene.DoAll($"drag \"{Map}\" 1260 440 1290 380");  // right and down: the map follows the finger
        // The camera moves to smaller x and larger z, opposite to the drag, so the map moves with
        // the finger.
        Assert.True(camera.transform.position.x < before.x && camera.transform.position.z > before.z);

        // tap the last spawn point where the map shows it (the map is 600 px wide for twice the camera's size)
        Transform spawn = HostCommands.Find("Spawn Map/Spawns/lasvegas_spawns/KLAS").transform.Cast<Transform>().Last();
        // World x maps to screen x and world z to screen y, scaled by 300 / orthographicSize: at
        // size 1000, a spawn 200 m east of the camera is clicked 60 px right of the map's centre.
        Vector3 centre = HostCommands.Find(Map).transform.position, offset = spawn.position - camera.transform.position;
        float scale = 300 / camera.orthographicSize;
        Scene.DoAll($"click \"{Map}\" {centre.x + offset.x * scale} {centre.y + offset.z * scale}");

        Assert.Equal(spawn.name, Scene.Text("Menu Canvas/Free Flight/Location/Spawn Info/Label"));
        int index = Scene.Find<ClickSpawn>(Map).selectedButtom.IndexAtAirportInfo;  // Fly saves it as DESIRED_SPAWNPOINT
        var klas = Resources.Load<GameObject>("Cities/lasvegas").transform.Find("lasvegas_airports/KLAS").GetComponent<AirportInfo>();
        // The selected button's index points at the clicked spawn's name in the airport's
        // nameSpawn list.
        Assert.Equal(spawn.name, klas.nameSpawn[index]);
        // FREEFLIGHT_SPAWN stores the spawn's sibling index under the KLAS spawns object.
        Assert.Equal(spawn.GetSiblingIndex(), PlayerPrefs.GetInt("FREEFLIGHT_SPAWN"));
        Scene.DoAll("load MenuScene", "wait 0.5");
        Assert.Equal(klas.nameSpawn[index], Scene.Text("Menu Canvas/Free Flight/Location/Spawn Info/Label"));  // kept for the next start
        // Scrolling the Las Vegas airports to screen 1 selects KVGT and changes the spawn label to
        // one of its runways.
        Scene.DoAll("call \"Menu Canvas/Free Flight/Location/Airport/lasvegas/Airports\" HorizontalScrollSnap GoToScreen 1");
        Assert.Equal(("KVGT", "Runway 12L"), (PlayerPrefs.GetString("FREEFLIGHT_AIRPORT"), Scene.Text("Menu Canvas/Free Flight/Location/Spawn Info/Label")));
        Scene.NoErrors();
    }

    [Fact]
    public void J25_WeatherDateTimeWindPayloadAndFuelSetTheFlight()
    {
        Scene.Load("MenuScene");
        // UseSystemTime is static, so it outlives this test; finally sets it back to true however
        // the test ends.
        try
        {
            // Preset slider value 7 is the Stormy preset, which sets the menu choice and heavy
            // rain on the sky dome.
            Scene.DoAll("wait 1.5", "click \"Menu Canvas/Free Flight/Tabs/Weather\"", $"set \"{Weather}/Preset/Slider\" Slider value 7");
            Assert.Equal("Stormy", Scene.Text($"{Weather}/Preset/Name"));
            Assert.Equal(TOD_WeatherManager.WeatherPreset.Stormy, GameManager.MenuConfigs.WeatherPreset);
            Assert.Equal(TOD_WeatherManager.RainType.Heavy, Scene.Find<TOD_WeatherManager>("Sky Dome").Rain);

            // 29 February 2000 (a leap year), 6:30 PM
            Scene.DoAll($"call \"{Weather}/Date/Month\" VerticalScrollSnap GoToScreen 1", $"call \"{Weather}/Date/Year\" VerticalScrollSnap GoToScreen 50",
                $"call \"{Weather}/Date/Day\" VerticalScrollSnap GoToScreen 28", $"set \"{Weather}/Time/Slider\" Slider value 18.5");
            var sky = Scene.Find<TOD_Sky>("Sky Dome");
            var menu = GameManager.MenuConfigs;
            // The date scrollers are zero-based: month screen 1 is February, day screen 28 is the
            // 29th, and year screen 50 is 2000.
            Assert.Equal((29, 2, 2000, 18.5f), (menu.SkyDay, menu.SkyMonth, menu.SkyYear, menu.SkyHour));
            Assert.Equal((29, 2, 2000, 18.5f), (sky.Cycle.Day, sky.Cycle.Month, sky.Cycle.Year, sky.Cycle.Hour));
            // 18.5 hours is shown on a 12-hour clock, with the minutes and AM/PM on separate
            // lines.
            Assert.Equal("6:30\nPM", Scene.Text($"{Weather}/Time/Text"));
            Assert.True(sky.IsNight);

            // wind: a touch half way to the pad's upper left edge, as a tenth of a second later the sock follows
            Vector3 pad = HostCommands.Find($"{Weather}/Wind/Pad").transform.position;
            // Equal x and y offsets put the touch on a diagonal, which gives 45 degrees; 75 px
            // from the pad's position reads as half speed.
            Scene.DoAll($"click \"{Weather}/Wind/Pad\" {pad.x + 75} {pad.y + 75}");
            Assert.Equal(0.5f, menu.windSpeed, 3);
            Assert.Equal(45f, menu.windDegrees, 1);

            Scene.DoAll("click \"Menu Canvas/Free Flight/Tabs/Payload\"", "wait 0.1", $"set \"{Payload}/Load/Slider\" Slider value 0.5", $"set \"{Payload}/Fuel/Slider\" Slider value 40");
            // The payload slider is a fraction while the fuel slider runs in percent, so 40 is
            // stored as 0.4.
            Assert.Equal((0.5f, 0.4f), (menu.Payload, menu.Fuel));
            Assert.Equal("Fuel\n40%", Scene.Text($"{Payload}/Fuel/Text"));
            // half the showroom aircraft's payload range, in tons
            string HalfLoad()
            {
                Vector2 weights = Scene.Find<MenuSpawnController>("Showroom").aircraft.instrumentsManager.GetMinMaxWeightKG_UI();
                // Adds the minimum and maximum weights in kg and divides by 2000, which halves the
                // sum and turns kg into tons: 40000 and 60000 give 50.00 TON.
                return "Payload\n" + ((weights.x + weights.y) / 2000).ToString("0.00") + " TON";
            }
            Assert.Equal(HalfLoad(), Scene.Text($"{Payload}/Load/Text"));
            // At half payload exactly five cargo props in the hangar are active.
            Assert.Equal(5, HostCommands.Find("Showroom/Cargo/Hangar Cargo").transform.Cast<Transform>().Count(t => t.gameObject.activeSelf));
            // Changing the family must update the payload label to the new aircraft's weight
            // range.
            Scene.DoAll("click \"Menu Canvas/Free Flight/Tabs/Aircraft\"", $"click \"{Aircraft}/Family\"", $"click \"{Aircraft}/Families/Viewport/Content/arbus320\"", "wait 1.5", "click \"Menu Canvas/Free Flight/Tabs/Payload\"");
            Assert.Equal(HalfLoad(), Scene.Text($"{Payload}/Load/Text"));  // follows the new aircraft
            Scene.NoErrors();
        }
        finally
        {
            GameManager.MenuConfiguration.UseSystemTime = true;
        }
    }

    [Fact]
    public void J28_OptionsAreSavedAndAppliedOnTheNextStart()
    {
        // These counters and the quality level are read before anything happens, so the test
        // checks increases from them and can set the quality back afterwards.
        int quality = QualitySettings.GetQualityLevel(), rates = TGRateApp.rateRequests, moreGames = TGMoreGames.requests;
        try
        {
            Scene.Load("MenuScene");
            int restores = TGTools.Billing.restoreRequests;
            // Opens options, changes every setting, presses the three service buttons, then closes
            // options with the same top-bar button.
            Scene.DoAll($"click \"{TopBar}/Options\"", $"set \"{Options}/Master Volume\" Slider value 0.5", $"set \"{Options}/Music Volume\" Slider value 0.2",
                $"click \"{Options}/Metric\"", $"click \"{Options}/Joystick\"", $"set \"{Options}/Automatic Quality\" Slider value 0",
                $"set \"{Options}/Video Quality\" Slider value 2", $"click \"{Options}/Restore Purchases\"", $"click \"{Options}/Rate Us\"",
                $"click \"{Options}/More Games\"", $"click \"{TopBar}/Options\"");
            Assert.Equal((restores + 1, rates + 1, moreGames + 1), (TGTools.Billing.restoreRequests, TGRateApp.rateRequests, TGMoreGames.requests));
            // Metric is stored as unit measurement 0, and the chosen video quality as 2.
            Assert.Equal(("JOYSTICK", 0, 2), (PlayerPrefs.GetString("OPTIONS_CONTROLLER"), PlayerPrefs.GetInt("OPTIONS_UNIT_MEASUREMENT"), PlayerPrefs.GetInt("OPTIONS_QUALITY")));

            // Quality is set to 5 first, so that reading 2 after the reload shows the stored
            // option was applied.
            QualitySettings.SetQualityLevel(5);
            GameManager.MenuConfigs = new GameManager.MenuConfiguration();  // a new start of the game
            Scene.DoAll("load MenuScene", "wait 0.1");
            // Music volume is master times music: 0.5 * 0.2 = 0.1.
            Assert.Equal(0.5f * 0.2f, Scene.Find<AudioSource>("Menu Audio/Music").volume, 3);
            // The aircraft's maximum volume follows the master volume only.
            Assert.Equal(0.5f, GameManager.MaxAircraftVolume, 3);
            Assert.Equal(2, QualitySettings.GetQualityLevel());
            Assert.Equal(GameManager.MenuConfiguration.MeasurementSystems.Metric, GameManager.MenuConfigs.MesurementSystem);
            Assert.True(Scene.Find<ToggleMenuOptions>($"{Options}/Joystick").isOn && !Scene.Find<ToggleMenuOptions>($"{Options}/Accelerometer").isOn);
            Scene.NoErrors();
        }
        finally
        {
            // Puts back the quality level read at the start, whether or not the test passed.
            QualitySettings.SetQualityLevel(quality);
        }
    }

    [Fact]
    public void J29_WelcomeAndProfileShowNameFlagRankHoursAchievementsAndAircraft()
    {
        // 45000 seconds of flight time is 12.5 hours, shown as 12:30 on the top bar and as 12.5 in
        // the profile; one mission and one aircraft achievement are already marked done.
        Scene.Load("MenuScene", ("TOTAL_FLIGHT_HOURS", 45000f), ("MISSION_Private 1 - First Flight", 1), ("ACHIEVMENT_cessna_182", 1));
        const string chooser = "Menu Canvas/Screens/Country Chooser";
        Assert.True(HostCommands.Find(chooser).activeSelf);  // a new player is asked for a flag
        Scene.DoAll($"click \"{chooser}/Flags/Brazil\"", $"click \"{chooser}/OK\"");
        Assert.Equal("flag_brazil", Scene.Find<Image>($"{TopBar}/Flag").sprite.name);
        // Marks the arbus320 in-app as bought before the profile is read.
        TGTools.Billing.SetPurchasedInApp(Array.Find(TGInApps.INAPPS, p => p.bundle == "arbus320"));

        // A new MenuConfiguration stands for a new start, so the flag must come from what was
        // stored.
        GameManager.MenuConfigs = new GameManager.MenuConfiguration();
        Scene.DoAll("load MenuScene", "wait 0.1", $"click \"{TopBar}/Profile\"");
        // Once a flag is stored, the country chooser stays hidden.
        Assert.False(HostCommands.Find(chooser).activeSelf);
        Assert.Equal("flag_brazil", Scene.Find<Image>("Menu Canvas/Welcome/Flag").sprite.name);
        Assert.Equal("", Scene.Text("Menu Canvas/Welcome/Player Name"));  // not signed in: the game has no name to show
        // 12.5 flight hours rank as Private on both the top bar and the welcome panel.
        Assert.Equal(("Private", "Flight Hours: 12:30"), (Scene.Text($"{TopBar}/Hours/Level"), Scene.Text($"{TopBar}/Hours/Time")));
        Assert.Equal(("Private", "Flight Hours: 12:30"), (Scene.Text("Menu Canvas/Welcome/Skill Level"), Scene.Text("Menu Canvas/Welcome/Flight Hours")));

        const string profile = "Menu Canvas/Screens/Profile";
        Assert.Equal(("-", "12.5", "2"), (Scene.Text($"{profile}/Ranking"), Scene.Text($"{profile}/Flight Hours"), Scene.Text($"{profile}/Aircraft Owned")));
        // The Student card is unlocked while the Private card still shows its lock.
        Assert.False(HostCommands.Find($"{profile}/Skill Level/Student/Card Locked").activeSelf);
        Assert.True(HostCommands.Find($"{profile}/Skill Level/Private/Card Locked").activeSelf);
        string[] done = Scene.Find<MenuProfile>(profile).GetComponentsInChildren<AchievmentLine>().Where(l => l.isThisLineDone).Select(l => l.name).ToArray();
        Assert.Equal(new[] { "First Flight", "Fly 1 hour", "Fly 10 hours", "Fly the Cessna 182" }, done);
        Assert.Equal("33%", Scene.Text($"{profile}/Achievements/Percentage"));
        // The event's delegate is private on TGSocial, so it is read by reflection from the
        // TGTools.Social instance.
        var social = (Delegate)typeof(TGSocial).GetField("onUpdatedSocialInformation", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(TGTools.Social);
        Assert.Single(social.GetInvocationList(), d => d.Target is MenuProfile);  // the profile listens once; the last scene's listens no more
        Scene.DoAll($"call \"{TopBar}\" TopBarMenu OnQuitPressedByMissionButton", "load MenuScene");  // back from a flight to the missions
        Scene.NoErrors();
    }

    /// <summary> Every aircraft of the shipped catalogue has its menu button and an aircraft the game can load, and
    /// every family has its place in the showroom's payload scenes. </summary>
    [Fact]
    public void TheCatalogueListsOnlyAircraftTheGameCanLoad()
    {
        Scene.Load("MenuScene");
        // The families come from the AirplanesTypeManager in the loaded menu scene; an empty list
        // fails the test.
        var families = UnityEngine.Object.FindObjectOfType<AirplanesTypeManager>().lstFamilyAirplanes;
        Assert.NotEmpty(families);
        foreach (var family in families)
        {
            Assert.NotNull(Resources.Load<GameObject>("MenuButtons/Family/" + family.familyName));
            // Storing each family as the last selected and placing the payload scene for it makes
            // a family without a payload scene log "FAMILY not found", which the log check
            // catches.
            PlayerPrefs.SetString("MENU_FREE_FLIGHT_LAST_FAMILY_SELECTED", family.familyName);
            Scene.Find<MenuSpawnController>("Showroom").SetAircraftPositionPayload();
            Assert.DoesNotContain(EngineLoop.Log, l => l.Contains("FAMILY not found"));
            foreach (string aircraft in family.lstAircrafts)
            {
                Assert.NotNull(Resources.Load<GameObject>("MenuButtons/Aircraft/" + aircraft));
                // Cargo variants end in "_f" and use the base aircraft's prefab, so a320_f checks
                // that a320 loads with a TGAircraft.
                Assert.NotNull(Resources.Load<GameObject>(aircraft.EndsWith("_f") ? aircraft.Substring(0, aircraft.Length - 2) : aircraft).GetComponent<TGAircraft>());
            }
        }
    }
}
