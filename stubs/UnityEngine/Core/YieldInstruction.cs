// Stand-in for UnityEngine's YieldInstruction: the base of what a coroutine may yield to wait (see Coroutine).
namespace UnityEngine
{
    public class YieldInstruction { }
}
