// Stand-in for UnityEngine.UI's Selectable: the base of the interactive controls (interactable and state tints).
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public class Selectable : UIBehaviour
    {
        public bool interactable { get; set; } = true;
        public ColorBlock colors { get; set; } = new ColorBlock
        {
            normalColor = Color.white,
            disabledColor = new Color(200f / 255f, 200f / 255f, 200f / 255f, 128f / 255f)
        };

        // Whether the control takes input (a click also needs IsActive()).
        public virtual bool IsInteractable() { return interactable; }
    }
}
