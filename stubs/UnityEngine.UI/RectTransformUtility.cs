// Stand-in for UnityEngine's RectTransformUtility (computed): screen <-> rect-local conversions.
// A null camera is a screen-space-overlay canvas, whose world x,y are screen pixels; otherwise Camera.WorldToScreenPoint.
namespace UnityEngine
{
    public static class RectTransformUtility
    {
        public static Vector2 WorldToScreenPoint(Camera cam, Vector3 worldPoint)
        {
            if (cam == null) return new Vector2(worldPoint.x, worldPoint.y);
            Vector3 p = cam.WorldToScreenPoint(worldPoint);
            return new Vector2(p.x, p.y);
        }

        // The point of the rect's plane that shows at screenPoint, in the rect's local x,y. The plane maps to the
        // screen linearly (overlay, or a canvas facing the camera), so its local axes' screen images give the answer.
        public static bool ScreenPointToLocalPointInRectangle(RectTransform rect, Vector2 screenPoint, Camera cam, out Vector2 localPoint)
        {
            localPoint = Vector2.zero;
            Vector2 o = WorldToScreenPoint(cam, rect.TransformPoint(Vector3.zero));
            Vector2 ex = WorldToScreenPoint(cam, rect.TransformPoint(Vector3.right)) - o;
            Vector2 ey = WorldToScreenPoint(cam, rect.TransformPoint(Vector3.up)) - o;
            float det = ex.x * ey.y - ex.y * ey.x;
            if (det == 0f) return false;
            Vector2 d = screenPoint - o;
            localPoint = new Vector2((d.x * ey.y - d.y * ey.x) / det, (ex.x * d.y - ex.y * d.x) / det);
            return true;
        }
    }
}
