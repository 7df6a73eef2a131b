// Stand-in for UnityEngine.UI's ColorBlock: the tints a Selectable declares for its states (data only).
using System;

namespace UnityEngine.UI
{
    [Serializable]
    public struct ColorBlock
    {
        public Color normalColor { get; set; }
        public Color disabledColor { get; set; }
    }
}
