// Stand-in for UnityEngine.Random (Unity engine): seedable random numbers.
using System;

namespace UnityEngine
{
    public static class Random
    {
        [Serializable]
        public struct State { public int seed; public long draws; }

        static System.Random s_Rng = new System.Random(Environment.TickCount);
        static State s_State = new State { seed = Environment.TickCount };

        public static void InitState(int seed) { s_Rng = new System.Random(seed); s_State = new State { seed = seed }; }
        public static State state
        {
            get => s_State;
            set { s_Rng = new System.Random(value.seed); s_State = new State { seed = value.seed }; for (long i = 0; i < value.draws; i++) Next(); }
        }
        static double Next() { s_State.draws++; return s_Rng.NextDouble(); }

        /// <summary>
        /// NextDouble always returns less than 1, so value never gives 1 and float Range never
        /// returns its maximum. Unity documents both of these ends as inclusive.
        /// </summary>
        public static float value => (float)Next();
        public static float Range(float minInclusive, float maxInclusive) => minInclusive + (float)Next() * (maxInclusive - minInclusive);
        public static int Range(int minInclusive, int maxExclusive) => maxExclusive <= minInclusive ? minInclusive : minInclusive + (int)(Next() * (maxExclusive - minInclusive));
        public static Vector2 insideUnitCircle { get { var a = value * 2f * Mathf.PI; var r = Mathf.Sqrt(value); return new Vector2(Mathf.Cos(a) * r, Mathf.Sin(a) * r); } }
        public static Vector3 onUnitSphere { get { var z = Range(-1f, 1f); var a = value * 2f * Mathf.PI; var r = Mathf.Sqrt(1 - z * z); return new Vector3(r * Mathf.Cos(a), r * Mathf.Sin(a), z); } }
        public static Vector3 insideUnitSphere => onUnitSphere * Mathf.Pow(value, 1f / 3f);
        public static Quaternion rotation => Quaternion.Euler(value * 360f, value * 360f, value * 360f);
        public static Color ColorHSV() => Color.HSVToRGB(value, value, value);
    }
}
