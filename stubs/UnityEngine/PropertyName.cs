// Stand-in for UnityEngine.PropertyName (Unity engine): a name compared by value, used by exposed references.
namespace UnityEngine
{
    /// <summary>
    /// Compares names as strings, while Unity's PropertyName compares an integer id made from the
    /// name.
    /// </summary>
    public struct PropertyName : System.IEquatable<PropertyName>
    {
        readonly string m_Name;
        public PropertyName(string name) { m_Name = name ?? ""; }
        public static bool IsNullOrEmpty(PropertyName prop) => string.IsNullOrEmpty(prop.m_Name);
        public bool Equals(PropertyName other) => (m_Name ?? "") == (other.m_Name ?? "");
        public override bool Equals(object other) => other is PropertyName p && Equals(p);
        public override int GetHashCode() => (m_Name ?? "").GetHashCode();
        public override string ToString() => m_Name ?? "";
        public static bool operator ==(PropertyName lhs, PropertyName rhs) => lhs.Equals(rhs);
        public static bool operator !=(PropertyName lhs, PropertyName rhs) => !lhs.Equals(rhs);
        public static implicit operator PropertyName(string name) => new PropertyName(name);
    }
}
