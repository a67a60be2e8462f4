// Stand-in for PixelCrushers.StringField (Pixel Crushers common): a string given as text or as a TextTable field.
using System;

namespace PixelCrushers
{
    [Serializable]
    public class StringField
    {
        public string text = string.Empty;
        public TextTable textTable;
        public int textTableFieldID;

        public StringField() { }
        public StringField(string text) { this.text = text ?? string.Empty; }
        public StringField(StringField source)
        {
            if (source == null) return;
            text = source.text;
            textTable = source.textTable;
            textTableFieldID = source.textTableFieldID;
        }

        public string value
        {
            get => textTable != null ? textTable.GetFieldTextForLanguage(textTableFieldID, TextTable.currentLanguage) : text;
            set { text = value ?? string.Empty; textTable = null; }
        }

        public static string GetStringValue(StringField field) => field?.value ?? string.Empty;
        public static implicit operator string(StringField field) => field?.value;

        public bool Equals(string s) => value == s;
        public override string ToString() => value;
    }
}
