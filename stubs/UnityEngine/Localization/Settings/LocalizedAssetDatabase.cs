// Stand-in for UnityEngine.Localization.Settings.LocalizedAssetDatabase (Localization): assets registered by the player per table, key and locale.
using System;
using System.Collections.Generic;
using UnityEngine.Localization.Tables;

namespace UnityEngine.Localization.Settings
{
    [Serializable]
    public class LocalizedAssetDatabase
    {
        private readonly Dictionary<(string table, string key, string locale), Object> m_Assets = new Dictionary<(string, string, string), Object>();

        public TableReference DefaultTable { get; set; }

        // Registers an asset for a table and key; a null localeCode serves every locale.
        public void AddAsset(string tableCollectionName, string key, Object asset, string localeCode = null) =>
            m_Assets[(tableCollectionName, key, (localeCode ?? "").ToLowerInvariant())] = asset;

        /// <summary>
        /// Finds only assets added with AddAsset, trying the given or selected locale, then the
        /// project locale, then the locale-free entry; Unity loads assets from its asset tables.
        /// </summary>
        public TObject GetLocalizedAsset<TObject>(TableReference tableReference, TableEntryReference tableEntryReference, Locale locale = null) where TObject : Object
        {
            var table = (tableReference.ReferenceType == TableReference.Type.Empty ? DefaultTable : tableReference).TableCollectionName;
            var key = tableEntryReference.ReferenceType == TableEntryReference.Type.Id ? tableEntryReference.KeyId.ToString() : tableEntryReference.Key;
            locale ??= LocalizationSettings.SelectedLocale;
            foreach (var code in new[] { locale?.Identifier.Code, LocalizationSettings.ProjectLocale?.Identifier.Code, "" })
                if (code != null && m_Assets.TryGetValue((table, key, code.ToLowerInvariant()), out var asset)) return asset as TObject;
            return null;
        }
    }
}
