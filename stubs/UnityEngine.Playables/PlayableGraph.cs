// Stand-in for UnityEngine.Playables.PlayableGraph: the graph a timeline builds; GetResolver gives the table that
// resolves its exposed references: none here, so each reference gives its default value.
namespace UnityEngine.Playables
{
    public struct PlayableGraph
    {
        public IExposedPropertyTable GetResolver() => null;
    }
}
