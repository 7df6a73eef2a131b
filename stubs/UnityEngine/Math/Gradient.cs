// Stand-in for UnityEngine's Gradient (plain, in-process): colour and alpha keys (times held in 0..1, sorted)
// blended linearly by Evaluate. A new Gradient is opaque white.
using System;

namespace UnityEngine
{
    [Serializable]
    public struct GradientColorKey
    {
        public Color color;
        public float time;
        public GradientColorKey(Color col, float time) { color = col; this.time = time; }
    }

    [Serializable]
    public struct GradientAlphaKey
    {
        public float alpha;
        public float time;
        public GradientAlphaKey(float alpha, float time) { this.alpha = alpha; this.time = time; }
    }

    [Serializable]
    public class Gradient
    {
        GradientColorKey[] m_ColorKeys = { new GradientColorKey(Color.white, 0f), new GradientColorKey(Color.white, 1f) };
        GradientAlphaKey[] m_AlphaKeys = { new GradientAlphaKey(1f, 0f), new GradientAlphaKey(1f, 1f) };

        public GradientColorKey[] colorKeys
        {
            get { return (GradientColorKey[])m_ColorKeys.Clone(); }
            set
            {
                var k = (GradientColorKey[])(value ?? new GradientColorKey[0]).Clone();
                for (int i = 0; i < k.Length; i++) k[i].time = Mathf.Clamp01(k[i].time);
                Array.Sort(k, (p, q) => p.time.CompareTo(q.time));
                m_ColorKeys = k;
            }
        }

        public GradientAlphaKey[] alphaKeys
        {
            get { return (GradientAlphaKey[])m_AlphaKeys.Clone(); }
            set
            {
                var k = (GradientAlphaKey[])(value ?? new GradientAlphaKey[0]).Clone();
                for (int i = 0; i < k.Length; i++) k[i].time = Mathf.Clamp01(k[i].time);
                Array.Sort(k, (p, q) => p.time.CompareTo(q.time));
                m_AlphaKeys = k;
            }
        }

        public void SetKeys(GradientColorKey[] colorKeys, GradientAlphaKey[] alphaKeys)
        {
            this.colorKeys = colorKeys;
            this.alphaKeys = alphaKeys;
        }

        /// <summary>
        /// This stub always blends linearly between neighbouring keys. Unity's Gradient also has a
        /// mode property, and its Fixed setting steps from key to key instead of blending.
        /// </summary>
        public Color Evaluate(float time)
        {
            time = Mathf.Clamp01(time);
            Color c = Color.white;
            var ck = m_ColorKeys;
            if (ck.Length > 0)
            {
                int i = 0;
                while (i < ck.Length && ck[i].time < time) i++;
                if (i == 0) c = ck[0].color;
                else if (i == ck.Length) c = ck[ck.Length - 1].color;
                else
                {
                    float dt = ck[i].time - ck[i - 1].time;
                    c = Color.Lerp(ck[i - 1].color, ck[i].color, dt > 0f ? (time - ck[i - 1].time) / dt : 1f);
                }
            }
            float a = 1f;
            var ak = m_AlphaKeys;
            if (ak.Length > 0)
            {
                int i = 0;
                while (i < ak.Length && ak[i].time < time) i++;
                if (i == 0) a = ak[0].alpha;
                else if (i == ak.Length) a = ak[ak.Length - 1].alpha;
                else
                {
                    float dt = ak[i].time - ak[i - 1].time;
                    a = Mathf.Lerp(ak[i - 1].alpha, ak[i].alpha, dt > 0f ? (time - ak[i - 1].time) / dt : 1f);
                }
            }
            c.a = a;
            return c;
        }
    }
}
