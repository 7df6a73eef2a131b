// Stand-in for UnityEngine.Playables.ScriptPlayable<T>: a playable that runs a PlayableBehaviour of type T.
namespace UnityEngine.Playables
{
    public struct ScriptPlayable<T> where T : PlayableBehaviour, new()
    {
        readonly PlayableNode node;

        ScriptPlayable(PlayableNode node)
        {
            this.node = node;
        }

        /// <summary>
        /// The graph is ignored here, while Unity's Create makes the playable inside that graph.
        /// </summary>
        public static ScriptPlayable<T> Create(PlayableGraph graph, int inputCount = 0)
        {
            return new ScriptPlayable<T>(new PlayableNode { inputCount = inputCount, behaviour = new T() });
        }

        public void SetInputCount(int value)
        {
            node.inputCount = value;
        }

        public static implicit operator Playable(ScriptPlayable<T> playable)
        {
            return new Playable(playable.node);
        }
    }
}
