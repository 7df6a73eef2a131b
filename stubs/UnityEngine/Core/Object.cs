// Stand-in for UnityEngine's Object (plain, in-process): name, instance id, "destroyed compares equal to null",
// Instantiate (a hierarchy copy, see EngineClone), Destroy at the end of the frame or after a delay, DestroyImmediate,
// DontDestroyOnLoad and FindObjectOfType(s) over the live scene objects (active ones only).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>
    /// Unity's Object also has a hideFlags property; this stub has none.
    /// </summary>
    public class Object
    {
        static int s_NextId;

        internal string m_Name = "";
        internal bool m_Destroyed;
        internal bool m_Dying;  // being destroyed: its OnDisable/OnDestroy are running
        readonly int m_Id = ++s_NextId;

        public string name
        {
            get { Component c = this as Component; return (object)c != null ? c.gameObject.name : m_Name; }
            set { Component c = this as Component; if ((object)c != null) c.gameObject.name = value; else m_Name = value ?? ""; }
        }

        public int GetInstanceID() { return m_Id; }

        public override string ToString() { return m_Destroyed ? "null" : name + " (" + GetType().FullName + ")"; }

        public override int GetHashCode() { return m_Id; }

        public override bool Equals(object other)
        {
            Object o = other as Object;
            if (other != null && (object)o == null) return false;
            return Same(this, o);
        }

        static bool Dead(Object o) { return (object)o == null || o.m_Destroyed; }

        static bool Same(Object a, Object b)
        {
            bool deadA = Dead(a), deadB = Dead(b);
            if (deadA || deadB) return deadA && deadB;
            return ReferenceEquals(a, b);
        }

        public static bool operator ==(Object a, Object b) { return Same(a, b); }
        public static bool operator !=(Object a, Object b) { return !Same(a, b); }
        public static implicit operator bool(Object o) { return !Dead(o); }

        // ---- Instantiate ----

        public static Object Instantiate(Object original) { return EngineClone.Instantiate(original, null, false, false, default(Vector3), default(Quaternion)); }
        public static Object Instantiate(Object original, Transform parent) { return EngineClone.Instantiate(original, parent, false, false, default(Vector3), default(Quaternion)); }
        public static Object Instantiate(Object original, Transform parent, bool instantiateInWorldSpace)
        {
            return EngineClone.Instantiate(original, parent, instantiateInWorldSpace, false, default(Vector3), default(Quaternion));
        }
        public static Object Instantiate(Object original, Vector3 position, Quaternion rotation) { return EngineClone.Instantiate(original, null, false, true, position, rotation); }
        public static Object Instantiate(Object original, Vector3 position, Quaternion rotation, Transform parent)
        {
            return EngineClone.Instantiate(original, parent, false, true, position, rotation);
        }

        public static T Instantiate<T>(T original) where T : Object { return (T)Instantiate((Object)original); }
        public static T Instantiate<T>(T original, Transform parent) where T : Object { return (T)Instantiate((Object)original, parent); }
        public static T Instantiate<T>(T original, Transform parent, bool worldPositionStays) where T : Object
        {
            return (T)Instantiate((Object)original, parent, worldPositionStays);
        }
        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object { return (T)Instantiate((Object)original, position, rotation); }
        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation, Transform parent) where T : Object
        {
            return (T)Instantiate((Object)original, position, rotation, parent);
        }

        // ---- Destroy ----

        /// <summary>Destroyed at the end of the current frame (or the first frame end t seconds of game time later).</summary>
        public static void Destroy(Object obj) { Destroy(obj, 0f); }
        public static void Destroy(Object obj, float t)
        {
            if (Dead(obj)) return;
            EngineLoop.QueueDestroy(obj, t);
        }

        public static void DestroyImmediate(Object obj)
        {
            if (Dead(obj)) return;
            EngineLoop.DestroyNow(obj);
        }

        /// <summary>The object's root survives scene loads.</summary>
        public static void DontDestroyOnLoad(Object target)
        {
            GameObject go = target as GameObject;
            if ((object)go == null && target is Component c) go = c.gameObject;
            if (Dead(go)) return;
            if ((object)go.transform.parent != null) { Debug.LogWarning("DontDestroyOnLoad only works for root GameObjects or components on root GameObjects."); return; }
            go.m_KeepOnLoad = true;
        }

        // ---- Find ----

        public static T FindObjectOfType<T>() where T : Object { return (T)FindObjectOfType(typeof(T)); }

        public static T[] FindObjectsOfType<T>() where T : Object { return (T[])FindObjectsOfType(typeof(T)); }

        public static Object FindObjectOfType(Type type)
        {
            foreach (Object o in EngineLoop.FindAll(type, false, false)) return o;
            return null;
        }

        public static Object[] FindObjectsOfType(Type type)
        {
            return EngineLoop.ToTypedArray(type, EngineLoop.FindAll(type, false, false));
        }
    }
}
