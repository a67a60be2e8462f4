// Stand-in for PixelCrushers.DialogueSystem.Asset (Dialogue System): base of database assets, an id and a field list.
using System;
using System.Collections.Generic;

namespace PixelCrushers.DialogueSystem
{
    [Serializable]
    public class Asset
    {
        public int id;
        public List<Field> fields = new List<Field>();

        public Asset() { }
        public Asset(int id, string name)
        {
            this.id = id;
            Name = name;
        }

        public string Name
        {
            get => LookupValue("Name");
            set => Field.SetValue(fields, "Name", value);
        }

        public bool FieldExists(string title) => Field.FieldExists(fields, title);
        public string LookupValue(string title) => Field.LookupValue(fields, title);
        public string LookupLocalizedValue(string title) => Field.LookupLocalizedValue(fields, title);
        public int LookupInt(string title) => Field.LookupInt(fields, title);
        public bool LookupBool(string title) => Field.LookupBool(fields, title);
    }
}
