// Stand-in for UnityEngine.UI's ToggleGroup: the enabled toggles whose `group` is this one; at most one of them is on.
using System;
using System.Collections.Generic;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public class ToggleGroup : UIBehaviour
    {
        public bool allowSwitchOff;
        [NonSerialized] readonly List<Toggle> toggles = new List<Toggle>();

        internal void Register(Toggle toggle) { if (!toggles.Contains(toggle)) toggles.Add(toggle); }
        internal void Unregister(Toggle toggle) { toggles.Remove(toggle); }
        internal bool AnyOtherOn(Toggle toggle) { return toggles.Exists(t => t != toggle && t != null && t.isOn); }

        internal void NotifyToggleOn(Toggle toggle)
        {
            foreach (Toggle t in toggles.ToArray())
                if (t != toggle && t != null && t.isOn) t.isOn = false;
        }
    }
}
