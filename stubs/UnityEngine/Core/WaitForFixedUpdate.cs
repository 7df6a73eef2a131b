// Stand-in for UnityEngine's WaitForFixedUpdate: a coroutine resumes after the next fixed step's physics.
namespace UnityEngine
{
    public sealed class WaitForFixedUpdate : YieldInstruction { }
}
