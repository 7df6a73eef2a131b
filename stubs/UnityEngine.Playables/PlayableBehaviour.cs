// Stand-in for UnityEngine.Playables.PlayableBehaviour: the base of a script playable's behaviour.
namespace UnityEngine.Playables
{
    public abstract class PlayableBehaviour
    {
    }
}
