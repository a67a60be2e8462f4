// Stand-in for PixelCrushers.DialogueSystem.Field (Dialogue System): a titled, typed value of a database asset.
using System;
using System.Collections.Generic;
using System.Globalization;

namespace PixelCrushers.DialogueSystem
{
    [Serializable]
    public class Field
    {
        public string title;
        public string value;
        public FieldType type;
        public string typeString = string.Empty;

        public Field() { }
        public Field(string title, string value, FieldType type)
        {
            this.title = title;
            this.value = value;
            this.type = type;
        }

        public static Field Lookup(List<Field> fields, string title) => fields?.Find(f => string.Equals(f.title, title));
        public static bool FieldExists(List<Field> fields, string title) => Lookup(fields, title) != null;
        public static string LookupValue(List<Field> fields, string title) => Lookup(fields, title)?.value;

        public static int LookupInt(List<Field> fields, string title) =>
            int.TryParse(LookupValue(fields, title), NumberStyles.Integer, CultureInfo.InvariantCulture, out var i) ? i : 0;

        public static bool LookupBool(List<Field> fields, string title) =>
            string.Equals(LookupValue(fields, title), "true", StringComparison.OrdinalIgnoreCase);

        public static void SetValue(List<Field> fields, string title, string value, FieldType type = FieldType.Text)
        {
            var f = Lookup(fields, title);
            if (f != null) f.value = value;
            else fields.Add(new Field(title, value, type));
        }

        public static void SetValue(List<Field> fields, string title, bool value) => SetValue(fields, title, value ? "True" : "False", FieldType.Boolean);

        internal static string language = string.Empty;

        public static string LocalizedTitle(string title) =>
            string.IsNullOrEmpty(language) ? title : title + " " + language;

        public static string LookupLocalizedValue(List<Field> fields, string title)
        {
            var localized = LookupValue(fields, LocalizedTitle(title));
            return string.IsNullOrEmpty(localized) ? LookupValue(fields, title) : localized;
        }
    }
}
