// Stand-in for UnityEngine.Timeline.TrackColorAttribute: the colour the timeline editor draws a track type in.
using System;

namespace UnityEngine.Timeline
{
    [AttributeUsage(AttributeTargets.Class)]
    public class TrackColorAttribute : Attribute
    {
        public readonly Color color;

        public TrackColorAttribute(float r, float g, float b)
        {
            color = new Color(r, g, b);
        }
    }
}
