// Stand-in for UnityEngine.Playables.PlayableAsset: the base of timeline assets (tracks and clips' assets).
namespace UnityEngine.Playables
{
    public abstract class PlayableAsset : Object
    {
    }
}
