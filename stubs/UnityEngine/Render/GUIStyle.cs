// Stand-in for UnityEngine's GUIStyle and GUIStyleState (plain, in-process): text alignment, font size
// and the normal state's text colour.
namespace UnityEngine
{
    public class GUIStyle
    {
        public TextAnchor alignment = TextAnchor.UpperLeft;
        public int fontSize;
        public GUIStyleState normal = new GUIStyleState();
    }

    public class GUIStyleState
    {
        public Color textColor = Color.black;
    }
}
