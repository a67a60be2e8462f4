// Stand-in for UnityEngine.Localization.Components.LocalizeStringEvent (Localization): while enabled, follows its LocalizedString and sends each new text to OnUpdateString (or, with no listener set up, to the TMP text on the same object).
using TMPro;
using UnityEngine.Localization.Events;
using UnityEngine.Localization.Tables;

namespace UnityEngine.Localization.Components
{
    public class LocalizeStringEvent : LocalizedMonoBehaviour
    {
        [SerializeField] private LocalizedString m_StringReference = new LocalizedString();
        [SerializeField] private UnityEventString m_UpdateString = new UnityEventString();
        [System.NonSerialized] private LocalizedString m_Subscribed;

        public LocalizedString StringReference
        {
            get => m_StringReference;
            set
            {
                Unsubscribe();
                m_StringReference = value;
                if (isActiveAndEnabled) Subscribe();
            }
        }

        public UnityEventString OnUpdateString { get => m_UpdateString; set => m_UpdateString = value; }

        public void RefreshString() => m_StringReference?.RefreshString();
        public void SetTable(string tableReference) => m_StringReference.TableReference = tableReference;
        public void SetEntry(string entryName) => m_StringReference.TableEntryReference = entryName;

        protected virtual void UpdateString(string value)
        {
            // When OnUpdateString has no listeners, this stub writes the text into a TMP_Text on
            // the same object; Unity's component only raises OnUpdateString.
            if (m_UpdateString.GetPersistentEventCount() == 0 && m_UpdateString.m_Calls.Count == 0)
            {
                var text = GetComponent<TMP_Text>();
                if (text != null) text.text = value;
            }
            m_UpdateString.Invoke(value);
        }

        private void Subscribe()
        {
            if (m_StringReference == null || m_Subscribed != null) return;
            m_Subscribed = m_StringReference;
            m_StringReference.StringChanged += UpdateString;
        }

        private void Unsubscribe()
        {
            if (m_Subscribed == null) return;
            m_Subscribed.StringChanged -= UpdateString;
            m_Subscribed = null;
        }

        protected virtual void OnEnable() => Subscribe();
        protected virtual void OnDisable() => Unsubscribe();
    }
}
