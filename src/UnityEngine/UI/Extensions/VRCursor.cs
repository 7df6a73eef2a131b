/*
 * Moves a cursor object with the scaled mouse position. Trigger contacts and left clicks are
 * forwarded to VRInputModule as pointer enter, exit and submit events.
 */
using UnityEngine;

namespace UnityEngine.UI.Extensions
{
    [AddComponentMenu("UI/Extensions/VR Cursor")]
    public class VRCursor : MonoBehaviour
    {
        public float xSens = 0;
        public float ySens = 0;
        private Collider currentCollider;

        void Update()
        {
            // With both sensitivities at their default of 0, the cursor stays at (0, -1, z).
            transform.position = new Vector3(
                Input.mousePosition.x * xSens,
                (Input.mousePosition.y * ySens) - 1,
                transform.position.z
             );


            VRInputModule.cursorPosition = transform.position;

            // The click is sent to the most recently entered collider that has not been exited
            // since.
            if (Input.GetMouseButtonDown(0) && currentCollider)
            {
                VRInputModule.PointerSubmit(currentCollider.gameObject);
            }
        }

        void OnTriggerEnter(Collider other)
        {
            VRInputModule.PointerEnter(other.gameObject);
            // A newer contact replaces the current target even if the previous one is still
            // touching.
            currentCollider = other;
        }

        void OnTriggerExit(Collider other)
        {
            VRInputModule.PointerExit(other.gameObject);
            // Only leaving the current target clears it.
            if (currentCollider == other)
            {
                currentCollider = null;
            }
        }
    }
}
