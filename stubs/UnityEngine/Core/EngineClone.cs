// Part of the UnityEngine stand-in's core (not a Unity type): Object.Instantiate. A GameObject (or a component's
// GameObject) is copied with its whole hierarchy: each component is made with its parameterless constructor, then all
// its instance fields are copied (public and private, the stand-ins' too) by these rules: references to Objects inside
// the source hierarchy point to their copies, other Object references are kept; arrays and List<T> are copied element
// by element; value types and strings are copied; [Serializable] classes and the stubs' plain data classes
// (AnimationCurve, UnityEvent...) are deep-copied, and so are the stand-ins' own Dictionary fields; delegates,
// [NonSerialized] fields and fields of other types (interfaces, the game's dictionaries, plain non-serializable
// classes) keep what the constructor gave them.
// Then OnCloned(source) runs on each copy, the copy is placed, and Awake/OnEnable follow (deferred in a builder).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
    internal static class EngineClone
    {
        enum Kind { Value, Struct, DeepStruct, ObjectRef, Array, List, Dictionary, Plain, NotCopied }

        sealed class Context
        {
            public readonly Dictionary<object, object> Map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
            public readonly List<KeyValuePair<Component, Component>> Pairs = new List<KeyValuePair<Component, Component>>();
        }

        const BindingFlags Flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
        static readonly Dictionary<Type, KeyValuePair<FieldInfo, Kind>[]> s_Fields = new Dictionary<Type, KeyValuePair<FieldInfo, Kind>[]>();
        static readonly Dictionary<Type, Kind> s_Kinds = new Dictionary<Type, Kind>();

        internal static Object Instantiate(Object original, Transform parent, bool worldPositionStays, bool setPose, Vector3 position, Quaternion rotation)
        {
            if ((object)original == null || original.m_Destroyed) throw new ArgumentException("The Object you want to instantiate is null.");
            Context ctx = new Context();
            GameObject srcGo = original as GameObject;
            if ((object)srcGo == null && original is Component comp) srcGo = comp.gameObject;
            if ((object)srcGo == null)
            {
                Object copy = (Object)Create(original.GetType());
                ctx.Map[original] = copy;
                CopyFields(original, copy, ctx);
                copy.m_Name = original.m_Name + "(Clone)";
                return copy;
            }

            GameObject root = CloneTree(srcGo, ctx);
            foreach (var p in ctx.Pairs)
            {
                CopyFields(p.Key, p.Value, ctx);
                if (p.Key is Behaviour b) ((Behaviour)p.Value).m_Enabled = b.m_Enabled;
            }
            foreach (var p in ctx.Pairs)
            {
                try { p.Value.OnCloned(p.Key); }
                catch (Exception e) { EngineLoop.ReportException(e); }
            }
            root.m_Name = srcGo.m_Name + "(Clone)";

            Transform rt = root.m_Transform, st = srcGo.m_Transform;
            if ((object)parent != null) rt.SetParent(parent, worldPositionStays);
            else if (!setPose && (object)st.parent != null) { rt.rotation = st.rotation; rt.position = st.position; }
            if (setPose) { rt.rotation = rotation; rt.position = position; }
            EngineLoop.Refresh(root);
            return (Object)ctx.Map[original];
        }

        static GameObject CloneTree(GameObject src, Context ctx)
        {
            GameObject dst = new GameObject(src.m_Name, src.m_Transform.GetType());
            dst.m_ActiveSelf = src.m_ActiveSelf;
            dst.tag = src.tag;
            dst.layer = src.layer;
            ctx.Map[src] = dst;
            foreach (Component c in src.m_Components)
            {
                if (c.m_Destroyed) continue;
                Component d = c is Transform ? dst.m_Transform : EngineLoop.Attach(dst, c.GetType());
                ctx.Map[c] = d;
                ctx.Pairs.Add(new KeyValuePair<Component, Component>(c, d));
            }
            Transform t = src.m_Transform;
            for (int i = 0; i < t.childCount; i++)
            {
                GameObject child = t.GetChild(i).m_GameObject;
                if (child.m_Destroyed) continue;
                CloneTree(child, ctx).m_Transform.SetParent(dst.m_Transform, false);
            }
            return dst;
        }

        static object Create(Type t)
        {
            if (!t.IsValueType && t.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null)
                return Activator.CreateInstance(t, true);
            return RuntimeHelpers.GetUninitializedObject(t);
        }

        static void CopyFields(object src, object dst, Context ctx)
        {
            foreach (var f in Fields(src.GetType()))
                f.Key.SetValue(dst, Copy(f.Key.GetValue(src), f.Value, ctx));
        }

        // The copied fields of a type: instance fields up the chain, less the core's own bookkeeping, [NonSerialized]
        // fields, delegates and fields of types that are not copied. A stand-in's own Dictionary<K, V> field (material
        // properties...) is copied entry by entry.
        static KeyValuePair<FieldInfo, Kind>[] Fields(Type type)
        {
            KeyValuePair<FieldInfo, Kind>[] fs;
            if (s_Fields.TryGetValue(type, out fs)) return fs;
            var list = new List<KeyValuePair<FieldInfo, Kind>>();
            for (Type t = type; t != null && t != typeof(object); t = t.BaseType)
            {
                if (t == typeof(Object) || t == typeof(Component) || t == typeof(Behaviour) || t == typeof(MonoBehaviour)) continue;
                foreach (FieldInfo f in t.GetFields(Flags))
                {
                    // Unity's Instantiate goes through its serializer, so private fields without
                    // SerializeField, readonly fields and fields of structs not marked
                    // [Serializable] come out as the constructor left them; here all of them are
                    // copied from the source.
                    if (f.IsNotSerialized) continue;
                    Kind k = KindOf(f.FieldType);
                    Type ft = f.FieldType;
                    if (k == Kind.NotCopied && t.Assembly == typeof(Object).Assembly && ft.IsGenericType && ft.GetGenericTypeDefinition() == typeof(Dictionary<,>)
                        && KindOf(ft.GetGenericArguments()[0]) != Kind.NotCopied && KindOf(ft.GetGenericArguments()[1]) != Kind.NotCopied)
                        k = Kind.Dictionary;
                    if (k != Kind.NotCopied) list.Add(new KeyValuePair<FieldInfo, Kind>(f, k));
                }
            }
            fs = list.ToArray();
            s_Fields[type] = fs;
            return fs;
        }

        // Unity's serializer leaves no serialized field of a [Serializable] class null: a new script gets an instance of it.
        internal static void SerializedDefaults(Component c)
        {
            if (!(c is MonoBehaviour)) return;
            for (Type t = c.GetType(); t != null && t != typeof(MonoBehaviour); t = t.BaseType)
                foreach (FieldInfo f in t.GetFields(Flags))
                {
                    Type ft = f.FieldType;
                    if ((f.IsPublic || f.IsDefined(typeof(SerializeField), false)) && !f.IsNotSerialized && !f.IsInitOnly && ft.IsClass
                        && ft.IsSerializable && !ft.IsAbstract && !ft.IsArray && !ft.IsGenericType && !typeof(Object).IsAssignableFrom(ft)
                        && !Framework(ft) && ft.GetConstructor(Type.EmptyTypes) != null && f.GetValue(c) == null)
                        f.SetValue(c, Activator.CreateInstance(ft));
                }
        }

        static bool Framework(Type t)
        {
            string n = t.Assembly.GetName().Name;
            return t.Assembly == typeof(object).Assembly || n.StartsWith("System") || n.StartsWith("Microsoft") || n == "netstandard" || n == "mscorlib";
        }

        static Kind KindOf(Type t)
        {
            Kind k;
            if (s_Kinds.TryGetValue(t, out k)) return k;
            s_Kinds[t] = Kind.Value;  // provisional, for self-referencing types
            if (t.IsPrimitive || t.IsEnum || t == typeof(string) || t == typeof(decimal)) k = Kind.Value;
            else if (typeof(Delegate).IsAssignableFrom(t) || t.IsPointer || t.IsByRef) k = Kind.NotCopied;
            else if (t.IsValueType)
            {
                k = Kind.Struct;
                foreach (var f in Fields(t))
                    if (f.Value != Kind.Value && f.Value != Kind.Struct) { k = Kind.DeepStruct; break; }
            }
            else if (typeof(Object).IsAssignableFrom(t)) k = Kind.ObjectRef;
            else if (t.IsArray) k = KindOf(t.GetElementType()) == Kind.NotCopied || (t.GetArrayRank() > 1 && KindOf(t.GetElementType()) != Kind.Value) ? Kind.NotCopied : Kind.Array;
            else if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) k = KindOf(t.GetGenericArguments()[0]) == Kind.NotCopied ? Kind.NotCopied : Kind.List;
            else
            {
                k = Kind.NotCopied;
                if (t.IsClass)
                    for (Type b = t; b != null && b != typeof(object); b = b.BaseType)
                        if (b.Assembly == typeof(Object).Assembly || (b.IsSerializable && !Framework(b))) { k = Kind.Plain; break; }
            }
            s_Kinds[t] = k;
            return k;
        }

        static object Copy(object v, Kind k, Context ctx)
        {
            // A null array, list or plain class stays null in the copy, while Unity's serializer
            // gives such a serialized field an empty array or list or a new instance.
            if (v == null) return null;
            switch (k)
            {
                case Kind.Value:
                case Kind.Struct:
                    return v;
                case Kind.ObjectRef:
                {
                    object m;
                    return ctx.Map.TryGetValue(v, out m) ? m : v;
                }
                case Kind.DeepStruct:
                {
                    object box = RuntimeHelpers.GetObjectValue(v);
                    CopyFields(v, box, ctx);
                    return box;
                }
                case Kind.Array:
                {
                    Array a = (Array)v;
                    Type et = a.GetType().GetElementType();
                    Kind ek = KindOf(et);
                    // Arrays of rank 2 or more are cloned here (KindOf allows them only for
                    // values), as are arrays and lists nested in each other; Unity's serializer
                    // copies none of these, so in Unity they keep the constructor's value.
                    if (ek == Kind.Value || ek == Kind.Struct || a.Rank > 1) return a.Clone();
                    Array b = Array.CreateInstance(et, a.Length);
                    for (int i = 0; i < a.Length; i++) b.SetValue(Copy(a.GetValue(i), ek, ctx), i);
                    return b;
                }
                case Kind.List:
                {
                    IList a = (IList)v;
                    Kind ek = KindOf(v.GetType().GetGenericArguments()[0]);
                    IList b = (IList)Activator.CreateInstance(v.GetType(), a.Count);
                    foreach (object e in a) b.Add(Copy(e, ek, ctx));
                    return b;
                }
                case Kind.Dictionary:
                {
                    IDictionary a = (IDictionary)v;
                    Type[] kv = v.GetType().GetGenericArguments();
                    Kind kk = KindOf(kv[0]), vk = KindOf(kv[1]);
                    IDictionary b = (IDictionary)Activator.CreateInstance(v.GetType(), v.GetType().GetProperty("Comparer").GetValue(v));
                    foreach (DictionaryEntry e in a) b[Copy(e.Key, kk, ctx)] = Copy(e.Value, vk, ctx);
                    return b;
                }
                case Kind.Plain:
                {
                    object m;
                    // A plain object met before returns its first copy, so fields that share one
                    // object still share one copy after cloning; Unity's serializer, without
                    // SerializeReference, gives each such field its own copy.
                    if (ctx.Map.TryGetValue(v, out m)) return m;
                    object c = Create(v.GetType());
                    ctx.Map[v] = c;
                    CopyFields(v, c, ctx);
                    return c;
                }
            }
            return null;
        }
    }
}
