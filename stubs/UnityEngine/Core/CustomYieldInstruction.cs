// Stand-in for UnityEngine's CustomYieldInstruction: a coroutine waits while keepWaiting is true (checked once per
// frame after Update). It is an IEnumerator, run by the coroutine like a nested routine.
using System.Collections;

namespace UnityEngine
{
    public abstract class CustomYieldInstruction : IEnumerator
    {
        public abstract bool keepWaiting { get; }
        public object Current { get { return null; } }
        public bool MoveNext() { return keepWaiting; }
        public virtual void Reset() { }
    }
}
