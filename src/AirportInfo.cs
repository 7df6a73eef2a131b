/*
 * Spawns and removes an airport model and a props prefab as the city grid cell under this object
 * is switched on and off. On Start it hooks Show and Hide to the grid item found at its position
 * minus the world offset, but only when a city exists and PrefabPath is set. Both spawns load from
 * Resources: synchronously before the scene has finished loading, asynchronously after. Each
 * pending request is kept in a field so that a completion arriving after a despawn or a newer
 * request is ignored. EditorLoad loads both prefabs directly and skips any whose clone is already
 * a child.
 */
using UnityEngine;

public class AirportInfo : MonoBehaviour {

    public string PrefabPath;

    public RunwayInfo[] runways;

    public Vector3[] spawnPosition;
    public float[] spawnRotation;
    public string[] nameSpawn;
    public Vector3[] old_spawnPosition;
    public float[] old_spawnRotation;
    public string[] old_nameSpawn;

    [Header("[OnlyEditor]")]
    public GameObject[] SpawnGameobject;
    public GameObject[] OldSpawnGameobject;

    public bool PropsSpawned;
    public GameObject MyProps;
    public Transform PropsParent;
    /// <summary>
    /// Pending async props load, or null when none is in flight; only a completion whose operation
    /// is still this request gets instantiated.
    /// </summary>
    private ResourceRequest reqProps;
    private ResourceRequest reqAirport;
    public GameObject MyAirport;

    [ContextMenu("SpawnProps")]
    public void SpawnProps()
    {
        if (string.IsNullOrEmpty(PrefabPath))
            return;

        if (!PropsSpawned)
        {
            // Load the prefab from the Resources directory
            if (GameManager.SceneLoadCompleted)
            {
                // PropsSpawned is set before the load finishes, so a second call in the meantime
                // does not start another request.
                reqProps = Resources.LoadAsync<GameObject>(PrefabPath);
                reqProps.completed += InstantiateLoadedResource;
                PropsSpawned = true;
            }
            else
            {
                // Passing true keeps the prefab's world placement under PropsParent; the offset
                // added next matches the async path.
                GameObject props = Instantiate(Resources.Load<GameObject>(PrefabPath), PropsParent, true);
                MyProps = props;
                PropsSpawned = true;
                props.transform.position += GameManager.WorldOffset;
            }
        }

    }
    /// <summary>
    /// If a despawn nulled or a later spawn replaced reqProps before the load completed, the
    /// loaded asset is not instantiated.
    /// </summary>
    public void InstantiateLoadedResource(AsyncOperation op)
    {
        if (reqProps != null && op == reqProps)
        {
            GameObject props = Instantiate((GameObject)reqProps.asset, PropsParent, true);
            MyProps = props;
            props.transform.position += GameManager.WorldOffset;
            reqProps = null;
        }
    }

    public void DespawnProps()
    {
        PropsSpawned = false;

        // Destroys the props only when no load is pending; otherwise dropping reqProps turns the
        // pending completion into a no-op.
        if (reqProps == null && MyProps != null)

            Destroy(MyProps);
        else
            reqProps = null;
    }

    void Start()
    {
        InstallOnGrid();
    }
    public void Show()
    {
        SpawnAirport();
        SpawnProps();
    }
    public void Hide()
    {
        DespawnAirport();
        DespawnProps();
    }

    public void EditorLoad()
    {
        // For a root named R and this object named A, the path is "R/A".
        GameObject resource = Resources.Load<GameObject>(transform.root.name + "/" + name);

        // Instantiate names its copy with a "(Clone)" suffix, so finding that child means the
        // model is already here.
        if (resource != null && transform.Find(resource.name + "(Clone)") == null)


            MyAirport = Instantiate(resource, transform, false);

        resource = Resources.Load<GameObject>(this.PrefabPath);



        // No world offset is added here, unlike SpawnProps.
        if (resource != null && PropsParent.Find(resource.name + "(Clone)") == null)
            MyProps = Instantiate(resource, PropsParent, true);
    }

    void SpawnAirport()
    {
        // An existing model ends the call, and a non-null reqAirport blocks a second async request
        // below.
        if (MyAirport != null) return;
        if (GameManager.SceneLoadCompleted)
        {
            if (reqAirport == null && CityInfo.Exists)
            {
                // The path is the city name, a slash and this object's name.
                reqAirport = Resources.LoadAsync<GameObject>(CityInfo.Name + "/" + name);
                reqAirport.completed += OnAirportLoaded;
            }
        }
        else
        {
            if (CityInfo.Exists)
                MyAirport = Instantiate((Resources.Load<GameObject>(CityInfo.Name + "/" + name)), transform, false);
        }
    }

    public void OnAirportLoaded(AsyncOperation op)
    {
        if (reqAirport != null && op == reqAirport)
        {
            MyAirport = Instantiate((GameObject)reqAirport.asset, transform, false);
            reqAirport = null;
        }
    }

    void DespawnAirport()
    {
        // Destroys only when nothing is pending; otherwise clearing reqAirport makes
        // OnAirportLoaded ignore the load.
        if (reqAirport == null && MyAirport != null)
        {
            Destroy(MyAirport);
            MyAirport = null;
        }
        else
            reqAirport = null;
    }

    void InstallOnGrid()
    {
        if (CityInfo.Exists && PrefabPath != null && PrefabPath != string.Empty)
        {
            // The lookup uses the position with GameManager.WorldOffset removed, the same offset
            // that spawned props have added back.
            CityInfo.Grid.GetGridItem(this.transform.position - GameManager.WorldOffset).OnItemActivated += this.Show;
            CityInfo.Grid.GetGridItem(this.transform.position - GameManager.WorldOffset).OnItemDeactivated += this.Hide;
        }
    }
}
