// Stand-in for PixelCrushers.DialogueSystem.Variable (Dialogue System): a variable record with its initial value.
using System;

namespace PixelCrushers.DialogueSystem
{
    [Serializable]
    public class Variable : Asset
    {
        public Variable() { }
        public Variable(int id, string name, string initialValue, FieldType type) : base(id, name)
        {
            Field.SetValue(fields, "Initial Value", initialValue, type);
        }

        public FieldType Type => Field.Lookup(fields, "Initial Value")?.type ?? FieldType.Text;
        public string InitialValue => LookupValue("Initial Value");
    }
}
