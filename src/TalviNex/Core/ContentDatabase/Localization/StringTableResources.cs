/*
 * Wraps the Unity Localization string database with table-name constants and key-building helpers
 * that all end in one lookup, GetLocalizedStringSafe. Each helper picks a table, and most add a
 * fixed prefix or suffix to the key first. Outside play mode a missing locale is replaced by a
 * cached Korean locale. Formatting failures there become an error string instead of an exception.
 */
using System;
using UnityEngine;
using UnityEngine.Localization;
using UnityEngine.Localization.Settings;
using UnityEngine.Localization.SmartFormat;
using UnityEngine.Localization.SmartFormat.Core.Output;
using UnityEngine.Localization.Tables;

namespace TalviNex.Core.ContentDatabase.Localization
{
    public static class StringTableResources
    {
        public const string TABLE_INTERACTABLE_OBJECT = "InteractableObject";
        public const string TABLE_UI = "UI";
        public const string TABLE_ITEM = "Item";
        public const string TABLE_CAT = "Cat";
        public const string TABLE_INTERIOR_PROP_THEME = "InteriorPropTheme";
        public const string TABLE_BROOMSTICK_THEME = "BroomstickTheme";

        private static Locale _fallbackLocale;

        /// <summary>
        /// In play mode, or when a locale is given, returns target unchanged, even if it is null.
        /// In the editor with no locale, it creates a Korean locale once and reuses it on later
        /// calls.
        /// </summary>
        internal static Locale FallbackLocale(Locale target)
        {
            if (Application.isPlaying || target)
            {
                return target;
            }
            if (!_fallbackLocale)
            {
                _fallbackLocale = Locale.CreateLocale(SystemLanguage.Korean);
            }

            return _fallbackLocale;
        }

        private static LocalizedStringDatabase _database=> LocalizationSettings.StringDatabase;

        /// <summary>
        /// Checks only that an entry object exists for the key in the resolved locale, not what
        /// text it holds.
        /// </summary>
        public static bool IsEntryExist(TableReference tableReference, TableEntryReference tableEntryReference,
            Locale locale = null)
        {
            return _database.GetTableEntry(tableReference, tableEntryReference, FallbackLocale(locale)).Entry != null;
        }
        
        /// <summary>
        /// In play mode this calls the database directly with no catch, so errors propagate to the
        /// caller. In the editor, a thrown exception or a smart-format failure reported through
        /// OnFormattingFailure replaces the result with "ERR : 'table/entry'".
        /// </summary>
        public static string GetLocalizedStringSafe(TableReference tableName, TableEntryReference tableEntryName,
            Locale locale = null, params object[] arguments)
        {
            if (Application.isPlaying)
            {
                return _database.GetLocalizedString(tableName, tableEntryName, FallbackLocale(locale), arguments: arguments);
            }
            
            bool hasException = false;

            var result = string.Empty;
            var smartFormatter = _database.SmartFormatter; 
            try
            {
                // The SmartFormatter is shared by every lookup. The handler is attached only for
                // this call and removed in finally, so handlers do not pile up on it across calls.
                smartFormatter.OnFormattingFailure += Handler;

                result = _database.GetLocalizedString(tableName, tableEntryName, FallbackLocale(locale), arguments: arguments);
            }
            catch (Exception)
            {
                hasException = true;
            }
            finally
            {
                smartFormatter.OnFormattingFailure -= Handler;
            }

            if (hasException)
            {
                result = $"ERR : '{tableName}/{tableEntryName}'";
            }

            return result;

            void Handler(object sender, FormattingErrorEventArgs args)
            {
                hasException = true;
            }
        }


        /// <summary>
        /// The overloads without arguments are chosen when a call passes only a key and locale, so
        /// the string is formatted with an empty argument list.
        /// </summary>
        public static string GetInteractableObjectText(string key, Locale locale = null)
        {
            return GetLocalizedStringSafe(TABLE_INTERACTABLE_OBJECT, key, locale);
        }

        public static string GetUIText(string key, Locale locale = null)
        {
            return GetLocalizedStringSafe(TABLE_UI, key, locale);
        }

        /// <summary>
        /// Prefixes the key with "SM_" and reads it from the UI table, so key "Save" reads entry
        /// "SM_Save".
        /// </summary>
        public static string GetSystemMessage(string key, Locale locale = null)
        {
            return GetUIText("SM_" + key, locale);
        }
        public static string GetInteractableObjectText(string key, Locale locale = null, params object[] arguments)
        {
            return GetLocalizedStringSafe(TABLE_INTERACTABLE_OBJECT, key, locale, arguments);
        }

        public static string GetUIText(string key, Locale locale = null, params object[] arguments)
        {
            return GetLocalizedStringSafe(TABLE_UI, key, locale, arguments);
        }

        public static string GetSystemMessage(string key, Locale locale = null, params object[] arguments)
        {
            return GetUIText("SM_" + key, locale, arguments);
        }

        /// <summary>
        /// Actor names live in the InteractableObject table under "People_" plus the key.
        /// </summary>
        public static string GetActorName(string key, Locale locale = null)
        {
            return GetInteractableObjectText("People_" + key, locale);
        }

        internal static string GetItemString(string key, Locale locale = null)
        {
            return GetLocalizedStringSafe(TABLE_ITEM, key, locale);
        }

        /// <summary>
        /// Item name and description entries are the item key with "_Name" or "_Description"
        /// appended.
        /// </summary>
        internal static string GetItemName(string key, Locale locale = null)
        {
            return GetItemString(key + "_Name", locale);
        }

        internal static string GetItemDescription(string key, Locale locale = null)
        {
            return GetItemString (key + "_Description", locale);
        }

        public static string GetCatName(string key, Locale locale = null)
        {
            return GetLocalizedStringSafe(TABLE_CAT, key + "_Name", locale);
        }

        /// <summary>
        /// This string overload appends "_Name", while the TableEntryReference overload below uses
        /// the reference as given. A string argument binds here because it is the exact match.
        /// </summary>
        public static string GetInteriorPropThemeName(string key, Locale locale = null)
        {
            return GetLocalizedStringSafe(TABLE_INTERIOR_PROP_THEME, key + "_Name", locale);
        }
        public static string GetInteriorPropThemeName(TableEntryReference key, Locale locale = null)
        {
            return GetLocalizedStringSafe(TABLE_INTERIOR_PROP_THEME, key, locale);
        }
        public static string GetBroomstickThemeName(TableEntryReference key, Locale locale = null)
        {
            return GetLocalizedStringSafe(TABLE_BROOMSTICK_THEME, key, locale);
        }


        /// <summary>
        /// Returns "'name' (key)" when the lookup gives non-blank text that does not start with
        /// "!!". Otherwise it returns just "'key'", so key "X" with no translation shows as 'X'.
        /// </summary>
        public static string Editor_GetActorNameWithKey(string key, Locale locale = null)
        {
            string result = GetActorName(key, locale);
            if (!result.StartsWith("!!") && !string.IsNullOrWhiteSpace(result))
            {
                return $"'{result}' ({key})";
            }

            return $"'{key}'";
        }

        public static string Editor_GetCatNameWithKey(string key, Locale locale = null)
        {
            string result = GetCatName(key, locale);
            if (!result.StartsWith("!!") && !string.IsNullOrWhiteSpace(result))
            {
                return $"'{result}' ({key})";
            }

            return $"'{key}'";
        }
    }
}
