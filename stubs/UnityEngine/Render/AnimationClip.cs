// Stand-in for UnityEngine's AnimationClip (plain, in-process): a named clip asset that src only holds.
namespace UnityEngine
{
    public class AnimationClip : Object
    {
    }
}
