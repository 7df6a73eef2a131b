// Stand-in for UnityEngine's TextAnchor enum (text alignment, e.g. GUIStyle.alignment).
namespace UnityEngine
{
    public enum TextAnchor { UpperLeft, UpperCenter, UpperRight, MiddleLeft, MiddleCenter, MiddleRight, LowerLeft, LowerCenter, LowerRight }
}
