// Stand-in for UnityEngine's Component (plain, in-process): a part of a GameObject, created only by AddComponent
// (which sets gameObject before any message). Lookups forward to the GameObject. Stand-in components may override the
// engine hooks: EngineFrame (once per frame after LateUpdate, on active objects), EngineFixed (each fixed step before
// physics) and OnCloned (after Instantiate copied all fields).
using System;

namespace UnityEngine
{
    public class Component : Object
    {
        internal GameObject m_GameObject;

        internal void EngineCheck()
        {
            if (m_Destroyed || (object)m_GameObject == null)
                throw new InvalidOperationException("The object of type '" + GetType().Name + "' has been destroyed but you are still trying to access it.");
        }

        public GameObject gameObject { get { EngineCheck(); return m_GameObject; } }
        public Transform transform { get { EngineCheck(); return m_GameObject.transform; } }

        public string tag { get { return gameObject.tag; } set { gameObject.tag = value; } }
        public bool CompareTag(string tag) { return gameObject.CompareTag(tag); }

        public T GetComponent<T>() { return gameObject.GetComponent<T>(); }
        public Component GetComponent(Type type) { return gameObject.GetComponent(type); }
        public Component GetComponent(string type) { return gameObject.GetComponent(type); }
        public T[] GetComponents<T>() { return gameObject.GetComponents<T>(); }
        public T GetComponentInChildren<T>() { return gameObject.GetComponentInChildren<T>(false); }
        public T GetComponentInChildren<T>(bool includeInactive) { return gameObject.GetComponentInChildren<T>(includeInactive); }
        public T[] GetComponentsInChildren<T>() { return gameObject.GetComponentsInChildren<T>(false); }
        public T[] GetComponentsInChildren<T>(bool includeInactive) { return gameObject.GetComponentsInChildren<T>(includeInactive); }

        internal virtual void EngineFrame(float dt) { }
        internal virtual void EngineFixed(float dt) { }
        internal virtual void OnCloned(Component source) { }
    }
}
