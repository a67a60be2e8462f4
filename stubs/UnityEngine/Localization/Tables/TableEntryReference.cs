// Stand-in for UnityEngine.Localization.Tables.TableEntryReference (Localization): an entry by key name or numeric id.
using System;

namespace UnityEngine.Localization.Tables
{
    [Serializable]
    public struct TableEntryReference : IEquatable<TableEntryReference>
    {
        public enum Type { Empty, Name, Id }

        [SerializeField] private long m_KeyId;
        [SerializeField] private string m_Key;

        public Type ReferenceType => !string.IsNullOrEmpty(m_Key) ? Type.Name : m_KeyId != 0 ? Type.Id : Type.Empty;
        public long KeyId => m_KeyId;
        public string Key => m_Key;

        public static implicit operator TableEntryReference(string key) => new TableEntryReference { m_Key = key };
        public static implicit operator TableEntryReference(long keyId) => new TableEntryReference { m_KeyId = keyId };
        public static implicit operator string(TableEntryReference tableEntryReference) => tableEntryReference.Key;
        public static implicit operator long(TableEntryReference tableEntryReference) => tableEntryReference.KeyId;
        public bool Equals(TableEntryReference other) => ReferenceType == other.ReferenceType && (ReferenceType == Type.Name ? m_Key == other.m_Key : m_KeyId == other.m_KeyId);
        public override bool Equals(object obj) => obj is TableEntryReference t && Equals(t);
        public override int GetHashCode() => ReferenceType == Type.Name ? m_Key.GetHashCode() : m_KeyId.GetHashCode();
        public override string ToString() => ReferenceType == Type.Name ? m_Key : ReferenceType == Type.Id ? m_KeyId.ToString() : "TableEntryReference(Empty)";
    }
}
