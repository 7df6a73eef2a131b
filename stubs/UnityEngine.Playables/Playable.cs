// Stand-in for UnityEngine.Playables.Playable: a handle to a node of a playable graph, holding its input count and
// (for script playables) its behaviour.
namespace UnityEngine.Playables
{
    public struct Playable
    {
        internal readonly PlayableNode node;

        internal Playable(PlayableNode node)
        {
            this.node = node;
        }
    }

    internal class PlayableNode
    {
        public int inputCount;
        public PlayableBehaviour behaviour;
    }
}
