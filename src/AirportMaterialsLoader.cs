/*
 * Assigns materials from the common asset bundle under streaming assets to a list of child
 * renderers, looking each one up by its stored material name and optionally overriding its texture
 * tiling. Reset and the GetRenderers menu command build that list from child MeshRenderers first,
 * then SkinnedMeshRenderers, and clear their shared materials so that materials come from the
 * bundle. At Start, once the scene has finished loading, every renderer is hidden and the
 * materials load asynchronously one at a time. LoadNext requests item index, and OnMaterialLoaded
 * applies it, shows the renderer, advances index and requests the next. Before the scene has
 * loaded, InstantLoadAll loads them all synchronously instead.
 */
using UnityEngine;
using System.Collections.Generic;

public class AirportMaterialsLoader : MonoBehaviour {

    [System.Serializable]
    public class AirportItem
    {
        public Renderer renderer;
        public string materialName;
        /// <summary>
        /// A tiling of (-1, -1) means the material's own main texture scale is kept, and any other
        /// value replaces it on this renderer's material.
        /// </summary>
        public Vector2 tiling = new Vector2(-1, -1);
    }

    public AirportItem[] itens;
    AssetBundleRequest abreq;
    /// <summary>
    /// Position of the item whose asynchronous load is pending, and only OnMaterialLoaded advances
    /// it.
    /// </summary>
    int index;

    /// <summary>
    /// Records each renderer's current shared material name before clearing it, so the name
    /// survives while the material reference does not.
    /// </summary>
    void Reset()
    {
        var itensTemp = new List<AirportItem>();

        MeshRenderer[] renderers = GetComponentsInChildren<MeshRenderer>();
        SkinnedMeshRenderer[] sRenderers = GetComponentsInChildren<SkinnedMeshRenderer>();
        for (int i = 0; i < renderers.Length; i++)
        {
            AirportItem temp = new AirportItem();
            if (renderers[i].sharedMaterial != null) temp.materialName = renderers[i].sharedMaterial.name;
            temp.renderer = renderers[i];
            renderers[i].sharedMaterial = null;

            itensTemp.Add(temp);
        }

        for (int i = 0; i < sRenderers.Length; i++)
        {
            AirportItem temp = new AirportItem();
            if (sRenderers[i].sharedMaterial != null) temp.materialName = sRenderers[i].sharedMaterial.name;
            temp.renderer = sRenderers[i];
            sRenderers[i].sharedMaterial = null;

            itensTemp.Add(temp);
        }

        itens = itensTemp.ToArray();
    }

    [ContextMenu("GetRenderers")]
    public void GetRenderers()
    {
        var itensTemp = new List<AirportItem>();

        MeshRenderer[] renderers = GetComponentsInChildren<MeshRenderer>();
        SkinnedMeshRenderer[] sRenderers = GetComponentsInChildren<SkinnedMeshRenderer>();
        for (int i = 0; i < renderers.Length; i++)
        {
            AirportItem temp = new AirportItem();
            // Names are matched by position: the nth renderer found takes the nth old item's name.
            // With 3 old items and 5 renderers, for example, the last two get no name.
            if (itens.Length > itensTemp.Count)
            {
                temp.materialName = itens[itensTemp.Count].materialName;
            }
            temp.renderer = renderers[i];
            renderers[i].sharedMaterial = null;

            itensTemp.Add(temp);
        }

        for (int i = 0; i < sRenderers.Length; i++)
        {
            AirportItem temp = new AirportItem();
            if (itens.Length > itensTemp.Count)
            {
                temp.materialName = itens[itensTemp.Count].materialName;
            }
            temp.renderer = sRenderers[i];
            sRenderers[i].sharedMaterial = null;

            itensTemp.Add(temp);
        }

        itens = itensTemp.ToArray();
    }

    void Start()
    {
        if (GameManager.SceneLoadCompleted)
        {
            StartLoadItens();
        }
        else
        {
            InstantLoadAll();
        }
       
    }

    void OnDestroy()
    {
        abreq = null;
    }

    void StartLoadItens()
    {
        // The chain restarts at the first item.
        index = 0;

        for (int i = 0; i < itens.Length; i++)
        {
            // Hidden so that no renderer shows before its material arrives, since each one is
            // re-enabled in OnMaterialLoaded.
            itens[i].renderer.enabled = false;
        }

        LoadNext();
    }

    public void EditorLoad()
    {
        for (int i = 0; i < itens.Length; i++)
        {
            if (string.IsNullOrEmpty(itens[i].materialName))
            {
                Debug.Log("Burro vc esqueceu de colocar material name no " + itens[i].renderer.name);
            }
            // Assigns to sharedMaterial, so the bundle asset is used directly, whereas
            // InstantLoadAll goes through material, which gives each renderer its own copy. An
            // empty name is logged, but the load is still attempted.
            itens[i].renderer.sharedMaterial = TGAssetBundleManager.LoadAssetFromAssetBundle<Material>(Application.streamingAssetsPath + "/world_files/common", itens[i].materialName);
        }
    }

    public void InstantLoadAll()
    {
        for (int i = 0; i < itens.Length; i++)
        {
            itens[i].renderer.material = TGAssetBundleManager.LoadAssetFromAssetBundle<Material>(Application.streamingAssetsPath + "/world_files/common", itens[i].materialName);
            // Because material is a per-renderer copy, changing the tiling here affects only this
            // renderer.
            if (itens[i].tiling != -Vector2.one)
            {
                itens[i].renderer.material.mainTextureScale = itens[i].tiling;
            }
        }
    }

    void LoadNext()
    {
        // The chain stops when index reaches itens.Length, and with an empty array nothing is
        // requested.
        if (index < itens.Length)
        {
            abreq = TGAssetBundleManager.LoadAssetFromAssetBundleAsync<Material>(Application.streamingAssetsPath + "/world_files/common", itens[index].materialName, OnMaterialLoaded);
        }
    }

    public void OnMaterialLoaded(AsyncOperation op)
    {
        // abreq is cleared in OnDestroy, so a callback arriving after destruction changes nothing
        // and the chain ends.
        if (abreq != null)
        {
            itens[index].renderer.material = abreq.asset as Material;
            if (itens[index].tiling != -Vector2.one)
            {
                itens[index].renderer.material.mainTextureScale = itens[index].tiling;
            }
            itens[index].renderer.enabled = true;
            // Advancing index before LoadNext keeps only one request in flight, so index always
            // names the item the callback belongs to.
            index++;
            LoadNext();
        }
    }
}
