// Stand-in for UnityEngine.Events' UnityEvent (no-argument event; listener store in UnityEventBase).
using System;

namespace UnityEngine.Events
{
    [Serializable]
    public class UnityEvent : UnityEventBase
    {
        public void AddListener(UnityAction call) { AddRuntime(call); }
        public void Invoke()
        {
            InvokePersistent(new object[0]);
            foreach (Delegate call in RuntimeCalls()) ((UnityAction)call)();
        }

        // Inspector wiring (host/scene builders): a method of an Object, without or with a fixed argument.
        public void AddPersistentListener(UnityAction call) { AddPersistentCall(call, PersistentArgument.Void, null, null, 0f); }
        public void AddPersistentListener<T>(UnityAction<T> call, T argument) { AddPersistentWithArgument(this, call, argument); }

        /// <summary>
        /// Unity adds persistent listeners only through the editor's UnityEventTools, with a typed
        /// method for each argument kind; here the argument's runtime type picks the kind: null
        /// counts as Object, and any type other than Object, string, float, int or bool throws
        /// ArgumentException.
        /// </summary>
        internal static void AddPersistentWithArgument<T>(UnityEventBase e, UnityAction<T> call, T argument)
        {
            object a = argument;
            if (a is Object o) e.AddPersistentCall(call, PersistentArgument.Object, o, null, 0f);
            else if (a is string s) e.AddPersistentCall(call, PersistentArgument.String, null, s, 0f);
            else if (a is float f) e.AddPersistentCall(call, PersistentArgument.Float, null, null, f);
            else if (a is int i) e.AddPersistentCall(call, PersistentArgument.Int, null, null, i);
            else if (a is bool b) e.AddPersistentCall(call, PersistentArgument.Bool, null, null, b ? 1f : 0f);
            else if (a == null) e.AddPersistentCall(call, PersistentArgument.Object, null, null, 0f);
            else throw new ArgumentException("Unsupported persistent argument type " + typeof(T).Name);
        }
    }

    [Serializable]
    public class UnityEvent<T0> : UnityEventBase
    {
        public void AddListener(UnityAction<T0> call) { AddRuntime(call); }
        public void Invoke(T0 arg0)
        {
            InvokePersistent(new object[] { arg0 });
            foreach (Delegate call in RuntimeCalls()) ((UnityAction<T0>)call)(arg0);
        }

        // Inspector wiring: a method taking the event's value (dynamic), none, or a fixed argument.
        public void AddPersistentListener(UnityAction<T0> call) { AddPersistentCall(call, PersistentArgument.EventDefined, null, null, 0f); }
        public void AddPersistentListener(UnityAction call) { AddPersistentCall(call, PersistentArgument.Void, null, null, 0f); }
        public void AddPersistentListener<T>(UnityAction<T> call, T argument) { UnityEvent.AddPersistentWithArgument(this, call, argument); }
    }
}
