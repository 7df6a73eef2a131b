// Stand-in for UnityEngine's WaitForSeconds: a coroutine waits this much scaled game time (reusable; the wait starts
// when it is yielded).
namespace UnityEngine
{
    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float m_Seconds;
        public WaitForSeconds(float seconds) { m_Seconds = seconds; }
    }
}
