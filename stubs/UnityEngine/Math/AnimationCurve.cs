// Stand-in for UnityEngine's AnimationCurve (plain, in-process): keys sorted by time, cubic Hermite between keys
// using their tangents, clamped before the first key and wrapped by postWrapMode after the last (clamped by default).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    [Serializable]
    public class AnimationCurve
    {
        List<Keyframe> m_Keys = new List<Keyframe>();
        public WrapMode postWrapMode = WrapMode.ClampForever;

        public AnimationCurve() { }
        public AnimationCurve(params Keyframe[] keys) { this.keys = keys; }

        public Keyframe[] keys
        {
            get { return m_Keys.ToArray(); }
            set
            {
                m_Keys = new List<Keyframe>(value ?? new Keyframe[0]);
                m_Keys.Sort((p, q) => p.time.CompareTo(q.time));
            }
        }

        public int length { get { return m_Keys.Count; } }
        public Keyframe this[int index] { get { return m_Keys[index]; } }

        public static AnimationCurve Linear(float timeStart, float valueStart, float timeEnd, float valueEnd)
        {
            if (timeStart == timeEnd) return new AnimationCurve(new Keyframe(timeStart, valueStart));
            float slope = (valueEnd - valueStart) / (timeEnd - timeStart);
            return new AnimationCurve(new Keyframe(timeStart, valueStart, 0f, slope), new Keyframe(timeEnd, valueEnd, slope, 0f));
        }

        // Index of the new key, or -1 when a key already sits at that time.
        public int AddKey(Keyframe key)
        {
            int i = LowerBound(key.time);
            if (i < m_Keys.Count && m_Keys[i].time == key.time) return -1;
            m_Keys.Insert(i, key);
            return i;
        }

        // The new key gets a smooth slope from its neighbours (one-sided at either end).
        public int AddKey(float time, float value)
        {
            int i = AddKey(new Keyframe(time, value));
            if (i < 0) return i;
            float slope = 0f;
            bool hasPrev = i > 0, hasNext = i < m_Keys.Count - 1;
            float sp = hasPrev ? (value - m_Keys[i - 1].value) / (time - m_Keys[i - 1].time) : 0f;
            float sn = hasNext ? (m_Keys[i + 1].value - value) / (m_Keys[i + 1].time - time) : 0f;
            if (hasPrev && hasNext) slope = (sp + sn) * 0.5f;
            else if (hasPrev) slope = sp;
            else if (hasNext) slope = sn;
            m_Keys[i] = new Keyframe(time, value, slope, slope);
            return i;
        }

        // First index whose key time is not below t.
        int LowerBound(float t)
        {
            int lo = 0, hi = m_Keys.Count;
            while (lo < hi)
            {
                int mid = (lo + hi) >> 1;
                if (m_Keys[mid].time < t) lo = mid + 1; else hi = mid;
            }
            return lo;
        }

        public float Evaluate(float time)
        {
            int n = m_Keys.Count;
            if (n == 0) return 0f;
            if (n == 1) return m_Keys[0].value;
            float t0 = m_Keys[0].time, t1 = m_Keys[n - 1].time, span = t1 - t0;
            if (time < t0 || time > t1)
            {
                WrapMode mode = time < t0 ? WrapMode.ClampForever : postWrapMode;
                if (mode == WrapMode.Loop && span > 0f) time = t0 + Mathf.Repeat(time - t0, span);
                else if (mode == WrapMode.PingPong && span > 0f) { float r = Mathf.Repeat(time - t0, span * 2f); time = t0 + span - Math.Abs(r - span); }
                else return time < t0 ? m_Keys[0].value : m_Keys[n - 1].value;
            }
            int i = LowerBound(time);
            if (i == 0) return m_Keys[0].value;
            if (i >= n) return m_Keys[n - 1].value;
            Keyframe a = m_Keys[i - 1], b = m_Keys[i];
            float dt = b.time - a.time;
            if (dt <= 0f) return b.value;
            // An infinite tangent marks a stepped key: hold the left value.
            if (float.IsInfinity(a.outTangent) || float.IsInfinity(b.inTangent)) return a.value;
            float s = (time - a.time) / dt, s2 = s * s, s3 = s2 * s;
            float h00 = 2f * s3 - 3f * s2 + 1f, h10 = s3 - 2f * s2 + s, h01 = -2f * s3 + 3f * s2, h11 = s3 - s2;
            return h00 * a.value + h10 * dt * a.outTangent + h01 * b.value + h11 * dt * b.inTangent;
        }
    }
}
