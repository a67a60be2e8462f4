using UnityEngine;

namespace TalviNex
{
    /// <summary>
    /// One noise as one listener heard it: who made it, what it was, where, and how loud it was there
    /// (1 at the source, 0 at the edge of the listener's hearing range).
    /// </summary>
    public class NoiseData
    {
        public string EntityKind { get; }
        public string Tag { get; }
        public Vector2 Position { get; }
        public Area Location { get; }
        public float Power { get; }

        public NoiseData(string entityKind, string tag, Vector2 position, Area location, float power)
        {
            EntityKind = entityKind;
            Tag = tag;
            Position = position;
            Location = location;
            Power = power;
        }
    }
}
