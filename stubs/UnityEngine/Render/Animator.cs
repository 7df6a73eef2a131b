// Stand-in for UnityEngine's Animator (plain, in-process): holds the float parameters and the triggers
// set on it, so the host can read them back (GetFloat, firedTriggers). There is no state machine here,
// so nothing consumes a trigger.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Animator : Behaviour
    {
        [NonSerialized] Dictionary<string, float> floats = new Dictionary<string, float>();

        /// <summary>Every SetTrigger call, in order (for the host to read).</summary>
        [NonSerialized] public readonly List<string> firedTriggers = new List<string>();

        public void SetFloat(string name, float value) { floats[name] = value; }

        public float GetFloat(string name) { float v; return floats.TryGetValue(name, out v) ? v : 0f; }

        public void SetTrigger(string name) { firedTriggers.Add(name); }
    }
}
