// Stand-in for UnityEngine's MonoBehaviour (plain, in-process): the base of the game's scripts. The core finds their
// messages (Awake, OnEnable, Start, FixedUpdate, Update, LateUpdate, OnDisable, OnDestroy) by name whatever their access
// and sends them from EngineLoop; this class holds the per-script lifecycle state, coroutines and Invoke.
using System;
using System.Collections;

namespace UnityEngine
{
    public class MonoBehaviour : Behaviour
    {
        internal bool m_Awoken;        // Awake sent
        internal bool m_EnabledState;  // OnEnable sent and OnDisable not since
        internal bool m_Started;       // Start sent
        internal bool m_Registered;    // in the frame loop's lists
        internal EngineMessages.Set m_Messages;
        internal Action m_Update, m_LateUpdate, m_FixedUpdate;

        /// <summary>Runs the routine at once up to its first yield, then from the frame loop. Returns null (with an
        /// error logged) when the object is inactive, as Unity does.</summary>
        public Coroutine StartCoroutine(IEnumerator routine)
        {
            if (routine == null) throw new NullReferenceException("routine is null");
            if (!gameObject.activeInHierarchy || gameObject.m_IsAsset)
            {
                Debug.LogError("Coroutine couldn't be started because the the game object '" + name + "' is inactive!");
                return null;
            }
            return Coroutine.Start(this, routine);
        }

        public void StopCoroutine(Coroutine routine) { if (routine != null && routine.m_Owner == this) routine.Stop(); }
        public void StopAllCoroutines() { Coroutine.StopAll(this); }

        /// <summary>Calls the named method of this script after time seconds of game time.</summary>
        public void Invoke(string methodName, float time) { EngineLoop.AddInvoke(this, methodName, time, -1f); }
        public bool IsInvoking(string methodName) { return EngineLoop.IsInvoking(this, methodName); }

        public static void print(object message) { Debug.Log(message); }
    }
}
