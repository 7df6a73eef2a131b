/*
 * Loads one object's mesh from Resources and its material from a per-city asset bundle when its
 * grid cell activates, and frees both when the cell deactivates. Start finds the cell containing
 * the object; objects outside the grid instead follow the grid's out-of-bounds and far-from-bounds
 * events. Show loads asynchronously once the scene has finished loading and calls InstantLoad
 * before that, while Hide unloads both assets. The renderer is enabled by whichever of the two
 * callbacks runs second. The shown and materialsLoaded flags keep repeated events from loading or
 * unloading twice.
 */
using UnityEngine;

public class BundledMaterialLoader : MonoBehaviour {

    bool materialsLoaded = false;
    AssetBundleRequest abReq;
    ResourceRequest rReq;

    public string meshResourcePath;
    public bool useColliders;
    bool shown = false;

    public bool IsTerrain = false;

    public void Start()
    {
        if (CityInfo.Exists)
        {
            // Subtracting WorldOffset maps the shifted scene position back into grid coordinates.
            var gridIndex = CityInfo.Grid.GetIndexOnGrid(transform.position - GameManager.WorldOffset, true);
            if (gridIndex == CityInfo.BoundsGrid.INVALID_POSITION)
            {
                CityInfo.Grid.OnOutOfBoundsRequested += Show;
                CityInfo.Grid.OnFarFromBounds += Hide;
            }
            else
            {
                var gridItem = CityInfo.Grid.GetGridItem(gridIndex);
                gridItem.OnItemActivated += Show;
                gridItem.OnItemDeactivated += Hide;
            }
        }

    }

    public void Show()
    {
        if (!shown)
        {
            if (GameManager.SceneLoadCompleted)
            {
                LoadMesh();
                LoadMaterials();
                // shown is set here only on the asynchronous path, because InstantLoad sets it
                // itself.
                shown = true;
            }
            else
            {
                InstantLoad();
            }
        }
    }

    public void EditorLoad()
    {
        GetComponent<MeshFilter>().sharedMesh = Resources.Load<Mesh>(meshResourcePath);
        if (useColliders && GetComponent<MeshCollider>() != null)
        {
            GetComponent<MeshCollider>().enabled = true;
        }
        
        // The bundle folder is named after the root object and the asset after this object, so a
        // root named X reads from world_files/X.
        var cityName = transform.root.name;
        var path = Application.streamingAssetsPath + "/world_files/" + cityName;
        GetComponent<MeshRenderer>().sharedMaterial = TGAssetBundleManager.LoadAssetFromAssetBundle<Material>(path, name);
        materialsLoaded = true;
        shown = true;
    }

    public void InstantLoad()
    {
        // Unlike EditorLoad, which assigns sharedMesh, this goes through mesh.
        GetComponent<MeshFilter>().mesh = Resources.Load<Mesh>(meshResourcePath);
        if (useColliders && GetComponent<MeshCollider>() != null)
        {
            GetComponent<MeshCollider>().enabled = true;
        }

        var cityName = transform.root.name;
        var path = Application.streamingAssetsPath + "/world_files/" + cityName;
        GetComponent<MeshRenderer>().material = TGAssetBundleManager.LoadAssetFromAssetBundle<Material>(path, name);
        materialsLoaded = true;
        shown = true;
    }

    public void Hide()
    {
        if (shown)
        {
            UnloadMesh();
            UnloadMaterials();
            shown = false;
        }
    }

    public void LoadMesh()
    {
        // A non-null rReq marks a load in flight, so a repeated call does not start a second one.
        if (rReq == null)
        {
            rReq = Resources.LoadAsync<Mesh>(meshResourcePath);
            rReq.completed += OnMeshLoaded;
        }
    }

    public void UnloadMesh()
    {
        // With no pending load, or before the scene has finished loading, the mesh is cleared
        // directly. Otherwise only the request is dropped, and OnMeshLoaded then ignores the
        // result because rReq is null.
        if (rReq == null || !GameManager.SceneLoadCompleted)
        {
            GetComponent<MeshFilter>().mesh = null;
            if (useColliders && GetComponent<MeshCollider>() != null)
            {
                GetComponent<MeshCollider>().enabled = false;
            }
        }
        else
        {
            rReq = null;
        }
    }

    public void OnMeshLoaded(AsyncOperation op)
    {
        if (rReq != null)
        {
            GetComponent<MeshFilter>().mesh = rReq.asset as Mesh;
            // The renderer is enabled only if the material is already present; otherwise
            // OnMaterialLoaded enables it later.
            if (GetComponent<MeshRenderer>().material != null)
            {
                GetComponent<Renderer>().enabled = true;
            }
            else
            {
                GetComponent<Renderer>().enabled = false;
            }

            if (useColliders && GetComponent<MeshCollider>() != null)
            {
                GetComponent<MeshCollider>().enabled = true;
            }
            // Clearing rReq marks the load as finished, so the next UnloadMesh clears the mesh
            // directly.
            rReq = null;
        }
    }

    [ContextMenu("Load Materials")]
    public void LoadMaterials()
    {
        if (!materialsLoaded)
        {
            var cityName = transform.root.name;
            var path = Application.streamingAssetsPath + "/world_files/" + cityName;
            abReq = TGAssetBundleManager.LoadAssetFromAssetBundleAsync<Material>(path, name, OnMaterialLoaded);
            // materialsLoaded is set when the request is made rather than on completion, so calls
            // made while the load is running do nothing.
            materialsLoaded = true;
        }
    }

    public void OnMaterialLoaded(AsyncOperation op)
    {
        if (abReq != null)
        {
            GetComponent<MeshRenderer>().material = abReq.asset as Material;
            // If the mesh is still loading, OnMeshLoaded enables the renderer instead.
            if (GetComponent<MeshFilter>().mesh != null)
            {
                GetComponent<Renderer>().enabled = true;
            }
            abReq = null;
        }
    }

    public void UnloadMaterials()
    {
        // A pending request is detached so that its result is never applied. Once the material has
        // been applied, the instanced copy is destroyed and unused assets are released instead.
        if (abReq != null)
        {
            abReq.completed -= OnMaterialLoaded;
            abReq = null;
        }
        else
        {
            Destroy(GetComponent<MeshRenderer>().material);
            Resources.UnloadUnusedAssets();
        }
        // Resetting the flag lets the next Show request the material again.
        materialsLoaded = false;
    }
    
}
