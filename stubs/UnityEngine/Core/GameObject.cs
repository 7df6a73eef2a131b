// Stand-in for UnityEngine's GameObject (plain, in-process): a named node with tag, layer, an active flag and an ordered
// list of components, the first being its Transform (or RectTransform). Creation registers it in the running scene, or in
// the prefab asset being built (then it gets no messages). AddComponent sends Awake/OnEnable at once (deferred while a
// scene builder runs). Lookups: GetComponent(s)(InChildren), static Find by name or "a/b" path over active objects.
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public sealed class GameObject : Object
    {
        internal readonly List<Component> m_Components = new List<Component>();
        internal Transform m_Transform;
        internal bool m_ActiveSelf = true;
        internal bool m_IsAsset;     // part of a prefab asset: not in the scene, no messages
        internal bool m_KeepOnLoad;  // DontDestroyOnLoad
        string m_Tag = "Untagged";

        public GameObject() : this("New Game Object") { }
        public GameObject(string name) : this(name, null) { }

        /// <summary>A Transform subclass among the types (RectTransform) becomes the object's transform.</summary>
        public GameObject(string name, params Type[] components)
        {
            m_Name = name ?? "";
            EngineLoop.Register(this);
            Type tt = typeof(Transform);
            if (components != null)
                foreach (Type t in components) if (typeof(Transform).IsAssignableFrom(t)) tt = t;
            EngineLoop.Attach(this, tt);
            if (components != null)
                foreach (Type t in components) if (!typeof(Transform).IsAssignableFrom(t)) AddComponent(t);
        }

        internal void EngineCheck()
        {
            if (m_Destroyed) throw new InvalidOperationException("The object of type 'GameObject' named '" + m_Name + "' has been destroyed but you are still trying to access it.");
        }

        public Transform transform { get { EngineCheck(); return m_Transform; } }

        public string tag { get { return m_Tag; } set { m_Tag = value ?? "Untagged"; } }
        public bool CompareTag(string tag) { return m_Tag == tag; }

        public int layer { get; set; }

        public bool activeSelf { get { return m_ActiveSelf; } }

        public bool activeInHierarchy
        {
            get
            {
                for (GameObject g = this; ;)
                {
                    if (!g.m_ActiveSelf || g.m_Destroyed) return false;
                    Transform p = g.m_Transform.parent;
                    if ((object)p == null) return true;
                    g = p.m_GameObject;
                }
            }
        }

        public void SetActive(bool value)
        {
            EngineCheck();
            if (m_ActiveSelf == value) return;
            m_ActiveSelf = value;
            EngineLoop.Refresh(this);
        }

        // ---- components ----

        public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }

        public Component AddComponent(Type componentType)
        {
            EngineCheck();
            if (componentType == null || !typeof(Component).IsAssignableFrom(componentType) || componentType.IsAbstract)
                throw new ArgumentException("AddComponent: " + componentType + " is not a concrete Component type");
            foreach (RequireComponent req in componentType.GetCustomAttributes(typeof(RequireComponent), true))
                if (req.m_Type0 != null && GetComponent(req.m_Type0) == null && !req.m_Type0.IsAbstract) AddComponent(req.m_Type0);
            Component c = EngineLoop.Attach(this, componentType);
            if (c is MonoBehaviour mb) EngineLoop.UpdateState(mb);
            return c;
        }

        public T GetComponent<T>() { return (T)(object)GetComponent(typeof(T)); }

        public Component GetComponent(Type type)
        {
            EngineCheck();
            foreach (Component c in m_Components)
                if (!c.m_Destroyed && type.IsInstanceOfType(c)) return c;
            return null;
        }

        /// <summary>By the type's simple or full name.</summary>
        public Component GetComponent(string type)
        {
            EngineCheck();
            foreach (Component c in m_Components)
                for (Type t = c.GetType(); t != null; t = t.BaseType)
                    if (!c.m_Destroyed && (t.Name == type || t.FullName == type)) return c;
            return null;
        }

        public T[] GetComponents<T>()
        {
            EngineCheck();
            List<T> list = new List<T>();
            foreach (Component c in m_Components)
                if (!c.m_Destroyed && c is T t) list.Add(t);
            return list.ToArray();
        }

        public T GetComponentInChildren<T>() { return GetComponentInChildren<T>(false); }

        public T GetComponentInChildren<T>(bool includeInactive)
        {
            foreach (Component c in Walk(includeInactive, typeof(T))) return (T)(object)c;
            return default(T);
        }

        public T[] GetComponentsInChildren<T>() { return GetComponentsInChildren<T>(false); }

        public T[] GetComponentsInChildren<T>(bool includeInactive)
        {
            List<T> list = new List<T>();
            foreach (Component c in Walk(includeInactive, typeof(T))) list.Add((T)(object)c);
            return list.ToArray();
        }

        // Depth first, this object first; with includeInactive false only objects active in the hierarchy are searched.
        IEnumerable<Component> Walk(bool includeInactive, Type type)
        {
            EngineCheck();
            if (!includeInactive && !activeInHierarchy) yield break;
            foreach (Component c in m_Components.ToArray())
                if (!c.m_Destroyed && type.IsInstanceOfType(c)) yield return c;
            Transform t = m_Transform;
            for (int i = 0; i < t.childCount; i++)
            {
                GameObject child = t.GetChild(i).m_GameObject;
                if (!includeInactive && !child.m_ActiveSelf) continue;
                foreach (Component c in child.Walk(includeInactive, type)) yield return c;
            }
        }

        // ---- messages ----

        /// <summary>Calls the named method (any access, no or one parameter) on every MonoBehaviour of this object
        /// that has it, as Unity sends collision and trigger messages (disabled behaviours included).</summary>
        internal void SendMessageInternal(string method, object arg)
        {
            if (m_Destroyed) return;
            foreach (Component c in m_Components.ToArray())
            {
                MonoBehaviour mb = c as MonoBehaviour;
                if ((object)mb == null || mb.m_Destroyed) continue;
                MethodInfo mi = EngineMessages.Find(mb.GetType(), method, arg);
                if (mi == null) continue;
                EngineMessages.Call(mb, mi, mi.GetParameters().Length == 0 ? null : new[] { arg });
            }
        }

        // ---- find ----

        /// <summary>An active scene object by name, or by "a/b/c" path (a leading '/' anchors it at a root).</summary>
        public static GameObject Find(string name)
        {
            return EngineLoop.FindByPath(name, false);
        }
    }
}
