// Part of the UnityEngine stand-in's core (not a Unity type): finds the messages of a MonoBehaviour type by name,
// whatever their access (the most derived declaration, up to MonoBehaviour), caches them per type, and calls them,
// reporting an exception instead of letting it through, as Unity logs it and goes on.
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    internal static class EngineMessages
    {
        internal sealed class Set
        {
            public MethodInfo Awake, OnEnable, Start, FixedUpdate, Update, LateUpdate, OnGUI, OnDisable, OnDestroy;
        }

        const BindingFlags Flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;

        static readonly Dictionary<Type, Set> s_Sets = new Dictionary<Type, Set>();
        static readonly Dictionary<(Type, string, Type), MethodInfo> s_Named = new Dictionary<(Type, string, Type), MethodInfo>();

        internal static Set For(Type type)
        {
            Set s;
            if (s_Sets.TryGetValue(type, out s)) return s;
            s = new Set
            {
                Awake = Find(type, "Awake", 0, null), OnEnable = Find(type, "OnEnable", 0, null), Start = Find(type, "Start", 0, null),
                FixedUpdate = Find(type, "FixedUpdate", 0, null), Update = Find(type, "Update", 0, null),
                LateUpdate = Find(type, "LateUpdate", 0, null), OnGUI = Find(type, "OnGUI", 0, null), OnDisable = Find(type, "OnDisable", 0, null),
                OnDestroy = Find(type, "OnDestroy", 0, null),
            };
            s_Sets[type] = s;
            return s;
        }

        // argCount 0: no parameters; 1: one parameter that accepts argType (null: any reference type).
        static MethodInfo Find(Type type, string name, int argCount, Type argType)
        {
            for (Type t = type; t != null && t != typeof(MonoBehaviour) && t != typeof(object); t = t.BaseType)
                foreach (MethodInfo mi in t.GetMethods(Flags))
                {
                    if (mi.Name != name || mi.IsGenericMethodDefinition) continue;
                    ParameterInfo[] ps = mi.GetParameters();
                    if (ps.Length != argCount) continue;
                    if (argCount == 1)
                    {
                        Type pt = ps[0].ParameterType;
                        if (argType == null ? pt.IsValueType : !pt.IsAssignableFrom(argType)) continue;
                    }
                    return mi;
                }
            return null;
        }

        /// <summary>The method to call for a message with an optional argument: one taking the argument, else one taking
        /// none.</summary>
        internal static MethodInfo Find(Type type, string name, object arg)
        {
            Type argType = arg == null ? null : arg.GetType();
            var key = (type, name, argType);
            MethodInfo mi;
            if (!s_Named.TryGetValue(key, out mi))
            {
                mi = Find(type, name, 1, argType) ?? Find(type, name, 0, null);
                s_Named[key] = mi;
            }
            return mi;
        }

        internal static object Call(object target, MethodInfo mi, object[] args)
        {
            if (mi == null) return null;
            try { return mi.Invoke(target, BindingFlags.DoNotWrapExceptions, null, args, null); }
            catch (Exception e) { EngineLoop.ReportException(e); return null; }
        }

        /// <summary>A fast call for a per-frame message (Update and the like): a delegate bound to the script.</summary>
        internal static Action Bind(object target, MethodInfo mi)
        {
            if (mi == null) return null;
            if (mi.ReturnType == typeof(void)) return (Action)mi.CreateDelegate(typeof(Action), target);
            return () => mi.Invoke(target, BindingFlags.DoNotWrapExceptions, null, null, null);
        }

        internal static void Run(Action a)
        {
            try { a(); }
            catch (Exception e) { EngineLoop.ReportException(e); }
        }
    }
}
