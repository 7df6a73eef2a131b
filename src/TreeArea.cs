/*
 * Loads a tree mesh from Resources only while its grid cell is active. Reset stores the mesh's
 * name and clears the mesh. Start subscribes Show and Hide to the cell containing the object's
 * position minus GameManager.WorldOffset. Objects outside the grid, or with no CityInfo, never
 * load. Hide clears the mesh, or drops a pending load so OnAssetLoaded ignores it.
 */
using UnityEngine;

public class TreeArea : MonoBehaviour
{
	public string MeshName;

	private MeshFilter mFilter;
	private ResourceRequest req;

	private void Reset()
	{
		mFilter = GetComponent<MeshFilter>();

		if (mFilter != null)
		{
			Mesh m = mFilter.sharedMesh;
			if (m != null)
			{
				MeshName = m.name;
				mFilter.mesh = null;
			}
		}
	}

	private void Start()
	{
		mFilter = GetComponent<MeshFilter>();
		if (CityInfo.Exists)
		{
			Vector2Int index = CityInfo.Grid.GetIndexOnGrid(transform.position - GameManager.WorldOffset);
			if (index != CityInfo.BoundsGrid.INVALID_POSITION)
			{
				CityInfo.Grid.GetGridItem(index).OnItemActivated += Show;
				CityInfo.Grid.GetGridItem(index).OnItemDeactivated += Hide;
			}
		}
	}
	
	public void Show()
	{
		if (req == null)
		{
			req = Resources.LoadAsync<Mesh>(MeshName);
			req.completed += OnAssetLoaded;
		}
	}

	public void OnAssetLoaded(AsyncOperation op)
	{
		if (req != null)
		{
			mFilter.mesh = req.asset as Mesh;
			req = null;
		}
	}

	public void Hide()
	{
		if (req == null)
		{
			mFilter.mesh = null;
		}
		else
		{
			req = null;
		}
	}
}
