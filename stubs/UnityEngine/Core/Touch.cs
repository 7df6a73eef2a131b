// Stand-in for UnityEngine's Touch: one finger on the screen, as the host sets it through Input.SetTouches.
namespace UnityEngine
{
    public struct Touch
    {
        public int fingerId { get; set; }
        public Vector2 position { get; set; }
        public Vector2 deltaPosition { get; set; }
    }
}
