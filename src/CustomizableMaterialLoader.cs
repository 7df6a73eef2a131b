/*
 * Loads materials from asset bundles under the streaming assets folder into given slots of given
 * renderers, via TGAssetBundleManager. Start hides this object's renderer, then either loads every
 * item at once, or, if GameManager reports the scene load complete, loads them one at a time. In
 * the one-at-a-time path, LoadNext requests itens[index], and OnMaterialLoaded applies it, shows
 * that renderer and requests the next.
 */
using System;
using UnityEngine;


public class CustomizableMaterialLoader : MonoBehaviour {

	[Serializable]
	public class MaterialLoadItem
	{
		public string materialName;
		public string path;
		public int materialIndex;
		public Renderer renderer;
	}
	public MaterialLoadItem[] itens;

	AssetBundleRequest abreq;
	private int index;

	void Start () {
		GetComponent<Renderer>().enabled = false;

		if (GameManager.SceneLoadCompleted)
		{
			StartLoadItens();
		}
		else
		{
			InstantLoadAll();
		}
	}

	private void OnDestroy()
	{
		abreq = null;
	}

	void StartLoadItens()
	{
		index = 0;

		for (int i = 0; i < itens.Length; i++)
		{
			itens[i].renderer.enabled = false;
		}

		LoadNext();
	}

	public void EditorLoad()
	{
		for (int i = 0; i < itens.Length; i++)
		{
			itens[i].renderer.enabled = true;

			// Uses sharedMaterials to edit without instancing materials; the array is read,
			// changed and written back because the getter returns a copy.
			Material[] materials = itens[i].renderer.sharedMaterials;

			materials[itens[i].materialIndex] = TGAssetBundleManager.LoadAssetFromAssetBundle<Material>(Application.streamingAssetsPath + "/" + itens[i].path, itens[i].materialName);

			itens[i].renderer.sharedMaterials = materials;
		}
	}

	public void InstantLoadAll()
	{
		for (int i = 0; i < itens.Length; i++)
		{
			Material[] materials = itens[i].renderer.materials;

			materials[itens[i].materialIndex] = TGAssetBundleManager.LoadAssetFromAssetBundle<Material>(Application.streamingAssetsPath + "/" + itens[i].path, itens[i].materialName);

			itens[i].renderer.materials = materials;
			itens[i].renderer.enabled = true;
		}
	}

	void LoadNext()
	{
		if (index < itens.Length)
		{
			abreq = TGAssetBundleManager.LoadAssetFromAssetBundleAsync<Material>(Application.streamingAssetsPath + "/" + itens[index].path, itens[index].materialName, OnMaterialLoaded);
		}
	}

	public void OnMaterialLoaded(AsyncOperation op)
	{
		// OnDestroy clears abreq, so a load finishing after destruction is ignored.
		if (abreq != null)
		{
			Material[] materials = itens[index].renderer.materials;

			materials[itens[index].materialIndex] = (Material) abreq.asset;

			itens[index].renderer.materials = materials;
			itens[index].renderer.enabled = true;
			index++;

			LoadNext();
		}
	}
}
