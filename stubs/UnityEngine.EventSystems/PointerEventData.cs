// Stand-in for UnityEngine.EventSystems' PointerEventData: what the host passes to pointer handlers.
// position is in screen pixels; pressEventCamera is null for screen-space-overlay canvases (all of this game's UI).
namespace UnityEngine.EventSystems
{
    public class PointerEventData : BaseEventData
    {
        public Vector2 position { get; set; }
        public Camera pressEventCamera { get; set; }

        public PointerEventData(EventSystem eventSystem) : base(eventSystem) { }
    }
}
