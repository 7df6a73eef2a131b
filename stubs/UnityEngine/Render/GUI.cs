// Stand-in for UnityEngine's immediate-mode GUI (plain, in-process): Label records what is drawn, so the
// host can read it. GUI.labels holds the labels of the latest frame that drew any (it is cleared by the
// first Label of a new frame).
using System.Collections.Generic;

namespace UnityEngine
{
    public static class GUI
    {
        public struct DrawnLabel
        {
            public Rect position;
            public string text;
            public GUIStyle style;
        }

        public static readonly List<DrawnLabel> labels = new List<DrawnLabel>();
        static int labelsFrame = -1;

        public static void Label(Rect position, string text, GUIStyle style)
        {
            if (labelsFrame != Time.frameCount)
            {
                labels.Clear();
                labelsFrame = Time.frameCount;
            }
            labels.Add(new DrawnLabel { position = position, text = text, style = style });
        }
    }
}
