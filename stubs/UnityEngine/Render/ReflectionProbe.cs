// Stand-in for UnityEngine's ReflectionProbe (plain, in-process): src only holds a reference to it.
namespace UnityEngine
{
    public class ReflectionProbe : Behaviour
    {
    }
}
