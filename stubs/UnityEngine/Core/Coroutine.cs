// Stand-in for UnityEngine's Coroutine (plain, in-process): a routine started by MonoBehaviour.StartCoroutine. It runs
// at once up to its first yield, then the frame loop resumes it by what it yielded: null (next frame, after Update),
// WaitForSeconds (scaled game time), WaitForEndOfFrame, WaitForFixedUpdate (after the fixed step's physics), a Coroutine
// or an AsyncOperation (when done), a nested IEnumerator or CustomYieldInstruction (run in place). It ends with its
// owner's object deactivated or destroyed, or StopCoroutine; an exception ends it and is reported.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public sealed class Coroutine : YieldInstruction
    {
        internal enum Phase { Update, Fixed, EndOfFrame }
        enum Wait { NextFrame, Seconds, EndOfFrame, Fixed, Routine, Async }

        static readonly List<Coroutine> s_All = new List<Coroutine>();

        internal readonly MonoBehaviour m_Owner;
        readonly Stack<IEnumerator> m_Stack = new Stack<IEnumerator>();
        internal bool m_Done;
        Wait m_Wait;
        double m_Until;
        Coroutine m_Routine;
        AsyncOperation m_Async;
        int m_LastFrame, m_LastFixed;

        Coroutine(MonoBehaviour owner, IEnumerator routine)
        {
            m_Owner = owner;
            m_Stack.Push(routine);
        }

        internal static Coroutine Start(MonoBehaviour owner, IEnumerator routine)
        {
            Coroutine c = new Coroutine(owner, routine);
            s_All.Add(c);
            c.Advance();
            return c;
        }

        internal void Stop() { m_Done = true; }

        internal static void StopAll(MonoBehaviour owner)
        {
            foreach (Coroutine c in s_All) if ((object)c.m_Owner == owner) c.m_Done = true;
        }

        internal static void Clear() { s_All.Clear(); }

        void Advance()
        {
            m_LastFrame = Time.s_Frame;
            m_LastFixed = Time.s_FixedSteps;
            while (!m_Done)
            {
                if (m_Stack.Count == 0) { m_Done = true; ResumeWaiters(); break; }
                IEnumerator top = m_Stack.Peek();
                bool more;
                try { more = top.MoveNext(); }
                catch (Exception e) { EngineLoop.ReportException(e); m_Done = true; break; }
                if (m_Done) break;
                if (!more) { m_Stack.Pop(); continue; }
                object y = top.Current;
                if (y is IEnumerator nested) { m_Stack.Push(nested); continue; }
                SetWait(y);
                return;
            }
        }

        // A routine that waited for this one goes on at once, as in Unity.
        void ResumeWaiters()
        {
            foreach (Coroutine c in s_All.ToArray())
                if (!c.m_Done && c.m_Wait == Wait.Routine && (object)c.m_Routine == this) c.Advance();
        }

        void SetWait(object y)
        {
            m_Routine = null;
            m_Async = null;
            if (y is WaitForSeconds w) { m_Wait = Wait.Seconds; m_Until = Time.s_Time + w.m_Seconds; }
            else if (y is WaitForEndOfFrame) m_Wait = Wait.EndOfFrame;
            else if (y is WaitForFixedUpdate) m_Wait = Wait.Fixed;
            else if (y is Coroutine c) { m_Wait = Wait.Routine; m_Routine = c; }
            else if (y is AsyncOperation op) { m_Wait = Wait.Async; m_Async = op; }
            else m_Wait = Wait.NextFrame;
        }

        bool Ready(Phase phase)
        {
            switch (phase)
            {
                case Phase.Fixed: return m_Wait == Wait.Fixed && m_LastFixed != Time.s_FixedSteps;
                case Phase.EndOfFrame: return m_Wait == Wait.EndOfFrame;
            }
            if (m_LastFrame == Time.s_Frame) return false;
            switch (m_Wait)
            {
                case Wait.NextFrame: return true;
                case Wait.Seconds: return Time.s_Time + 1e-6 >= m_Until;
                case Wait.Routine: return m_Routine.m_Done;
                case Wait.Async: return m_Async.isDone;
            }
            return false;
        }

        /// <summary>Resumes, once each, the coroutines whose wait ends in this phase of the frame.</summary>
        internal static void Resume(Phase phase)
        {
            int n = s_All.Count;
            for (int i = 0; i < n; i++)
            {
                Coroutine c = s_All[i];
                if (!c.m_Done && c.Ready(phase)) c.Advance();
            }
            s_All.RemoveAll(c => c.m_Done);
        }
    }
}
