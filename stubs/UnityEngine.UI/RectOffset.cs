// Stand-in for UnityEngine's RectOffset (plain data): edge offsets, as a layout group's padding.
using System;

namespace UnityEngine
{
    [Serializable]
    public class RectOffset
    {
        public int left, right, top, bottom;
    }
}
