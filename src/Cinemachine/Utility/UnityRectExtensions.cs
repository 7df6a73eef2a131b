using UnityEngine;

namespace Cinemachine.Utility
{
    /// <summary>
    /// Static helpers for Rect
    /// </summary>
    public static class UnityRectExtensions
    {
        /// <summary>
        /// Get a new Rect, expanded by the given delta in each direction
        /// </summary>
        /// <param name="r">This Rect, to expand</param>
        /// <param name="delta">The expansion in x and y needed</param>
        public static Rect Inflated(this Rect r, Vector2 delta)
        {
            // Each side moves out by delta, so the size grows by twice delta. For example, width
            // 10 with delta.x 2 gives 14.
            return new Rect(r.xMin - delta.x, r.yMin - delta.y,
                    r.width + delta.x * 2, r.height + delta.y * 2);
        }
    }
}
