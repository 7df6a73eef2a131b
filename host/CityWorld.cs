using UnityEngine;
using R = ReferenceAirportLifeManager;

/// <summary>
/// What the city prefab holds for world streaming and airport life (AddTo), and the prefabs those load by name
/// (Register): buildings placed by SpawnBuildings, tree areas, ground sectors whose mesh and material stream from the
/// city bundle, a second airport (KVGT) that loads its airport and props with its grid cell, the world data, the city
/// lights, and KLAS's taxi-road graph with two service trucks. The city (CityPrefabs) is 20 km square round its origin
/// in a 10 by 10 grid of 2 km cells, KLAS's runway running north from the origin; KVGT lies 2 km west and 6 km north
/// of the origin, in cell (4, 8), outside the square of cells the grid keeps active round KLAS's cell (5, 5).
/// </summary>
public static class CityWorld
{
    const string City = "lasvegas";
    static readonly Vector3 Kvgt = new Vector3(-2000f, 0f, 6000f);
    static readonly string[] Buildings = { "predioespelhado", "prediobig4", "casacinza", "igreja" };

    public static void Register()
    {
        WorldSky.Register();
        EngineLoop.RegisterPrefab(City + "/KVGT", KvgtAirport);
        EngineLoop.RegisterPrefab(City + "/props/KVGT_props", KvgtProps);
        foreach (string name in Buildings)
        {
            string n = name;
            EngineLoop.RegisterPrefab(City + "/" + n, () => Box(n, new Vector3(30f, 60f, 30f), n));
        }
    }

    public static void AddTo(GameObject city)
    {
        var info = city.GetComponent<CityInfo>();
        city.AddComponent<TerrainSla>();

        var world = city.AddComponent<WorldInfo>();
        world.BottomLeftPosition = world.BottomLeftReferencePosition = info.bounds.min;
        world.TopRightPosition = info.bounds.max;

        // Buildings: placeholders named after the building prefab that SpawnBuildings loads.
        GameObject buildings = CityPrefabs.Node(city, "Buildings", Vector3.zero);
        var temp = buildings.AddComponent<TempBuildingInfos>();
        temp.buildings = new System.Collections.Generic.List<TempBuildingInfo>();
        AddBuilding(buildings, temp, "predioespelhado", new Vector3(700f, 0f, 500f));
        AddBuilding(buildings, temp, "prediobig4", new Vector3(900f, 0f, 800f));
        AddBuilding(buildings, temp, "casacinza", new Vector3(-600f, 0f, -800f));
        AddBuilding(buildings, temp, "igreja", Kvgt + new Vector3(-300f, 0f, 400f));

        GameObject trees = CityPrefabs.Node(city, "Trees", Vector3.zero);
        var treeInfos = trees.AddComponent<GameTreeInfos>();
        treeInfos.TreePositions = new[] { new Vector3(300f, 0f, -400f), Kvgt + new Vector3(200f, 0f, 300f) };
        treeInfos.TreeColors = new[] { new Vector3(0.3f, 0.5f, 0.2f), new Vector3(0.35f, 0.45f, 0.2f) };
        treeInfos.TreeSector = new[] { 54, 48 };
        for (int i = 0; i < treeInfos.TreePositions.Length; i++)
        {
            GameObject area = CityPrefabs.Node(trees, "TreeArea" + i, treeInfos.TreePositions[i]);
            area.AddComponent<MeshFilter>();
            area.AddComponent<MeshRenderer>().sharedMaterial = Resources.Load<Material>("trees");
            area.AddComponent<TreeArea>().MeshName = City + "/trees/tree_area_" + i;
        }

        // Ground sectors: the middle of a cell each; the one north of the city is outside the grid and shows when
        // the camera nears that edge.
        GameObject sectors = CityPrefabs.Node(city, "Sectors", Vector3.zero);
        world.terrains = new[]
        {
            AddSector(sectors, "sector_5_5", new Vector3(1000f, 0f, 1000f), 0),
            AddSector(sectors, "sector_4_8", new Vector3(-1000f, 0f, 7000f), 1),
            AddSector(sectors, "sector_outer_north", new Vector3(0f, 0f, 11000f), 2),
        };

        GameObject lights = CityPrefabs.Node(city, "City Lights", Vector3.zero);
        var cityLights = lights.AddComponent<CityLights>();
        cityLights.omnidirectionalCityLightsMat = Resources.Load<Material>("CityLightsOmni");
        cityLights.amberColor = new Color(1f, 0.7f, 0.3f);
        cityLights.whiteColor = Color.white;

        Transform airports = city.transform.Find(City + "_airports");
        GameObject kvgt = CityPrefabs.Node(airports.gameObject, "KVGT", Kvgt);
        var airport = kvgt.AddComponent<AirportInfo>();
        airport.PrefabPath = City + "/props/KVGT_props";
        airport.PropsParent = CityPrefabs.Node(city, "Props", Vector3.zero).transform;
        airport.runways = new[] { new RunwayInfo
        {
            threshold1 = "12L", Threshold1Position = Kvgt + new Vector3(-600f, 0f, 350f), Threshold1Rotation = 120f,
            threshold2 = "30R", Threshold2Position = Kvgt + new Vector3(600f, 0f, -350f), Threshold2Rotation = 300f,
            centerlineLights = true, edgeLights = true,
        } };
        airport.spawnPosition = new[] { Kvgt + new Vector3(-560f, 0f, 330f), Kvgt + new Vector3(100f, 0f, 200f) };
        airport.spawnRotation = new[] { 120f, 210f };
        airport.nameSpawn = new[] { "Runway 12L", "Apron" };
        world.airports = new[]
        {
            new ThresholdInfos { thresholdName = "KVGT 12L", Position = airport.runways[0].Threshold1Position, rotation = 120f },
            new ThresholdInfos { thresholdName = "KVGT 30R", Position = airport.runways[0].Threshold2Position, rotation = 300f },
        };

        AddAirportLife(airports.Find("KLAS").gameObject);
    }

    static void AddBuilding(GameObject parent, TempBuildingInfos temp, string name, Vector3 position)
    {
        CityPrefabs.Node(parent, name, position).AddComponent<SpawnBuildings>().cityName = City;
        temp.buildings.Add(new TempBuildingInfo { buildingType = BuildingInfo.BuildingIndexByName[name], Position = position, LocalScale = Vector3.one });
    }

    static TerrainInfo AddSector(GameObject parent, string name, Vector3 position, int material)
    {
        GameObject go = CityPrefabs.Node(parent, name, position);
        go.AddComponent<MeshFilter>();
        go.AddComponent<MeshRenderer>();
        var collider = go.AddComponent<MeshCollider>();
        collider.enabled = false;
        var loader = go.AddComponent<BundledMaterialLoader>();
        loader.meshResourcePath = City + "/sectors/" + name;
        loader.useColliders = true;
        loader.IsTerrain = true;
        var sector = go.AddComponent<SectorInfo>();
        sector.roads = new[] { new RoadInfo { meshname = name + "_roads", roadType = 1 } };
        sector.buildings = new BuildingInfo[0];
        sector.airports = new AirportInfoSerializable[0];
        return new TerrainInfo { meshName = name, Position = position, LocalScale = Vector3.one, materialIndex = material, DevelopedHighTiling = Vector2.one, CultivatedCropsTiling = Vector2.one, DevelopedLowTiling = Vector2.one, WetlandsTiling = Vector2.one };
    }

    /// <summary> KLAS's service road: a loop of four edges round the cargo apron and a spur south to the fuel farm,
    /// where a truck turns back. Positions are KLAS-relative. </summary>
    static void AddAirportLife(GameObject klas)
    {
        GameObject life = new GameObject("AirportLife");
        life.transform.SetParent(klas.transform, false);
        Vector3 o = klas.transform.position + new Vector3(250f, 0f, -150f);
        Vector3[] at = { o, o + new Vector3(80f, 0f, 0f), o + new Vector3(80f, 0f, 50f), o + new Vector3(0f, 0f, 50f), o + new Vector3(80f, 0f, -60f) };
        var nodes = new Transform[at.Length];
        for (int i = 0; i < at.Length; i++)
        {
            nodes[i] = new GameObject("Node" + i).transform;
            nodes[i].SetParent(life.transform, false);
            nodes[i].position = at[i];
        }
        var reference = life.AddComponent<R>();
        // Edge i runs from node i to node i+1 round the loop (0-1-2-3-0); edge 4 runs from node 1 to node 4, a dead end.
        reference.edges = new[]
        {
            Edge(nodes[0], nodes[1], new[] { Link(3, 1) }, new[] { Link(1, 1), Link(4, 1) }),
            Edge(nodes[1], nodes[2], new[] { Link(0, 1), Link(4, -1) }, new[] { Link(2, 1) }),
            Edge(nodes[2], nodes[3], new[] { Link(1, 1) }, new[] { Link(3, 1) }),
            Edge(nodes[3], nodes[0], new[] { Link(2, 1) }, new[] { Link(0, 1) }),
            Edge(nodes[1], nodes[4], new[] { Link(0, 1), Link(1, -1) }, new AirportLifeManager.NextEdgeInfo[0]),
        };
        reference.truckParkings = new[] { new R.ReferenceTruckParking { transform = nodes[3] } };
        reference.truckDestinations = new[] { new R.ReferenceTruckDestination { transform = nodes[4] } };
        reference.startPoints = new[] { new R.ReferenceStartPoint { transform = nodes[0] } };
        for (int i = 0; i < 2; i++)
        {
            GameObject truck = Box("Truck" + i, new Vector3(2.5f, 3f, 7f), "fuel_truck");
            truck.transform.SetParent(life.transform, false);
            truck.transform.position = at[i];
            var t = truck.AddComponent<TaxiRouteTruck>();
            t.transform = truck.transform;
            t.speed = 12f;
        }
    }

    static R.ReferenceTaxiRoutingEdge Edge(Transform start, Transform end, AirportLifeManager.NextEdgeInfo[] behind, AirportLifeManager.NextEdgeInfo[] front)
    {
        return new R.ReferenceTaxiRoutingEdge { start = start, end = end, behind = behind, front = front };
    }

    /// <summary> In front: 1 when the next edge starts at the joint. In behind: -1 when it starts there. </summary>
    static AirportLifeManager.NextEdgeInfo Link(int index, int direction)
    {
        return new AirportLifeManager.NextEdgeInfo { index = index, direction = direction };
    }

    /// <summary> The airport KVGT loads as its cell activates: terminal and hangar with bundle materials, the
    /// runway with its customizable surface, and the runway lights. </summary>
    static GameObject KvgtAirport()
    {
        var root = new GameObject("KVGT");
        GameObject terminal = Box("Terminal", new Vector3(120f, 15f, 40f), null);
        GameObject hangar = Box("Hangar", new Vector3(60f, 20f, 50f), null);
        terminal.transform.SetParent(root.transform, false);
        terminal.transform.localPosition = new Vector3(150f, 0f, 200f);
        hangar.transform.SetParent(root.transform, false);
        hangar.transform.localPosition = new Vector3(-100f, 0f, 250f);
        root.AddComponent<AirportMaterialsLoader>().itens = new[]
        {
            new AirportMaterialsLoader.AirportItem { renderer = terminal.GetComponent<MeshRenderer>(), materialName = "terminal_glass" },
            new AirportMaterialsLoader.AirportItem { renderer = hangar.GetComponent<MeshRenderer>(), materialName = "hangar_metal", tiling = new Vector2(4f, 2f) },
        };

        GameObject runway = Box("Runway 12L-30R", new Vector3(45f, 0.1f, 1390f), "runway_blank");
        runway.transform.SetParent(root.transform, false);
        runway.transform.localRotation = Quaternion.Euler(0f, 120f, 0f);
        var surface = runway.AddComponent<CustomizableMaterialLoader>();
        surface.itens = new[] { new CustomizableMaterialLoader.MaterialLoadItem { materialName = "runway_asphalt", path = "world_files/common", materialIndex = 0, renderer = runway.GetComponent<MeshRenderer>() } };

        GameObject lights = new GameObject("Runway Lights");
        lights.transform.SetParent(runway.transform, false);
        var loader = lights.AddComponent<RunwayLightsLoader>();
        loader.DirectionalLightMesh = new Mesh { name = "dir_lights" };
        loader.OmniDirectionalMesh = new Mesh { name = "omni_lights" };
        loader.PapiLightMesh = new Mesh { name = "papi_lights" };
        loader.StrobeLightMesh = new Mesh { name = "strobe_lights" };
        loader.DirObj = Child(lights, "Directional");
        loader.OmniObj = Child(lights, "Omni");
        loader.PapiObj = Child(lights, "Papi");
        loader.StrobeObj = Child(lights, "Strobe");
        loader.HasDirectional = loader.HasOmni = loader.HasPapi = true;
        return root;
    }

    /// <summary> KVGT's props, stored at their place in the world (without the world offset). </summary>
    static GameObject KvgtProps()
    {
        var root = new GameObject("KVGT_props");
        root.transform.position = Kvgt;
        for (int i = 0; i < 3; i++)
        {
            GameObject tHangar = Box("T-Hangar" + i, new Vector3(40f, 6f, 12f), "thangar");
            tHangar.transform.SetParent(root.transform, false);
            tHangar.transform.localPosition = new Vector3(-250f + 50f * i, 0f, 320f);
        }
        return root;
    }

    static GameObject Child(GameObject parent, string name)
    {
        GameObject go = new GameObject(name);
        go.transform.SetParent(parent.transform, false);
        go.AddComponent<MeshFilter>();
        go.AddComponent<MeshRenderer>();
        return go;
    }

    /// <summary> A box of the given size standing on its base, with a blank material of that name (or none). </summary>
    static GameObject Box(string name, Vector3 size, string material)
    {
        var go = new GameObject(name);
        var mesh = new Mesh { name = name };
        mesh.bounds = new Bounds(new Vector3(0f, size.y / 2f, 0f), size);
        go.AddComponent<MeshFilter>().sharedMesh = mesh;
        var renderer = go.AddComponent<MeshRenderer>();
        if (material != null)
            renderer.sharedMaterial = Resources.Load<Material>(material);
        return go;
    }
}
