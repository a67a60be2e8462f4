// Stand-in for UnityEngine.Localization.LocalizedAsset<TObject> (Localization): an asset picked per locale from the registered asset tables, with AssetChanged.
using System;
using System.Collections.Generic;
using UnityEngine.Localization.Settings;

namespace UnityEngine.Localization
{
    [Serializable]
    public class LocalizedAsset<TObject> : LocalizedReference where TObject : Object
    {
        public delegate void ChangeHandler(TObject value);
        [NonSerialized] private readonly List<ChangeHandler> m_Handlers = new List<ChangeHandler>();

        public event ChangeHandler AssetChanged
        {
            add
            {
                if (value == null) return;
                if (m_Handlers.Count == 0) LocalizationSettings.SelectedLocaleChanged += OnLocaleChanged;
                m_Handlers.Add(value);
                // The new handler is called at once with an asset loaded synchronously; Unity
                // loads the asset asynchronously and calls the handler when loading completes.
                value(LoadAsset());
            }
            remove
            {
                if (!m_Handlers.Remove(value) || m_Handlers.Count > 0) return;
                LocalizationSettings.SelectedLocaleChanged -= OnLocaleChanged;
            }
        }

        public bool HasChangeHandler => m_Handlers.Count > 0;
        private void OnLocaleChanged(Locale locale) => ForceUpdate();

        protected internal override void ForceUpdate()
        {
            if (m_Handlers.Count == 0) return;
            var asset = LoadAsset();
            foreach (var h in m_Handlers.ToArray()) h(asset);
        }

        public TObject LoadAsset() => IsEmpty ? null : LocalizationSettings.AssetDatabase.GetLocalizedAsset<TObject>(TableReference, TableEntryReference, LocaleOverride);
    }
}
