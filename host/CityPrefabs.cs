using UnityEngine;

/// <summary>
/// Registers the cities GameManager loads as "Cities/&lt;city&gt;": the city root (CityInfo with its bounds and
/// grid), the ground on layer TG_GROUND, and "&lt;city&gt;_airports/&lt;ICAO&gt;" with the airports' runways (tagged
/// asphalt) and spawn points. Positions are in the city's own space, which the world offset moves; the ground is
/// at y = 0. CityWorld and Scenery then add the streamed world and the props.
/// </summary>
public static class CityPrefabs
{
    /// <summary> Height of the city's ground in its own space. </summary>
    public const float LasVegasElevation = 0f;

    /// <summary> KLAS, runway 01R/19L: 3200 m along +Z (heading 000) from the city's origin, 45 m wide. </summary>
    public static readonly Vector3 KlasPosition = new Vector3(0, 0, 1600);
    public static readonly string[] KlasSpawnNames = { "Runway 01R", "Runway 19L", "Gate A1", "Helipad" };
    public static readonly Vector3[] KlasSpawnPositions = { new Vector3(0, 0, 60), new Vector3(0, 0, 3140), new Vector3(250, 0, 900), new Vector3(300, 0, 2000) };
    public static readonly float[] KlasSpawnRotations = { 0, 180, 270, 270 };

    public static void Register()
    {
        EngineLoop.RegisterPrefab("Cities/lasvegas", BuildLasVegas);
        CityWorld.Register();
    }

    static GameObject BuildLasVegas()
    {
        GameObject city = City("lasvegas", new Vector3(20000, 2000, 20000), new Vector2Int(10, 10));
        GameObject airports = Node(city, "lasvegas_airports", Vector3.zero);

        GameObject klasGo = Node(airports, "KLAS", KlasPosition);
        var klas = klasGo.AddComponent<AirportInfo>();
        klas.PropsParent = Node(klasGo, "Props", KlasPosition).transform;
        klas.runways = new[] { new RunwayInfo {
            threshold1 = "01R", Threshold1Position = Vector3.zero, Threshold1Rotation = 0,
            threshold2 = "19L", Threshold2Position = new Vector3(0, 0, 3200), Threshold2Rotation = 180,
            centerlineLights = true, edgeLights = true } };
        klas.nameSpawn = (string[])KlasSpawnNames.Clone();
        klas.spawnPosition = (Vector3[])KlasSpawnPositions.Clone();
        klas.spawnRotation = (float[])KlasSpawnRotations.Clone();
        Surface(klasGo, "Runway 01R-19L", "Asphalt", new Vector3(0, 0, 1600), new Vector3(45, 0, 3200));
        Surface(klasGo, "Apron", "Concrete", new Vector3(300, 0, 1400), new Vector3(300, 0, 1400));

        CityWorld.AddTo(city);
        Scenery.AddTo(city);
        return city;
    }

    /// <summary> A city root named as its prefab, with CityInfo and a desert ground 0.1 m under the airports' surfaces. </summary>
    static GameObject City(string name, Vector3 size, Vector2Int grid)
    {
        var city = new GameObject(name);
        var info = city.AddComponent<CityInfo>();
        info.cityName = name;
        info.bounds = new Bounds(new Vector3(0, LasVegasElevation + size.y / 2f, 0), size);
        info.gridSize = grid;
        info.minOuterDistance = 500;
        Surface(city, "Ground", "Dry_Lakebed", new Vector3(0, LasVegasElevation - 0.1f, 0), new Vector3(size.x, 0, size.z));
        return city;
    }

    /// <summary> A flat surface on TG_GROUND whose top is at center.y: a 10 m thick box collider and a mesh to draw. </summary>
    static GameObject Surface(GameObject parent, string name, string tag, Vector3 center, Vector3 size)
    {
        GameObject go = Node(parent, name, center);
        go.layer = LayerMask.NameToLayer("TG_GROUND");
        go.tag = tag;
        var box = go.AddComponent<BoxCollider>();
        box.size = new Vector3(size.x, 10, size.z);
        box.center = new Vector3(0, -5, 0);
        go.AddComponent<MeshFilter>().sharedMesh = new Mesh { name = name, bounds = new Bounds(Vector3.zero, size) };
        go.AddComponent<MeshRenderer>().sharedMaterial = Resources.Load<Material>(tag.ToLower());
        return go;
    }

    internal static GameObject Node(GameObject parent, string name, Vector3 position)
    {
        var go = new GameObject(name);
        go.transform.SetParent(parent.transform, false);
        go.transform.position = position;
        return go;
    }
}
