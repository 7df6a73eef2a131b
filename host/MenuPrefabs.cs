using System.IO;
using System.Runtime.CompilerServices;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The prefabs the menu loads by name: the family, aircraft and livery buttons ("MenuButtons/Family/…",
/// "MenuButtons/Aircraft/…", "MenuButtons/Livery/…"), and the aircraft catalogue that AirplanesTypeManager reads.
/// </summary>
public static class MenuPrefabs
{
    /// <summary> The families of the catalogue with their titles; a family bought with flight hours has its hours. </summary>
    public static readonly (string family, string title, int hours)[] Families =
    {
        ("cezna172", "CESSNA", 0), ("arbus320", "AIRBUS A320", 0), ("helicoptercivil", "CIVIL HELICOPTERS", 10),
    };

    public static readonly (string name, string title)[] Aircraft =
    {
        ("cessna_172", "CESSNA 172"), ("cessna_182", "CESSNA 182"), ("a320", "AIRBUS A320"), ("a320_f", "AIRBUS A320 CARGO"), ("bell_206", "BELL 206"),
    };

    /// <summary> The livery buttons: the third part of the liveries' texture names ("a320_livery_blue" gives "blue"). </summary>
    public static readonly string[] Liveries = { "white", "red", "blue", "cargo", "yellow", "UNKNOWN" };

    public static void Register()
    {
        foreach (var f in Families)
        {
            var family = f;
            EngineLoop.RegisterPrefab("MenuButtons/Family/" + family.family, () => FamilyButton(family.family, family.title, family.hours > 0));
        }
        foreach (var a in Aircraft)
        {
            var aircraft = a;
            EngineLoop.RegisterPrefab("MenuButtons/Aircraft/" + aircraft.name, () => SelectionButton(aircraft.name, aircraft.title, false));
        }
        foreach (string l in Liveries)
        {
            string livery = l;
            EngineLoop.RegisterPrefab("MenuButtons/Livery/" + livery, () => SelectionButton(livery, livery.ToUpperInvariant(), true));
        }
    }

    /// <summary> The catalogue shipped with the game's code: "family,aircraft" lines. </summary>
    public static TextAsset Catalogue()
    {
        return new TextAsset(File.ReadAllText(CataloguePath())) { name = "airplanes" };
    }

    static string CataloguePath([CallerFilePath] string thisFile = "")
    {
        return Path.Combine(Path.GetDirectoryName(thisFile), "..", "src", "Resources", "airplanes.txt");
    }

    /// <summary> A family button: its picture, the store item it stands for (its name), and for a family earned
    /// with flight hours the label with the hours it needs. </summary>
    static GameObject FamilyButton(string family, string title, bool byHours)
    {
        var go = Button(family, "family_" + family, title);
        go.AddComponent<TGMenuItemButton>();
        if (byHours)
        {
            var hours = Ui.Node(go, "Hours");
            hours.AddComponent<FamilyButtonHourCheck>().texto = Ui.Tmp(hours, "Text");
        }
        return go;
    }

    /// <summary> An aircraft or livery button, which tells the free-flight selection it was chosen. </summary>
    static GameObject SelectionButton(string name, string title, bool livery)
    {
        var go = Button(name, (livery ? "livery_" : "aircraft_") + name, title);
        var trace = go.AddComponent<SelectionButtonTraceBack>();
        trace.isAircraft = !livery;
        trace.isLivery = livery;
        if (livery)
            go.AddComponent<ButtonLivery>().LiveryName = name;
        return go;
    }

    static GameObject Button(string name, string sprite, string title)
    {
        var go = Ui.Node(null, name);
        go.GetComponent<RectTransform>().sizeDelta = new Vector2(490, 150);
        go.AddComponent<Image>().sprite = new Sprite { name = sprite };
        go.AddComponent<Button>();
        Ui.Tmp(go, "Name", title);
        return go;
    }
}
