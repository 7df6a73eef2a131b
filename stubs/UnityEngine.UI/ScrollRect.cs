// Stand-in for UnityEngine.UI's ScrollRect (data only): the content it scrolls.
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public class ScrollRect : UIBehaviour
    {
        public RectTransform content;
    }
}
