using System;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.UI.Extensions;

/// <summary>
/// MenuScene's missions menu: the tree of missions by category (the mission prefabs MissionPrefabs registers, each
/// unlocking the next of its category), the card of the chosen mission, and the aircraft it may be flown with
/// (by sibling index: free with a video, with the premium club, or bought), which the Fly button reads.
/// </summary>
public static partial class MenuScene
{
    static readonly Dictionary<string, string> MissionDescriptions = new Dictionary<string, string>
    {
        { "First Flight", "Fly through the waypoints and land at Las Vegas." },
        { "Flight School", "Hold the area, keep your altitude, find the runway and let the autopilot fly." },
        { "Bus Landing", "Land on the roof of the moving bus." },
        { "Air Show", "Fly past the crowd while the cameras roll." },
        { "Air Patrol", "Shoot down the enemy planes with your missiles." },
        { "Escort", "Stay close to the cargo plane until it reaches its destination." },
    };

    /// <summary> The aircraft a mission may be flown with; the first mission also offers a premium and a paid one. </summary>
    static string[] MissionAircraft(string title)
    {
        return title == "First Flight" ? new[] { "cessna_182", "bell_206", "a320" } : new[] { "cessna_182" };
    }

    /// <summary> The missions MissionPrefabs registers, from their names "&lt;Category&gt; &lt;number&gt; - &lt;title&gt;". </summary>
    static IEnumerable<(Mission.Category category, int number, string title)> MissionList()
    {
        foreach (string name in MissionPrefabs.Names)
        {
            int dash = name.IndexOf(" - ", StringComparison.Ordinal);
            string[] head = name.Substring(0, dash).Split(' ');
            yield return ((Mission.Category)Enum.Parse(typeof(Mission.Category), head[0]), int.Parse(head[1]), name.Substring(dash + 3));
        }
    }

    static GameObject Missions(GameObject canvas)
    {
        var go = Ui.Node(canvas, "Missions", false);
        Rect(go, 0, -40, 1920, 900);

        var infoGo = Ui.Node(go, "Info");
        var info = infoGo.AddComponent<MenuMissionInfo>();
        info.image = Ui.Image(infoGo, "Picture");
        info.textNumber = Ui.Tmp(infoGo, "Number");
        info.textName = Ui.Tmp(infoGo, "Name");
        info.textDescription = Ui.Tmp(infoGo, "Description");

        // the aircraft: the button is named after the family, its first child after the aircraft
        var selectionGo = Ui.Node(go, "Aircraft Selection");
        var selection = selectionGo.AddComponent<MenuMissionAircraftSelection>();
        selection.freeFlightSelection = freeFlightSelection;
        var buttonsGo = Ui.Node(selectionGo, "Buttons");
        selection.buttons = new GameObject[3];
        selection.buttonsAircrafts = new GameObject[3];
        string[] locks = { "VIDEO", "PREMIUM CLUB", "BUY" };
        for (int i = 0; i < 3; i++)
        {
            var button = Ui.Button(buttonsGo, "Aircraft " + (i + 1), null);
            selection.buttons[i] = button.gameObject;
            selection.buttonsAircrafts[i] = Ui.Node(button.gameObject, "Aircraft");
            var check = button.gameObject.AddComponent<ButtonMissionCheckAircraft>();
            // the free route has no lock; the premium and paid ones show theirs until owned
            check.placa = Ui.Node(button.gameObject, "Lock", i > 0);
            Ui.Tmp(check.placa, "Text", locks[i]);
            check.isPremiumClub = i == 1;
            check.isInApp = i == 2;
            button.gameObject.AddComponent<TGMenuItemButton>().menuBuyButton = flyButton.GetComponent<TGMenuBuyButton>();
            button.onClick.AddPersistentListener<GameObject>(flyButton.SetAircraftMissionButton, button.gameObject);
            button.onClick.AddPersistentListener<int>(selection.setSelectionMask, i);
        }
        selection.buttonSelection = Ui.Image(selectionGo, "Selection").GetComponent<RectTransform>();

        // the tree: one row per category, its first mission open
        var tree = Ui.Node(go, "Tree");
        var group = tree.AddComponent<ToggleGroup>();
        var byCategory = new Dictionary<Mission.Category, List<MenuMissionButton>>();
        foreach (var mission in MissionList())
        {
            if (!byCategory.TryGetValue(mission.category, out List<MenuMissionButton> row))
            {
                row = new List<MenuMissionButton>();
                byCategory[mission.category] = row;
            }
            var rowGo = tree.transform.Find(mission.category.ToString())?.gameObject ?? Ui.Node(tree, mission.category.ToString());
            var toggle = Ui.Toggle(rowGo, mission.category + " " + mission.number);
            Rect(toggle.gameObject, -600 + 250 * row.Count, 300 - 150 * byCategory.Count, 100, 100);
            toggle.group = group;
            Ui.Image(toggle.gameObject, "Icon").transform.SetAsFirstSibling();
            Ui.Tmp(toggle.gameObject, "Text", mission.title);
            var button = toggle.gameObject.AddComponent<MenuMissionButton>();
            button.category = mission.category;
            button.number = mission.number;
            button.title = mission.title;
            button.description = MissionDescriptions.TryGetValue(mission.title, out string text) ? text : "";
            button.airplaneBundles = MissionAircraft(mission.title);
            button.image = new Sprite { name = "mission_" + mission.title.Replace(" ", "_").ToLowerInvariant() };
            button.children = new MenuMissionButton[0];
            button.lockedSprites = Sprites("mission_locked_", 2);
            button.unlockedSprites = Sprites("mission_unlocked_", 2);
            button.doneSprites = Sprites("mission_done_", 2);
            if (row.Count > 0)
                row[row.Count - 1].children = new[] { button };
            row.Add(button);
        }
        tree.transform.GetChild(0).GetChild(0).GetComponent<Toggle>().isOn = true;

        // after the tree, so that the buttons are awake when the panel fills them in; the Missions tab switches it
        // on after it has set the Fly button to the missions
        var lines = Ui.Add<UILineRenderer>(go, "Lines");
        lines.gameObject.SetActive(false);
        var panel = lines.gameObject.AddComponent<MenuMissionPanel>();
        panel.buttonsParent = tree;
        panel.lineRenderer = lines;

        LegacyFlyButton(go, buttonsGo.transform);
        return go;
    }

    /// <summary> The missions' own Fly button of an earlier layout, kept in the scene switched off: the Fly button
    /// (MenuFlyButton) flies the missions. </summary>
    static void LegacyFlyButton(GameObject parent, Transform aircraftButtons)
    {
        var button = Ui.Button(parent, "Mission Fly Button", null);
        button.gameObject.SetActive(false);
        button.gameObject.AddComponent<TGMenuBuyButton>();
        var fly = button.gameObject.AddComponent<MenuMissionFlyButton>();
        button.onClick.AddPersistentListener(fly.OnButtonPressed);
        fly.flyBackground = new Sprite { name = "fly_background" };
        fly.buyBackground = new Sprite { name = "buy_background" };
        fly.estilos = new[] { Ui.Node(button.gameObject, "Fly"), Ui.Node(button.gameObject, "Video"), Ui.Node(button.gameObject, "Buy") };
        fly.flyText = Ui.Tmp(fly.estilos[0], "Text", "Fly");
        fly.inAppPrice = Ui.Tmp(fly.estilos[2], "Price");
        fly.inAppDescription = Ui.Tmp(fly.estilos[2], "Description");
        fly.buttonsParent = aircraftButtons;
        fly.topBar = topBar;
    }
}
