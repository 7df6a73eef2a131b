// Stand-in for UI Extensions' VRInputModule (used by src's VRCursor): the cursor position, and the pointer
// events the cursor sends to the UI object it touches (submit = a pointer click), through ExecuteEvents.
using UnityEngine.EventSystems;

namespace UnityEngine.UI.Extensions
{
    public class VRInputModule : UIBehaviour
    {
        public static Vector3 cursorPosition;

        static PointerEventData CursorData()
        {
            return new PointerEventData(EventSystem.current) { position = new Vector2(cursorPosition.x, cursorPosition.y) };
        }

        public static void PointerSubmit(GameObject obj) { ExecuteEvents.Execute(obj, CursorData(), ExecuteEvents.pointerClickHandler); }
        public static void PointerEnter(GameObject obj) { ExecuteEvents.Execute(obj, CursorData(), ExecuteEvents.pointerEnterHandler); }
        public static void PointerExit(GameObject obj) { ExecuteEvents.Execute(obj, CursorData(), ExecuteEvents.pointerExitHandler); }
    }
}
