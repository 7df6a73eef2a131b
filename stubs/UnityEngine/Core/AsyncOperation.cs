// Stand-in for UnityEngine's AsyncOperation: a load that completes in a later frame (EngineLoop runs it). A handler
// added to completed after it is done runs at once, as in Unity. Stand-ins derive their requests from it and call
// CompleteNextFrame() (or EngineComplete() to finish now); a coroutine yielding one resumes once isDone.
using System;

namespace UnityEngine
{
    public class AsyncOperation : YieldInstruction
    {
        Action<AsyncOperation> m_Completed;
        internal bool m_Done;
        internal float m_Progress;

        public bool isDone { get { return m_Done; } }
        public float progress { get { return m_Done ? 1f : m_Progress; } }

        /// <summary>For a scene load: false holds it at progress 0.9 until set to true.</summary>
        public bool allowSceneActivation { get; set; } = true;

        public event Action<AsyncOperation> completed
        {
            add { if (m_Done) Notify(value); else m_Completed += value; }
            remove { m_Completed -= value; }
        }

        /// <summary>Completes at the start of the next frame (OnComplete runs first, then isDone and completed).</summary>
        internal void CompleteNextFrame() { EngineLoop.QueueAsync(this); }

        internal virtual void OnComplete() { }

        internal void EngineComplete()
        {
            if (m_Done) return;
            try { OnComplete(); }
            catch (Exception e) { EngineLoop.ReportException(e); }
            m_Done = true;
            Action<AsyncOperation> handlers = m_Completed;
            m_Completed = null;
            Notify(handlers);
        }

        void Notify(Action<AsyncOperation> handlers)
        {
            if (handlers == null) return;
            foreach (Action<AsyncOperation> h in handlers.GetInvocationList())
            {
                try { h(this); }
                catch (Exception e) { EngineLoop.ReportException(e); }
            }
        }
    }
}
