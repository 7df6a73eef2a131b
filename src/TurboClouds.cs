using UnityEngine;

/// <summary>
/// Static cloud layer over a city. GenerateTurboClouds splits the bounds into cellsX by cellsY
/// cells on XZ and puts a cloud quad (a tcClouds record and a flat quad object) in each cell the
/// density percentage picks, near baseHeight and about baseSize across. Picks and jitter come from
/// a hash of the cell, so a grid always gives the same clouds and a denser cover keeps the clouds
/// of a lighter one. All quads share one material whose colour goes from the sky's clear colour to
/// storm grey with heaviness.
/// </summary>
public static class TurboClouds
{
	static int density;
	static float heaviness;
	static float baseHeight;
	static float baseSize;
	static Color clearColor = Color.white;
	static readonly Color heavyColor = new Color(0.3f, 0.3f, 0.33f);

	static GameObject root;
	static Material material;

	public static void SetDensity(int value) { density = value; }
	public static void SetHeaviness(float value) { heaviness = value; UpdateColor(); }
	public static void SetBaseHeight(float value) { baseHeight = value; }
	public static void SetBaseSize(float value) { baseSize = value; }
	public static void SetClearColor(Color value) { clearColor = value; UpdateColor(); }

	public static void GenerateTurboClouds(Bounds bounds, int cellsX, int cellsY)
	{
		if (root != null)
			Object.Destroy(root);
		tcClouds.quads.Clear();

		root = new GameObject("Turbo Clouds");
		// The bounds are the city's own, so the layer hangs under the terrain and moves with the
		// world offset.
		if (GameManager.TerrainTransform != null)
			root.transform.SetParent(GameManager.TerrainTransform, false);

		material = new Material(Resources.Load<Shader>("TurboClouds"));
		material.name = "Turbo Clouds";
		UpdateColor();
		Mesh quadMesh = new Mesh();
		quadMesh.name = "Cloud Quad";
		quadMesh.bounds = new Bounds(Vector3.zero, new Vector3(1, 1, 0));

		float cellX = bounds.size.x / cellsX;
		float cellZ = bounds.size.z / cellsY;
		for (int x = 0; x < cellsX; x++)
		{
			for (int y = 0; y < cellsY; y++)
			{
				if (Hash(x, y, 0) * 100f >= density)
					continue;

				tcClouds quad = new tcClouds(
					bounds.min.x + (x + 0.25f + Hash(x, y, 1) * 0.5f) * cellX,
					baseHeight + (Hash(x, y, 2) - 0.5f) * baseSize * 0.2f,
					bounds.min.z + (y + 0.25f + Hash(x, y, 3) * 0.5f) * cellZ);
				quad.scale = 0.75f + Hash(x, y, 4) * 0.5f;

				GameObject cloud = new GameObject("Cloud " + x + "_" + y);
				cloud.transform.SetParent(root.transform, false);
				cloud.transform.localPosition = quad.pos;
				// Lying flat and facing the ground, turned at random about the vertical.
				cloud.transform.localRotation = Quaternion.Euler(-90f, Hash(x, y, 5) * 360f, 0f);
				cloud.transform.localScale = Vector3.one * baseSize * quad.scale;
				cloud.AddComponent<MeshFilter>().sharedMesh = quadMesh;
				cloud.AddComponent<MeshRenderer>().sharedMaterial = material;
			}
		}
	}

	public static void DeactivateClouds()
	{
		if (root != null)
			root.SetActive(false);
	}

	static void UpdateColor()
	{
		if (material == null)
			return;
		Color color = Color.Lerp(clearColor, heavyColor, heaviness);
		color.a = clearColor.a;
		material.color = color;
	}

	/// <summary>
	/// 0 to 1 from a cell and a channel, the same on every run.
	/// </summary>
	static float Hash(int x, int y, int channel)
	{
		uint h = (uint)(x * 73856093) ^ (uint)(y * 19349663) ^ (uint)((channel + 1) * 83492791);
		h ^= h >> 13;
		h *= 0x5bd1e995;
		h ^= h >> 15;
		return (h & 0xffffff) / 16777216f;
	}
}
