// Stand-in for UnityEngine.Localization.Settings.LocalizedStringDatabase (Localization): string tables registered by the player, looked up for the selected locale (then the project locale); a missing entry resolves to its key.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.Localization.SmartFormat;
using UnityEngine.Localization.Tables;

namespace UnityEngine.Localization.Settings
{
    [Serializable]
    public class LocalizedStringDatabase
    {
        public struct TableEntryResult
        {
            public StringTableEntry Entry { get; internal set; }
            public StringTable Table { get; internal set; }
        }

        private readonly List<StringTable> m_Tables = new List<StringTable>();
        private SmartFormatter m_SmartFormatter = new SmartFormatter();

        public TableReference DefaultTable { get; set; }
        public string NoTranslationFoundMessage { get; set; } = "No translation found for '{key}' in {table.TableCollectionName}";
        public SmartFormatter SmartFormatter { get => m_SmartFormatter; set => m_SmartFormatter = value; }
        public FallbackBehavior FallbackBehavior { get; set; } = FallbackBehavior.UseFallback;

        public void RegisterTable(StringTable table)
        {
            m_Tables.RemoveAll(t => t.TableCollectionName == table.TableCollectionName && t.LocaleIdentifier == table.LocaleIdentifier);
            m_Tables.Add(table);
        }

        // Adds one entry to the table of that collection and locale (any locale when localeCode is null), creating the table.
        public StringTableEntry AddEntry(string tableCollectionName, string key, string value, string localeCode = null)
        {
            var table = m_Tables.Find(t => t.TableCollectionName == tableCollectionName && t.LocaleIdentifier == new LocaleIdentifier(localeCode));
            if (table == null)
            {
                table = ScriptableObject.CreateInstance<StringTable>();
                table.TableCollectionName = tableCollectionName;
                table.LocaleIdentifier = new LocaleIdentifier(localeCode);
                table.name = table.ToString();
                m_Tables.Add(table);
            }
            return table.AddEntry(key, value);
        }

        private TableReference Resolve(TableReference table) => table.ReferenceType == TableReference.Type.Empty ? DefaultTable : table;

        private StringTable FindTable(TableReference table, Locale locale)
        {
            var name = Resolve(table).TableCollectionName;
            var code = locale != null ? locale.Identifier : default;
            return m_Tables.Find(t => t.TableCollectionName == name && t.LocaleIdentifier == code)
                   ?? m_Tables.Find(t => t.TableCollectionName == name && string.IsNullOrEmpty(t.LocaleIdentifier.Code));
        }

        public StringTable GetTable(TableReference tableReference, Locale locale = null) => FindTable(tableReference, locale ?? LocalizationSettings.SelectedLocale);

        public TableEntryResult GetTableEntry(TableReference tableReference, TableEntryReference tableEntryReference, Locale locale = null, FallbackBehavior fallbackBehavior = FallbackBehavior.UseProjectSettings)
        {
            locale ??= LocalizationSettings.SelectedLocale;
            var table = FindTable(tableReference, locale);
            var entry = table?.GetEntryFromReference(tableEntryReference);
            // Fallback here tries only the project locale, whereas Unity follows the fallback
            // locales set in the locale's metadata.
            var useFallback = fallbackBehavior == FallbackBehavior.UseFallback || (fallbackBehavior == FallbackBehavior.UseProjectSettings && FallbackBehavior == FallbackBehavior.UseFallback);
            var project = LocalizationSettings.ProjectLocale;
            if (entry == null && useFallback && project != null && project != locale)
            {
                var fallbackTable = FindTable(tableReference, project);
                var fallbackEntry = fallbackTable?.GetEntryFromReference(tableEntryReference);
                if (fallbackEntry != null) { table = fallbackTable; entry = fallbackEntry; }
            }
            return new TableEntryResult { Table = table, Entry = entry };
        }

        internal string Resolve(TableReference tableReference, TableEntryReference entryReference, Locale locale, FallbackBehavior fallback, IList<object> arguments, LocalizedString localVariables)
        {
            var entry = GetTableEntry(tableReference, entryReference, locale, fallback).Entry;
            // A missing entry returns its key or id here and NoTranslationFoundMessage is never
            // used, whereas Unity formats that message into the result.
            if (entry == null) return entryReference.ReferenceType == TableEntryReference.Type.Id ? entryReference.KeyId.ToString() : entryReference.Key ?? string.Empty;
            var value = entry.Value ?? string.Empty;
            // A non-smart entry given arguments still goes through the SmartFormatter here,
            // whereas Unity formats it with string.Format.
            if (!entry.IsSmart && (arguments == null || arguments.Count == 0)) return value;
            return m_SmartFormatter.FormatWith(value, arguments, localVariables, (locale ?? LocalizationSettings.SelectedLocale)?.Formatter);
        }

        public string GetLocalizedString(TableEntryReference tableEntryReference, Locale locale = null, FallbackBehavior fallbackBehavior = FallbackBehavior.UseProjectSettings, params object[] arguments) =>
            Resolve(DefaultTable, tableEntryReference, locale, fallbackBehavior, arguments, null);

        public string GetLocalizedString(TableReference tableReference, TableEntryReference tableEntryReference, Locale locale = null, FallbackBehavior fallbackBehavior = FallbackBehavior.UseProjectSettings, params object[] arguments) =>
            Resolve(tableReference, tableEntryReference, locale, fallbackBehavior, arguments, null);

        public string GetLocalizedString(TableReference tableReference, TableEntryReference tableEntryReference, IList<object> arguments, Locale locale = null, FallbackBehavior fallbackBehavior = FallbackBehavior.UseProjectSettings) =>
            Resolve(tableReference, tableEntryReference, locale, fallbackBehavior, arguments, null);
    }
}
