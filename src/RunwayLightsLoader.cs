/*
 * At Start, assigns up to four light meshes to the MeshFilters of their target objects, each only
 * when its Has flag is set. A flagged entry needs a target object with a MeshFilter; unflagged
 * targets keep whatever mesh they had.
 */
using UnityEngine;

public class RunwayLightsLoader : MonoBehaviour
{
    public Mesh DirectionalLightMesh;
    public Mesh OmniDirectionalMesh;
    public Mesh PapiLightMesh;
    public Mesh StrobeLightMesh;

    public GameObject DirObj;
    public GameObject OmniObj;
    public GameObject PapiObj;
    public GameObject StrobeObj;

    public bool HasDirectional;
    public bool HasOmni;
    public bool HasPapi;
    public bool HasStrobe;

    void Start()
    {
        if (HasDirectional)
        {
            DirObj.GetComponent<MeshFilter>().sharedMesh = DirectionalLightMesh;
        }
        if (HasOmni)
        {
            OmniObj.GetComponent<MeshFilter>().sharedMesh = OmniDirectionalMesh;
        }
        if (HasPapi)
        {
            PapiObj.GetComponent<MeshFilter>().sharedMesh = PapiLightMesh;
        }
        if (HasStrobe)
        {
            StrobeObj.GetComponent<MeshFilter>().sharedMesh = StrobeLightMesh;
        }
    }
}
