using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The city's moving props (J33) and the level designer's tools left on city objects (J35), added under
/// a city prefab; and the debug overlays (J34), inactive root objects of the game scene.
/// </summary>
public static class Scenery
{
    /// <summary> Called by the city's prefab builder: positions are in the city's space, on its ground. </summary>
    public static void AddTo(GameObject city)
    {
        float y = CityPrefabs.LasVegasElevation;
        AddProps(Ui.Child(city, "Scenery", new Vector3(0, y, 0)));
        AddTools(Ui.Child(city, "EditorTools", new Vector3(-4000, y, -4000)));
    }

    /// <summary> Debug overlays, switched on by a developer: roots, as DontDestroyOnLoad keeps only roots. </summary>
    public static void AddDebug()
    {
        new GameObject("FPSDisplay").AddComponent<FPSDisplay>().gameObject.SetActive(false);
        new GameObject("FramerateCounter").AddComponent<FramerateCounter>().gameObject.SetActive(false);
        new GameObject("SignedBankDegreesTest").AddComponent<SignedBankDegreesTest>().gameObject.SetActive(false);
    }

    static void AddProps(GameObject scenery)
    {
        // (FSBusWheels turns the wheels of the bus of the "Exhibition 1 - Bus Landing" mission.)
        // An advertising blimp drifting north over the Strip at 6 m/s.
        Ui.Child(scenery, "Blimp", new Vector3(-2500, 300, -2000)).AddComponent<MoveForward>().speed = 6;

        // A sign hanging at the terminal, rocking 6 degrees either way every 2 seconds.
        var shake = Ui.Child(scenery, "HangingSign", new Vector3(150, 8, 1775)).AddComponent<ObjectShake>();
        shake.period = 2;
        shake.shake = new AnimationCurve(new Keyframe(0, 0), new Keyframe(0.25f, 6), new Keyframe(0.75f, -6), new Keyframe(1, 0));

        // The casino globe turning slowly (its LoadScene is not wired to anything here).
        Ui.Child(scenery, "CasinoGlobe", new Vector3(-2500, 60, 3000)).AddComponent<RAround>();

        // A news helicopter flying its recorded square circuit over the Strip (world points), closed into a loop.
        var heli = Ui.Child(scenery, "NewsHelicopter", Vector3.zero).AddComponent<SetPositionTo>();
        Vector3 c = scenery.transform.position + new Vector3(-2500, 150, 2000);
        heli.points = new List<Vector3> { c + new Vector3(-400, 0, 400), c + new Vector3(400, 0, 400), c + new Vector3(400, 0, -400), c + new Vector3(-400, 0, -400) };
        heli.next = new List<int> { 1, 2, 3, 0 };
        heli.interval = 20;
        heli.transform.position = heli.points[0];

        // A searchlight on top of the pyramid.
        Ui.Child(scenery, "Searchlight", new Vector3(-2800, 107, 1500)).AddComponent<HolofoteRotate>();
    }

    static void AddTools(GameObject tools)
    {
        // ChangeMaterial: puts the night material on every hangar, the inactive one too.
        GameObject hangars = Ui.Child(tools, "Hangars", Vector3.zero);
        var day = Resources.Load<Material>("Hangar_Day");
        for (int i = 1; i <= 3; i++)
        {
            GameObject h = Ui.Child(hangars, "Hangar0" + i, new Vector3(i * 60, 0, 0));
            h.AddComponent<MeshFilter>().sharedMesh = new Mesh { name = "Hangar" };
            h.AddComponent<MeshRenderer>().sharedMaterial = day;
            h.SetActive(i != 3);
        }
        var change = hangars.AddComponent<ChangeMaterial>();
        change.parent = hangars;
        change.newMaterial = Resources.Load<Material>("Hangar_Night");

        // Gambiarras on the airport buildings: a tower with a LOD group, old jet bridges to replace,
        // an inactive leftover, clutter to thin out.
        // The new jet bridge is a prefab of the project: made here outside the city, it is an asset of its own.
        var finger = new GameObject("Finger");
        GameObject buildings = Ui.Child(tools, "AirportBuildings", new Vector3(0, 0, 200));
        Ui.Child(buildings, "ControlTower", Vector3.zero).AddComponent<LODGroup>();
        Ui.Child(buildings, "Terminal", new Vector3(50, 0, 0));
        for (int i = 1; i <= 2; i++)
            Ui.Child(buildings, "Finger0" + i, new Vector3(50 + 30 * i, 0, 20)).transform.rotation = Quaternion.Euler(0, 90, 0);
        GameObject leftover = Ui.Child(buildings, "Scaffold", new Vector3(-40, 0, 0));
        Ui.Child(leftover, "Planks", Vector3.zero);
        leftover.SetActive(false);
        for (int i = 1; i <= 4; i++)
        {
            Ui.Child(buildings, "Pole02_" + i, new Vector3(-20 * i, 0, 40));
            Ui.Child(buildings, "SmallContainers_" + i, new Vector3(-20 * i, 0, 60));
        }
        buildings.AddComponent<Gambiarras>().FingersOk = new[] { finger };

        // RemoveLods: drops the trees onto the city's ground below them.
        GameObject trees = Ui.Child(tools, "Trees", new Vector3(0, 0, -200));
        for (int i = 1; i <= 3; i++)
            Ui.Child(trees, "Tree0" + i, new Vector3(i * 10, 30 + i, 0));
        trees.AddComponent<RemoveLods>();

        // SetPositionTo.CopyCurrent: an inactive path recorder; the designer moves it and records.
        Ui.Child(tools, "PathRecorder", new Vector3(0, 100, 0)).AddComponent<SetPositionTo>().gameObject.SetActive(false);

        // ReferenceAirportLifeManager.Bake: the taxi road markers of the airport life, kept inactive so
        // that Start does not bake and no second manager drives the trucks.
        GameObject life = Ui.Child(tools, "AirportLifeReference", new Vector3(0, 0, 400));
        Transform Mark(string name, float x, float z, float heading)
        {
            GameObject m = Ui.Child(life, name, new Vector3(x, 0, z));
            m.transform.rotation = Quaternion.Euler(0, heading, 0);
            return m.transform;
        }
        Transform a = Mark("EdgeA", 0, 0, 0), b = Mark("EdgeB", 200, 0, 0), c = Mark("EdgeC", 200, 150, 0);
        var reference = life.AddComponent<ReferenceAirportLifeManager>();
        reference.edges = new[]
        {
            new ReferenceAirportLifeManager.ReferenceTaxiRoutingEdge { start = a, end = b, behind = new AirportLifeManager.NextEdgeInfo[0], front = new[] { new AirportLifeManager.NextEdgeInfo { index = 1, direction = 1 } } },
            new ReferenceAirportLifeManager.ReferenceTaxiRoutingEdge { start = b, end = c, behind = new[] { new AirportLifeManager.NextEdgeInfo { index = 0, direction = -1 } }, front = new AirportLifeManager.NextEdgeInfo[0] },
        };
        reference.truckParkings = new[] { new ReferenceAirportLifeManager.ReferenceTruckParking { transform = Mark("Parking", -20, 0, 90) } };
        reference.truckDestinations = new[] { new ReferenceAirportLifeManager.ReferenceTruckDestination { transform = Mark("Gate", 200, 170, 180) } };
        reference.startPoints = new[] { new ReferenceAirportLifeManager.ReferenceStartPoint { transform = Mark("Start", -20, 20, 270) } };
        life.SetActive(false);

        // The UI tools, on the designer's canvas (disabled: it shows nothing in play): date numbers, ruler ticks, a
        // draw call check.
        var canvas = new GameObject("ToolsCanvas", typeof(RectTransform));
        canvas.transform.SetParent(tools.transform, false);
        canvas.AddComponent<Canvas>().enabled = false;
        GameObject days = Ui.Node(canvas, "Days");
        for (int i = 0; i < 7; i++)
            Ui.Tmp(days, "Day" + i, "00");
        days.AddComponent<SetDateText>().startValue = 1;

        GameObject ruler = Ui.Node(canvas, "Ruler");
        for (int i = 0; i < 5; i++)
        {
            Ui.Image(ruler, "Tick" + i).gameObject.AddComponent<HUDTracoFade>().myIndex = -1;
            if (i == 1)
                Ui.Image(ruler, "Label");
        }
        Ui.Node(ruler, "Marker").AddComponent<HUDTracoFade>().myIndex = -1;
        ruler.AddComponent<RotateAll>();

        GameObject panel = Ui.Node(canvas, "Panel");
        Ui.Image(panel, "Icon");
        Ui.Image(panel, "Knob").sprite = new Sprite { name = "Knob", packed = true };
        Ui.Image(panel, "Loose").sprite = new Sprite { name = "loose_icon" };
        Ui.Image(panel, "Badge").sprite = new Sprite { name = "badge", packed = true };
        panel.transform.Find("Badge").localScale = new Vector3(2, 2, 1);
        Ui.Node(panel, "Frame").transform.localScale = new Vector3(0.5f, 1, 1);
        var check = panel.AddComponent<FindDrawCallOnCanvas>();
        check.toReplaceWhenNull = new Sprite { name = "Transparent", packed = true };
    }
}
