// Stand-in for UnityEngine.Playables.PlayableGraph: the graph a timeline builds; GetResolver gives the table that
// resolves its exposed references (none unless one was set).
namespace UnityEngine.Playables
{
    public struct PlayableGraph
    {
        IExposedPropertyTable resolver;

        public IExposedPropertyTable GetResolver() => resolver;

        public void SetResolver(IExposedPropertyTable value)
        {
            resolver = value;
        }
    }
}
