/*
 * Editor-time tool: ticking changeMaterial assigns newMaterial as the shared material of every
 * MeshRenderer under parent, including inactive ones, and then clears the flag so it runs once.
 */
using UnityEngine;

[ExecuteInEditMode]
public class ChangeMaterial : MonoBehaviour {

    public Material newMaterial;
    public GameObject parent;

    public bool changeMaterial;

    void Update()
    {
        if (changeMaterial)
        {
            changeMaterial = false;

            MeshRenderer[] meshRenderers = parent.GetComponentsInChildren<MeshRenderer>(true);
            for (int i = 0; i < meshRenderers.Length; i++)
            {
                meshRenderers[i].sharedMaterial = newMaterial;
            }
        }
    }
}
