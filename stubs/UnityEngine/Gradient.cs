// Stand-in for UnityEngine.Gradient (Unity engine): colour/alpha keys evaluated by blending. Also holds GradientColorKey, GradientAlphaKey, GradientMode.
using System;
using System.Linq;

namespace UnityEngine
{
    public enum GradientMode { Blend = 0, Fixed = 1, PerceptualBlend = 2 }

    [Serializable]
    public struct GradientColorKey { public Color color; public float time; public GradientColorKey(Color col, float time) { color = col; this.time = time; } }
    [Serializable]
    public struct GradientAlphaKey { public float alpha; public float time; public GradientAlphaKey(float alpha, float time) { this.alpha = alpha; this.time = time; } }

    [Serializable]
    public class Gradient : IEquatable<Gradient>
    {
        [SerializeField] GradientColorKey[] m_ColorKeys = { new GradientColorKey(Color.white, 0), new GradientColorKey(Color.white, 1) };
        [SerializeField] GradientAlphaKey[] m_AlphaKeys = { new GradientAlphaKey(1, 0), new GradientAlphaKey(1, 1) };
        public GradientMode mode { get; set; }
        /// <summary>
        /// The getter hands out the stored array itself, so editing it changes the gradient; Unity
        /// returns a copy.
        /// </summary>
        public GradientColorKey[] colorKeys { get => m_ColorKeys; set => m_ColorKeys = value.OrderBy(k => k.time).ToArray(); }
        public GradientAlphaKey[] alphaKeys { get => m_AlphaKeys; set => m_AlphaKeys = value.OrderBy(k => k.time).ToArray(); }
        public void SetKeys(GradientColorKey[] colorKeys, GradientAlphaKey[] alphaKeys) { this.colorKeys = colorKeys; this.alphaKeys = alphaKeys; }

        public Color Evaluate(float time)
        {
            Color c = Color.white; float a = 1f;
            if (m_ColorKeys.Length > 0) c = Pick(m_ColorKeys.Select(k => (k.time, (Vector4)k.color)).ToArray(), time);
            if (m_AlphaKeys.Length > 0) a = Pick(m_AlphaKeys.Select(k => (k.time, new Vector4(k.alpha, 0, 0, 0))).ToArray(), time).x;
            c.a = a; return c;
        }
        Vector4 Pick((float time, Vector4 v)[] keys, float t)
        {
            if (t <= keys[0].time) return keys[0].v;
            for (int i = 1; i < keys.Length; i++)
                if (t <= keys[i].time)
                {
                    if (mode == GradientMode.Fixed) return keys[i].v;
                    // PerceptualBlend falls through to the same straight linear blend as Blend,
                    // while Unity blends that mode in a perceptual colour space.
                    float span = keys[i].time - keys[i - 1].time;
                    return Vector4.Lerp(keys[i - 1].v, keys[i].v, span <= 0 ? 1 : (t - keys[i - 1].time) / span);
                }
            return keys[keys.Length - 1].v;
        }
        public bool Equals(Gradient other) => other != null && m_ColorKeys.SequenceEqual(other.m_ColorKeys) && m_AlphaKeys.SequenceEqual(other.m_AlphaKeys) && mode == other.mode;
        public override bool Equals(object o) => o is Gradient g && Equals(g);
        public override int GetHashCode() => HashCode.Combine(m_ColorKeys.Length, m_AlphaKeys.Length, mode);
    }
}
