// Stand-in for UnityEngine.Timeline.TrackClipTypeAttribute, TrackBindingTypeAttribute, TrackBindingFlags and
// TrackColorAttribute (Unity Timeline): the attributes a track class carries.
using System;

namespace UnityEngine.Timeline
{
    [Flags] public enum TrackBindingFlags { None = 0, AllowCreateComponent = 1, All = 1 }

    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public class TrackClipTypeAttribute : Attribute
    {
        public readonly Type inspectedType;
        public readonly bool allowAutoCreate;
        public TrackClipTypeAttribute(Type clipClass) : this(clipClass, true) { }
        public TrackClipTypeAttribute(Type clipClass, bool allowAutoCreate) { inspectedType = clipClass; this.allowAutoCreate = allowAutoCreate; }
    }

    [AttributeUsage(AttributeTargets.Class)]
    public class TrackBindingTypeAttribute : Attribute
    {
        public readonly Type type;
        public readonly TrackBindingFlags flags;
        public TrackBindingTypeAttribute(Type type, TrackBindingFlags flags = TrackBindingFlags.All) { this.type = type; this.flags = flags; }
    }

    [AttributeUsage(AttributeTargets.Class)]
    public class TrackColorAttribute : Attribute
    {
        public Color color { get; }
        public TrackColorAttribute(float r, float g, float b) { color = new Color(r, g, b); }
    }
}
