// Stand-in for UnityEngine.Localization.Tables.TableReference (Localization): a string table collection by name (or Guid).
using System;

namespace UnityEngine.Localization.Tables
{
    [Serializable]
    public struct TableReference : IEquatable<TableReference>
    {
        public enum Type { Empty, Guid, Name }

        [SerializeField] private string m_TableCollectionName;

        public Type ReferenceType => string.IsNullOrEmpty(m_TableCollectionName) ? Type.Empty : m_TableCollectionName.StartsWith("GUID:") ? Type.Guid : Type.Name;
        public string TableCollectionName => ReferenceType == Type.Name ? m_TableCollectionName : null;
        public Guid TableCollectionNameGuid => ReferenceType == Type.Guid ? Guid.Parse(m_TableCollectionName.Substring(5)) : Guid.Empty;

        public static implicit operator TableReference(string tableCollectionName) => new TableReference { m_TableCollectionName = tableCollectionName };
        public static implicit operator TableReference(Guid guid) => new TableReference { m_TableCollectionName = guid == Guid.Empty ? null : "GUID:" + guid.ToString("N") };
        public static implicit operator string(TableReference tableReference) => tableReference.TableCollectionName;
        public bool Equals(TableReference other) => string.Equals(m_TableCollectionName ?? "", other.m_TableCollectionName ?? "", StringComparison.Ordinal);
        public override bool Equals(object obj) => obj is TableReference t && Equals(t);
        public override int GetHashCode() => (m_TableCollectionName ?? "").GetHashCode();
        public override string ToString() => ReferenceType == Type.Empty ? "TableReference(Empty)" : m_TableCollectionName;
    }
}
