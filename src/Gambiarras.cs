/*
 * Editor context-menu tools that work on the direct children of this transform. They strip LOD
 * groups, destroy inactive objects, swap children for matching prefabs, or randomly delete some
 * children. Each tool collects its targets before destroying any of them.
 */
using System.Collections.Generic;
using UnityEngine;

public class Gambiarras : MonoBehaviour {
    public GameObject[] FingersOk;
    List<GameObject> objsTodelete = new List<GameObject>();
    List<GameObject> ToDelete = new List<GameObject>();

    [ContextMenu("RemoveLodGroup")]
    public void RemoveLod() {
        for(int i = 0; i < transform.childCount; i++) {
            if (transform.GetChild(i).name.Contains("ControlTower")) {
                DestroyImmediate(transform.GetChild(i).GetComponent<LODGroup>());
            }
        }
    }

    [ContextMenu("DestroyDisabledObjecs")]
    public void DestroyObjs() {
       // Inactive roots are destroyed with their children, so later entries in this array may
       // already be destroyed: those are skipped.
       Transform[] containings = GetComponentsInChildren<Transform>(true);
        for (int i = 0; i < containings.Length; i++) {
            if (containings[i] != null && !containings[i].gameObject.activeSelf) {
                DestroyImmediate(containings[i].gameObject);
            }
        }
    }

    [ContextMenu("ReplaceFingers")]
    public void ReplaceFingers() {
        objsTodelete.Clear();

        GameObject p = new GameObject("Parent" + transform.name);
        List<GameObject> toaddchildLater = new List<GameObject>();

        for(int i = 0; i < transform.childCount; i++) {
            for(int f = 0; f < FingersOk.Length; f++) {
                // The first FingersOk prefab whose name appears in the child's name wins because
                // of the break.
                if (transform.GetChild(i).gameObject.name.Contains(FingersOk[f].name)) {
                    // New instances go under the temporary parent p, not under this transform, so
                    // the child loop does not visit them or see childCount grow.
                    toaddchildLater.Add(Instantiate(FingersOk[f], transform.GetChild(i).position, transform.GetChild(i).rotation, p.transform));
                    objsTodelete.Add(transform.GetChild(i).gameObject);
                    break;
                }
            }
        }

        // Destruction waits until the loop ends, because removing children during it would shift
        // the indexes still to be visited.
        for (int i = 0; i < objsTodelete.Count; i++) {
            DestroyImmediate(objsTodelete[i]);
        }

        for (int i = 0; i < toaddchildLater.Count; i++) {
            toaddchildLater[i].transform.parent = transform;
        }

        DestroyImmediate(p);
    }

    [ContextMenu("RemoveLixos")]
    public void RemoveLixos() {
        ToDelete.Clear();
        for (int i = 0; i < transform.childCount; i++) {
            // Random.Range with int arguments excludes the maximum, so each matching child has an
            // even chance of being removed.
            if (transform.GetChild(i).name.Contains("Pole02") && UnityEngine.Random.Range(0, 2) == 1) {
                ToDelete.Add(transform.GetChild(i).gameObject);
            }else if (transform.GetChild(i).name.Contains("SmallContainers") && UnityEngine.Random.Range(0, 2) == 1) {
                ToDelete.Add(transform.GetChild(i).gameObject);
            }
        }

        for (int i = 0; i < ToDelete.Count; i++) {
            DestroyImmediate(ToDelete[i]);
        }

    }
}
