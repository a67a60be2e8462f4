// Stand-in for PixelCrushers.DialogueSystem.FieldType (Dialogue System): the value kind of a database field.
namespace PixelCrushers.DialogueSystem
{
    public enum FieldType { Text, Number, Boolean, Files, Localization, Actor, Item, Location, Node }
}
