/*
 * The Raycast menu item casts down from each direct child up to 5000 units and moves it onto the
 * first collider hit. Children with nothing below them stay where they are.
 */
using UnityEngine;

public class RemoveLods : MonoBehaviour
{
    public RemoveLods()
    {

    }

    [ContextMenu("Raycast")]
    public void doRay() {
        for(int i = 0; i < transform.childCount; i++) {
            Ray r = new Ray(transform.GetChild(i).position, Vector3.down);
            RaycastHit hit;
            if(Physics.Raycast(r, out hit, 5000f)) {
                transform.GetChild(i).position = hit.point;
            }
        }
    }

}
