// Stand-in for PixelCrushers.TextTable (Pixel Crushers common): named text fields with a text per language.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace PixelCrushers
{
    public class TextTable : ScriptableObject
    {
        public static string currentLanguage = string.Empty;

        [Serializable]
        public class TextTableField
        {
            public string fieldName;
            public Dictionary<int, string> texts = new Dictionary<int, string>();
            public TextTableField(string fieldName) { this.fieldName = fieldName; }
            public string GetTextForLanguage(int languageID) => texts.TryGetValue(languageID, out var t) && !string.IsNullOrEmpty(t) ? t : texts.TryGetValue(0, out var d) ? d : string.Empty;
            public void SetTextForLanguage(int languageID, string text) => texts[languageID] = text;
        }

        /// <summary>
        /// Unity does not serialize these dictionaries, so fields and languages are not saved with
        /// a table asset, unlike Pixel Crushers' TextTable.
        /// </summary>
        public Dictionary<string, int> languages = new Dictionary<string, int> { { "Default", 0 } };
        public Dictionary<int, TextTableField> fields = new Dictionary<int, TextTableField>();
        int m_nextFieldID = 1;

        public TextTableField GetField(string fieldName)
        {
            foreach (var f in fields.Values) if (f.fieldName == fieldName) return f;
            return null;
        }

        public TextTableField GetField(int fieldID) => fields.TryGetValue(fieldID, out var f) ? f : null;

        public int GetLanguageID(string language) => language != null && languages.TryGetValue(language, out var id) ? id : 0;

        public string GetFieldTextForLanguage(int fieldID, string language) =>
            fields.TryGetValue(fieldID, out var f) ? f.GetTextForLanguage(GetLanguageID(language)) : string.Empty;

        // The field name itself comes back when the table has no such field.
        public string GetFieldTextForLanguage(string fieldName, string language)
        {
            var f = GetField(fieldName);
            return f != null ? f.GetTextForLanguage(GetLanguageID(language)) : fieldName;
        }

        public int AddField(string fieldName)
        {
            var f = GetField(fieldName);
            if (f != null) foreach (var kv in fields) if (kv.Value == f) return kv.Key;
            var id = m_nextFieldID++;
            fields[id] = new TextTableField(fieldName);
            return id;
        }

        public void SetFieldTextForLanguage(string fieldName, string language, string text)
        {
            if (!languages.ContainsKey(language ?? "Default")) languages[language] = languages.Count;
            fields[AddField(fieldName)].SetTextForLanguage(GetLanguageID(language), text);
        }
    }
}
