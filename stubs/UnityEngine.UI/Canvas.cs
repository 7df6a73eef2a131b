// Stand-in for UnityEngine's Canvas: the root of a UI tree; only `enabled` (a disabled canvas shows nothing).
namespace UnityEngine
{
    public sealed class Canvas : Behaviour
    {
    }
}
