// Stand-in for UnityEngine.Localization.LocalizedString (Localization): resolves its entry through the registered string tables, substitutes arguments and local variables, and raises StringChanged when the locale or reference changes.
using System;
using System.Collections.Generic;
using UnityEngine.Localization.Settings;
using UnityEngine.ResourceManagement.AsyncOperations;
using UnityEngine.Localization.SmartFormat.Core.Extensions;
using UnityEngine.Localization.SmartFormat.PersistentVariables;
using UnityEngine.Localization.Tables;

namespace UnityEngine.Localization
{
    [Serializable]
    public class LocalizedString : LocalizedReference, IVariable
    {
        public delegate void ChangeHandler(string value);

        [SerializeReference] private List<VariableNameValuePair> m_LocalVariables = new List<VariableNameValuePair>();
        [NonSerialized] private readonly List<ChangeHandler> m_ChangeHandlers = new List<ChangeHandler>();
        [NonSerialized] private bool m_Subscribed;

        [Serializable]
        internal class VariableNameValuePair { public string name; [SerializeReference] public IVariable variable; }

        public LocalizedString() { }
        public LocalizedString(TableReference tableReference, TableEntryReference entryReference) { SetReference(tableReference, entryReference); }

        [field: NonSerialized] public IList<object> Arguments { get; set; }
        public bool HasChangeHandler => m_ChangeHandlers.Count > 0;

        public event ChangeHandler StringChanged
        {
            add
            {
                if (value == null) return;
                m_ChangeHandlers.Add(value);
                if (!m_Subscribed) { LocalizationSettings.SelectedLocaleChanged += OnLocaleChanged; m_Subscribed = true; }
                value(GetLocalizedString());
            }
            remove
            {
                m_ChangeHandlers.Remove(value);
                if (m_ChangeHandlers.Count == 0 && m_Subscribed) { LocalizationSettings.SelectedLocaleChanged -= OnLocaleChanged; m_Subscribed = false; }
            }
        }

        private void OnLocaleChanged(Locale locale) => RefreshString();

        public bool RefreshString()
        {
            if (m_ChangeHandlers.Count == 0) return false;
            var value = GetLocalizedString();
            foreach (var h in m_ChangeHandlers.ToArray()) h(value);
            return true;
        }

        protected internal override void ForceUpdate() => RefreshString();

        public string GetLocalizedString() => GetLocalizedString(Arguments);
        public string GetLocalizedString(params object[] arguments) => GetLocalizedString((IList<object>)arguments);

        public string GetLocalizedString(IList<object> arguments)
        {
            if (IsEmpty) return string.Empty;
            return LocalizationSettings.StringDatabase.Resolve(TableReference, TableEntryReference, LocaleOverride, FallbackState, arguments, this);
        }

        /// <summary>
        /// These return an already finished handle holding a string resolved synchronously; Unity
        /// loads the table asynchronously before the handle completes.
        /// </summary>
        public AsyncOperationHandle<string> GetLocalizedStringAsync() => LocalizationSettings.Completed(GetLocalizedString());
        public AsyncOperationHandle<string> GetLocalizedStringAsync(params object[] arguments) => LocalizationSettings.Completed(GetLocalizedString(arguments));

        object IVariable.GetSourceValue(ISelectorInfo selector) => GetLocalizedString();

        internal bool TryGetLocal(string name, out IVariable variable)
        {
            var pair = m_LocalVariables.Find(p => p.name == name);
            variable = pair?.variable;
            return pair != null;
        }

        public int Count => m_LocalVariables.Count;
        public IVariable this[string name]
        {
            get => TryGetLocal(name, out var v) ? v : throw new KeyNotFoundException(name);
            set { Remove(name); Add(name, value); }
        }
        public void Add(string name, IVariable variable)
        {
            if (ContainsKey(name)) throw new ArgumentException($"Variable '{name}' already exists", nameof(name));
            m_LocalVariables.Add(new VariableNameValuePair { name = name, variable = variable });
            RefreshString();
        }
        public bool Remove(string name) => m_LocalVariables.RemoveAll(p => p.name == name) > 0;
        public bool ContainsKey(string name) => m_LocalVariables.Exists(p => p.name == name);
        public bool TryGetValue(string name, out IVariable value) => TryGetLocal(name, out value);
        public void Clear() => m_LocalVariables.Clear();

        public override string ToString() => $"[{TableReference}]{TableEntryReference}";
    }
}
