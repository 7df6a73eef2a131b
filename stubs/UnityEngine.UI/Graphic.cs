// Stand-in for UnityEngine.UI's Graphic: the base of the UI visuals (plain state, nothing drawn).
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public abstract class Graphic : UIBehaviour
    {
        public Color color { get; set; } = Color.white;
        public RectTransform rectTransform { get { return GetComponent<RectTransform>(); } }
    }
}
