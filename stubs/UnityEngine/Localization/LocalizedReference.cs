// Stand-in for UnityEngine.Localization.LocalizedReference (Localization): the table and entry a localized string or asset points at.
using System;
using UnityEngine.Localization.Settings;
using UnityEngine.Localization.Tables;

namespace UnityEngine.Localization
{
    [Serializable]
    public abstract class LocalizedReference
    {
        [SerializeField] private TableReference m_TableReference;
        [SerializeField] private TableEntryReference m_TableEntryReference;
        [SerializeField] private FallbackBehavior m_FallbackState = FallbackBehavior.UseProjectSettings;

        public TableReference TableReference { get => m_TableReference; set { m_TableReference = value; ForceUpdate(); } }
        public TableEntryReference TableEntryReference { get => m_TableEntryReference; set { m_TableEntryReference = value; ForceUpdate(); } }
        public FallbackBehavior FallbackState { get => m_FallbackState; set => m_FallbackState = value; }
        public Locale LocaleOverride { get; set; }
        public bool WaitForCompletion { get; set; }
        public bool IsEmpty => m_TableReference.ReferenceType == TableReference.Type.Empty || m_TableEntryReference.ReferenceType == TableEntryReference.Type.Empty;

        public void SetReference(TableReference table, TableEntryReference entry)
        {
            m_TableReference = table;
            m_TableEntryReference = entry;
            ForceUpdate();
        }

        protected internal abstract void ForceUpdate();
        public override string ToString() => $"{m_TableReference}/{m_TableEntryReference}";
    }
}
