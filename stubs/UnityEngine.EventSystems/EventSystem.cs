// Stand-in for UnityEngine.EventSystems' EventSystem (plain): `current` is the first enabled EventSystem component
// (the host may also set it). No raycasts: whether the pointer is over UI is the host's to say, through the static
// `pointerOverUI` (true while the host's mouse/touch is on a UI object, e.g. between its pointer down and up on a handler).
using System.Collections.Generic;

namespace UnityEngine.EventSystems
{
    public class EventSystem : UIBehaviour
    {
        public static bool pointerOverUI;
        static readonly List<EventSystem> systems = new List<EventSystem>();

        public static EventSystem current
        {
            get
            {
                systems.RemoveAll(s => s == null);
                return systems.Count > 0 ? systems[0] : null;
            }
            set
            {
                systems.Remove(value);
                if (value != null) systems.Insert(0, value);
            }
        }

        void OnEnable() { if (!systems.Contains(this)) systems.Add(this); }
        void OnDisable() { systems.Remove(this); }

        public bool IsPointerOverGameObject() { return pointerOverUI; }
        public bool IsPointerOverGameObject(int pointerId) { return pointerOverUI; }
    }
}
