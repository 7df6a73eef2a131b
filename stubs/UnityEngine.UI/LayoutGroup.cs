// Stand-in for UnityEngine.UI's LayoutGroup (data only; children are not arranged): its padding.
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public abstract class LayoutGroup : UIBehaviour
    {
        public RectOffset padding = new RectOffset();
    }
}
