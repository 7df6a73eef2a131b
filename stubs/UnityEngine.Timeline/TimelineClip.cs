// Stand-in for UnityEngine.Timeline.TimelineClip: a clip of a track, with its asset and the name the timeline shows.
namespace UnityEngine.Timeline
{
    public class TimelineClip
    {
        public Object asset { get; set; }
        public string displayName { get; set; }
    }
}
