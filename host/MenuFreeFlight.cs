/*
 * Builds MenuScene's free-flight screen in code and wires its events. FreeFlight assembles the
 * aircraft, location, weather and payload panels with the tabs that switch them. SpawnMapWorld
 * builds a separate 3D world of airports and spawn markers, seen from above by an orthographic
 * camera. Location hands that world's UIAirportsManager to the map's drag and click components, so
 * SpawnMapWorld must run before FreeFlight. The panels also read MenuScene's flyButton and
 * spawnController, which must be set first, and they fill freeFlightSelection and clickSpawn for
 * the rest of the menu.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.UI.Extensions;

/// <summary>
/// MenuScene's free-flight selection: the tabs that move the showroom aircraft between flight, weather and payload
/// scenes, the aircraft pickers (family, aircraft, livery), the location (city and airport strips and the spawn map,
/// with the map's own world seen from above by the "Spawn Camera"), and the weather and payload panels.
/// </summary>
public static partial class MenuScene
{
    /// <summary> The cities the map lists, with the airports of each; their spawn points are read from the city
    /// prefabs the game flies in ("Cities/&lt;city&gt;"), so that a spawn's index is the one GameManager reads. </summary>
    static readonly (string city, string title, string[] airports)[] MapCities = { ("lasvegas", "LAS VEGAS", new[] { "KLAS", "KVGT" }) };

    /// <summary> Where the map's world lies, away from the showroom. </summary>
    static readonly Vector3 MapOrigin = new Vector3(100000, 0, 0);

    /// <summary>
    /// Spawn markers are put on this layer.
    /// </summary>
    const int SpawnLayer = 9;

    /// <summary>
    /// Set by SpawnMapWorld and read by Location; null until the map world is built.
    /// </summary>
    static UIAirportsManager mapManager;

    static GameObject FreeFlight(GameObject canvas)
    {
        var go = Ui.Node(canvas, "Free Flight");
        Rect(go, 0, -40, 1920, 900);
        var aircraftPanel = AircraftPanel(go);
        var location = Location(go);
        var weather = WeatherPanel(go);
        var payload = PayloadPanel(go);

        var tabs = Ui.Node(go, "Tabs");
        Rect(tabs, 0, -380, 900, 100);
        var screen = tabs.AddComponent<FreeFlightChangeCameraScreen>();
        var group = tabs.AddComponent<ToggleGroup>();
        var aircraftTab = Tab(tabs, group, "Aircraft", null, screen.changeScreenToFlywing);
        // The Aircraft tab starts on; the ToggleGroup keeps only one tab on at a time.
        aircraftTab.isOn = true;
        // The screen's toggles are in tab order: Aircraft, Weather, Payload.
        screen.toggles = new[] { aircraftTab, Tab(tabs, group, "Weather", weather, screen.changeScreenToWeather), Tab(tabs, group, "Payload", payload, screen.changeScreenToPayload) };
        return go;
    }

    /// <summary> A tab shows its panel while it is on, and puts the showroom aircraft in its scene. </summary>
    static Toggle Tab(GameObject parent, ToggleGroup group, string name, GameObject panel, UnityEngine.Events.UnityAction scene)
    {
        var toggle = Ui.Toggle(parent, name);
        Ui.Tmp(toggle.gameObject, "Text", name.ToUpperInvariant());
        toggle.group = group;
        if (panel != null)
            toggle.onValueChanged.AddPersistentListener(panel.SetActive);
        toggle.onValueChanged.AddPersistentListener(scene);
        return toggle;
    }

    // ---- aircraft ----

    static GameObject AircraftPanel(GameObject parent)
    {
        var go = Ui.Node(parent, "Aircraft");
        Rect(go, -600, 0, 600, 600);
        var panel = go.AddComponent<MenuPanelAircraft>();
        var selection = go.AddComponent<MenuFreeFlightSelection>();
        // Stored in the shared static freeFlightSelection for use outside this panel.
        freeFlightSelection = selection;

        panel.imgFamily = Picked(go, "Family", panel.openFamily);
        panel.imgAircraft = Picked(go, "Model", panel.openAircraft);
        panel.imgLivery = Picked(go, "Livery", panel.openLivery);
        // Each picker's viewport goes to the panel and its content transform to the selection,
        // which fills it with buttons.
        panel.scrollFamily = Picker(go, "Families", out panel.familyParentReposition, out selection.familiesScrollContent);
        panel.scrollAircraft = Picker(go, "Models", out panel.aircraftParentReposition, out selection.airplanesScrollContent);
        panel.scrollLivery = Picker(go, "Liveries", out panel.liveryParentReposition, out selection.liveriesScrollContent);
        // One Close button closes whichever list is open by calling all three close methods.
        var close = Ui.Button(go, "Close", panel.closeFamily, "X");
        close.onClick.AddPersistentListener(panel.closeAircraft);
        close.onClick.AddPersistentListener(panel.closeLivery);
        panel.closeButton = close.gameObject;
        panel.textOnlyOne = Ui.Tmp(go, "Only One");
        panel.loadingSprite = new Sprite { name = "loading" };
        // flyButton must carry PromoItemsManager and TGMenuBuyButton; otherwise these references
        // are null.
        panel.promoItens = flyButton.GetComponent<PromoItemsManager>();

        selection.menuPanelAircraft = panel;
        selection.spawnController = spawnController;
        selection.mainScreenBuyButton = flyButton.GetComponent<TGMenuBuyButton>();
        return go;
    }

    /// <summary> The picture of the family, aircraft or livery chosen; pressing it opens its list. </summary>
    static Image Picked(GameObject parent, string name, UnityEngine.Events.UnityAction open)
    {
        return Ui.Button(parent, name, open).GetComponent<Image>();
    }

    /// <summary> A closed list: the viewport (one button wide) holds the row of buttons. </summary>
    static GameObject Picker(GameObject parent, string name, out HorizontalLayoutGroup viewport, out Transform content)
    {
        var go = Ui.Node(parent, name, false);
        viewport = Ui.Add<HorizontalLayoutGroup>(go, "Viewport");
        Rect(viewport.gameObject, 0, 0, 490, 150);
        var row = Ui.Add<HorizontalLayoutGroup>(viewport.gameObject, "Content");
        // Negative spacing makes neighbouring buttons overlap by 40 units.
        row.spacing = -40;
        content = row.transform;
        return go;
    }

    // ---- location ----

    static GameObject Location(GameObject parent)
    {
        var go = Ui.Node(parent, "Location");
        Rect(go, 300, 0, 700, 800);
        var location = go.AddComponent<MenuFreeFlightLocation>();

        location.City = Ui.Node(go, "City", false);
        Rect(location.City, 0, 370, 400, 60);
        // City pages follow MapCities order; a page change or a pagination toggle both call
        // SetCity.
        location.locationsScrollSnap = Strip(location.City, "Cities", Array.ConvertAll(MapCities, c => (c.city, c.title)), out GameObject cityPages);
        location.locationsScrollSnap.OnSelectionPageChangedEvent.AddPersistentListener(location.SetCity);
        foreach (Transform page in cityPages.transform)
            page.GetComponent<Toggle>().onValueChanged.AddPersistentListener(location.SetCity);

        location.Airport = Ui.Node(go, "Airport", false);
        Rect(location.Airport, 0, 310, 400, 60);
        // One airport strip per city, at the same index as the city in MapCities.
        location.airportScrollSnap = new HorizontalScrollSnap[MapCities.Length];
        for (int i = 0; i < MapCities.Length; i++)
        {
            var strip = Ui.Node(location.Airport, MapCities[i].city);
            var snap = Strip(strip, "Airports", Array.ConvertAll(MapCities[i].airports, a => (a, a)), out GameObject airportPages);
            // Persistent listeners run in the order added, so the snap is passed to
            // SetAirportScrollSnap before SetAirport(false) reads it.
            snap.OnSelectionPageChangedEvent.AddPersistentListener<HorizontalScrollSnap>(location.SetAirportScrollSnap, snap);
            snap.OnSelectionPageChangedEvent.AddPersistentListener<bool>(location.SetAirport, false);
            foreach (Transform page in airportPages.transform)
            {
                var toggle = page.GetComponent<Toggle>();
                toggle.onValueChanged.AddPersistentListener<HorizontalScrollSnap>(location.SetAirportScrollSnap, snap);
                toggle.onValueChanged.AddPersistentListener<bool>(location.SetAirport, false);
            }
            location.airportScrollSnap[i] = snap;
        }

        // the map: the spawn camera's picture, dragged and zoomed by the player, who picks a spawn point on it
        var map = Ui.Add<RawImage>(go, "Map");
        Rect(map.gameObject, 0, -60, 600, 600);
        map.texture = new Texture2D { name = "spawn_map" };
        var drag = map.gameObject.AddComponent<CameraDrag>();
        // Zooming in stops at an orthographic size of 150; the spawn camera starts at 2000.
        drag.minOrthoSize = 150;
        clickSpawn = map.gameObject.AddComponent<ClickSpawn>();
        // Element 0 is the normal spawn material and element 1 the selected one.
        clickSpawn.spawnMaterials = new[] { Resources.Load<Material>("spawn_point"), Resources.Load<Material>("spawn_point_selected") };
        clickSpawn.spawnInfo = Ui.Node(go, "Spawn Info");
        Rect(clickSpawn.spawnInfo, 0, -390, 400, 50);
        clickSpawn.spawnLabel = Ui.Tmp(clickSpawn.spawnInfo, "Label");
        // mapManager comes from SpawnMapWorld; if the map world isn't built yet both get null.
        drag.uiAirports = mapManager;
        clickSpawn.uiAirports = mapManager;
        location.cameraDrag = drag;
        location.clickSpawn = clickSpawn;
        // The fly button shares this ClickSpawn.
        flyButton.clickSpawn = clickSpawn;
        return go;
    }

    /// <summary> A scroll snap of named pages (child 0, as MenuFreeFlightLocation reads them) and beside it the
    /// Pagination toggles, one per page, which the snap turns on as it shows a page. </summary>
    static HorizontalScrollSnap Strip(GameObject parent, string name, (string name, string title)[] pages, out GameObject pagination)
    {
        var snap = Ui.Add<HorizontalScrollSnap>(parent, name);
        Rect(snap.gameObject, 0, 0, 400, 60);
        var container = Ui.Node(snap.gameObject, "Pages");
        // The pagination goes under the parent, beside the snap, not inside it.
        pagination = Ui.Node(parent, "Pagination");
        var group = pagination.AddComponent<ToggleGroup>();
        foreach (var page in pages)
        {
            Ui.Tmp(Ui.Node(container, page.name), "Text", page.title);
            Ui.Toggle(pagination, page.name).group = group;
        }
        // The snap turns on the toggle of the page it shows.
        snap.Pagination = pagination;
        snap.RestartOnEnable = true;
        return snap;
    }

    /// <summary> The map's world: for each city its airports (a box around the airport, the data of its spawn
    /// points) and the spawn points the player picks (layer 9, tagged SpawnPoint or Helipad), the pins that mark
    /// the pick, and the camera looking down on it. </summary>
    static void SpawnMapWorld()
    {
        // No parent, so the map world is a root object at MapOrigin.
        var root = Object3D("Spawn Map", null, MapOrigin);
        var manager = root.AddComponent<UIAirportsManager>();
        // Stored for Location, which hands it to the map's CameraDrag and ClickSpawn.
        mapManager = manager;
        manager.airport = Object3D("Airports", root, Vector3.zero).transform;
        manager.spawns = Object3D("Spawns", root, Vector3.zero).transform;
        foreach (var city in MapCities)
        {
            var cityPrefab = Resources.Load<GameObject>("Cities/" + city.city);
            var airports = Object3D(city.city + "_airports", manager.airport.gameObject, Vector3.zero);
            var spawns = Object3D(city.city + "_spawns", manager.spawns.gameObject, Vector3.zero);
            foreach (string icao in city.airports)
            {
                // A missing city prefab, airport child or AirportInfo stops the build with an
                // exception naming the airport.
                Transform source = cityPrefab == null ? null : cityPrefab.transform.Find(city.city + "_airports/" + icao);
                if (source == null || source.GetComponent<AirportInfo>() == null)
                    throw new InvalidOperationException("the spawn map needs the airport Cities/" + city.city + " " + icao);
                MapAirport(airports, spawns, source.GetComponent<AirportInfo>());
            }
        }
        // Both pins start inactive (see Pin).
        manager.pinAviao = Pin(root, "Pin Plane");
        manager.pinHeli = Pin(root, "Pin Heli");
        manager.pinAviaoTransform = manager.pinAviao.transform;
        manager.pinHeliTransform = manager.pinHeli.transform;

        // Rotated 90° about x, it looks straight down from 1000 above the map origin; near 1 and
        // far 5000 keep the ground at y 0 in view.
        var camera = Object3D("Spawn Camera", null, MapOrigin + new Vector3(0, 1000, 0), new Vector3(90, 0, 0)).AddComponent<Camera>();
        camera.orthographic = true;
        // An orthographic size of 2000 shows 4000 units of map from top to bottom.
        camera.orthographicSize = 2000;
        camera.nearClipPlane = 1;
        camera.farClipPlane = 5000;
        manager.myCamera = camera;
    }

    static void MapAirport(GameObject airports, GameObject spawns, AirportInfo source)
    {
        var airport = Object3D(source.name, airports, source.transform.localPosition);
        var info = airport.AddComponent<AirportInfo>();
        info.runways = source.runways;
        // The spawn arrays are cloned so that changes on the map's copy leave the city prefab's
        // arrays alone; runways share the prefab's array.
        info.nameSpawn = (string[])source.nameSpawn.Clone();
        info.spawnPosition = (Vector3[])source.spawnPosition.Clone();
        info.spawnRotation = (float[])source.spawnRotation.Clone();

        // the box the map camera may roam around: the runways and spawn points, with 400 m around them
        var points = new List<Vector3>(info.spawnPosition);
        // An airport without runways uses only its spawn points.
        foreach (var runway in info.runways ?? new RunwayInfo[0])
        {
            points.Add(runway.Threshold1Position);
            points.Add(runway.Threshold2Position);
        }
        // points[0] needs at least one spawn position or runway; an airport with neither throws
        // here.
        var bounds = new Bounds(points[0], Vector3.zero);
        foreach (var p in points)
            bounds.Encapsulate(p);
        var box = airport.AddComponent<BoxCollider>();
        // The bounds are in the parent's space, so the airport's local position is subtracted to
        // centre the box on the airport.
        box.center = bounds.center - airport.transform.localPosition;
        // Example: points spanning 1200 in x and 600 in z give a box of 2000 by 10 by 1400, 400
        // added on each side.
        box.size = new Vector3(bounds.size.x + 800, 10, bounds.size.z + 800);

        var group = Object3D(source.name, spawns, Vector3.zero);
        for (int i = 0; i < info.nameSpawn.Length; i++)
        {
            var marker = Object3D(info.nameSpawn[i], group, info.spawnPosition[i]);
            // Any spawn whose name contains "Helipad" is tagged Helipad; all others are
            // SpawnPoint.
            marker.tag = info.nameSpawn[i].Contains("Helipad") ? "Helipad" : "SpawnPoint";
            marker.layer = SpawnLayer;
            // A thin 1 by 1 box gives each marker a collider.
            marker.AddComponent<BoxCollider>().size = new Vector3(1, 0.1f, 1);
            marker.AddComponent<MeshFilter>().sharedMesh = new Mesh { name = "SpawnPoint", bounds = new Bounds(Vector3.zero, new Vector3(1, 0, 1)) };
            var spawn = marker.AddComponent<SpawnButtonInfo>();
            spawn.meshrend = marker.AddComponent<MeshRenderer>();
            spawn.spawnNameStr = info.nameSpawn[i];
            spawn.MyTransform = marker.transform;
            // The marker keeps its index into the airport's spawn arrays, the index GameManager
            // reads.
            spawn.IndexAtAirportInfo = i;
            spawn.airportInfo = info;
        }
    }

    static GameObject Pin(GameObject parent, string name)
    {
        var pin = Object3D(name, parent, Vector3.zero);
        pin.AddComponent<MeshFilter>().sharedMesh = new Mesh { name = name, bounds = new Bounds(Vector3.zero, Vector3.one) };
        pin.AddComponent<MeshRenderer>();
        // Pins stay hidden until a spawn is picked.
        pin.SetActive(false);
        return pin;
    }

    // ---- weather ----

    static readonly string[] Months = { "JAN", "FEB", "MAR", "APR", "MAY", "JUN", "JUL", "AUG", "SEP", "OCT", "NOV", "DEC" };

    static GameObject WeatherPanel(GameObject parent)
    {
        var go = Ui.Node(parent, "Weather", false);
        Rect(go, 600, 0, 600, 800);

        var presetGo = Ui.Node(go, "Preset");
        var preset = presetGo.AddComponent<MenuWeather>();
        preset.weatherImage = Ui.Image(presetGo, "Picture");
        preset.presetSprites = Sprites("weather_", 8);
        preset.weatherText = Ui.Tmp(presetGo, "Name");
        // The slider's listeners change both the preset and the handle sprite, from eight preset
        // and eight handle sprites.
        preset.weatherSlider = Ui.Slider(presetGo, "Slider", 0, 7, 1, true);
        var handles = preset.weatherSlider.gameObject.AddComponent<MenuSliderHandleSwap>();
        handles.handles = Sprites("weather_handle_", 8);
        preset.weatherSlider.onValueChanged.AddPersistentListener(preset.ChangeWeather);
        preset.weatherSlider.onValueChanged.AddPersistentListener(handles.ChangeHandle);

        var dateGo = Ui.Node(go, "Date");
        var date = dateGo.AddComponent<MenuWeatherDate>();
        date.dateText = Ui.Tmp(dateGo, "Text");
        // Days 1 to 31 for every month; ChangeTotalDays is left to fit them to the month and year.
        var days = new string[31];
        for (int i = 0; i < days.Length; i++)
            days[i] = (i + 1).ToString();
        // 101 years, 1950 to 2050.
        var years = new string[101];
        for (int i = 0; i < years.Length; i++)
            years[i] = (1950 + i).ToString();
        date.monthScrollSnap = Wheel(dateGo, "Month", Months);
        date.dayScrollSnap = Wheel(dateGo, "Day", days);
        date.yearScrollSnap = Wheel(dateGo, "Year", years);
        // ChangeTotalDays is added before SaveDate, so on a month or year change the day count is
        // updated before the date is saved.
        date.monthScrollSnap.OnSelectionPageChangedEvent.AddPersistentListener(date.ChangeTotalDays);
        date.yearScrollSnap.OnSelectionPageChangedEvent.AddPersistentListener(date.ChangeTotalDays);
        foreach (var wheel in new[] { date.monthScrollSnap, date.dayScrollSnap, date.yearScrollSnap })
            wheel.OnSelectionPageChangedEvent.AddPersistentListener(date.SaveDate);

        var timeGo = Ui.Node(go, "Time");
        var time = timeGo.AddComponent<MenuWeatherTime>();
        time.timeText = Ui.Tmp(timeGo, "Text");
        time.timeSlider = Ui.Slider(timeGo, "Slider", 0, 24, 10);
        time.timeSlider.onValueChanged.AddPersistentListener(time.ChangeTime);

        var windGo = Ui.Node(go, "Wind");
        Rect(windGo, 0, -250, 300, 300);
        var pad = Ui.Node(windGo, "Pad");
        Rect(pad, 0, 0, 300, 300);
        var wind = pad.AddComponent<MenuWeatherWind>();
        wind.pointer = Ui.Image(pad, "Pointer").GetComponent<RectTransform>();
        return go;
    }

    /// <summary> A vertical wheel of pages (named by their value), for the month, day or year; the date chosen
    /// shows in the Date text. </summary>
    static VerticalScrollSnap Wheel(GameObject parent, string name, string[] pages)
    {
        var snap = Ui.Add<VerticalScrollSnap>(parent, name);
        Rect(snap.gameObject, 0, 0, 120, 60);
        var container = Ui.Node(snap.gameObject, "Pages");
        // Page objects carry only their value as a name, with no text child.
        foreach (string page in pages)
            Ui.Node(container, page);
        snap.RestartOnEnable = true;
        return snap;
    }

    // ---- payload and fuel ----

    static GameObject PayloadPanel(GameObject parent)
    {
        var go = Ui.Node(parent, "Payload", false);
        Rect(go, 600, 0, 600, 800);
        var loadGo = Ui.Node(go, "Load");
        var load = loadGo.AddComponent<MenuPayload>();
        load.payloadText = Ui.Tmp(loadGo, "Text");
        load.payloadSlider = Ui.Slider(loadGo, "Slider", 0, 1, 0);
        load.payloadSlider.onValueChanged.AddPersistentListener(load.ChangePayload);
        // The payload slider runs from 0 to 1 against a 20-ton maximum.
        load.maxTonsPayload = 20;

        var fuelGo = Ui.Node(go, "Fuel");
        var fuel = fuelGo.AddComponent<MenuPayloadFuel>();
        fuel.fuelText = Ui.Tmp(fuelGo, "Text");
        // The fuel slider runs from 0 to 100 and starts full.
        fuel.fuelSlider = Ui.Slider(fuelGo, "Slider", 0, 100, 100, true);
        fuel.fuelSlider.onValueChanged.AddPersistentListener(fuel.ChangeFuel);
        return go;
    }
}
