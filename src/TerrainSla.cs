using UnityEngine;

[ExecuteInEditMode]
public class TerrainSla : MonoBehaviour
{
    public TerrainSla()
    {

    }

    /// <summary>
    /// Raises basemapDistance on every active terrain each time this is enabled, also in the
    /// editor.
    /// </summary>
    private void OnEnable() {
        foreach(Terrain tt in Terrain.activeTerrains) {
            tt.basemapDistance = 100000;
        }
    }

    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        
    }
}
