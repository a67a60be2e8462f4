// Stand-in for PixelCrushers.DialogueSystem.Actor (Dialogue System): an actor record of the dialogue database.
using System;

namespace PixelCrushers.DialogueSystem
{
    [Serializable]
    public class Actor : Asset
    {
        public Actor() { }
        public Actor(int id, string name, bool isPlayer = false) : base(id, name) { IsPlayer = isPlayer; }

        public bool IsPlayer
        {
            get => LookupBool("IsPlayer");
            set => Field.SetValue(fields, "IsPlayer", value);
        }

        public string localizedName => string.IsNullOrEmpty(LookupLocalizedValue("Display Name")) ? Name : LookupLocalizedValue("Display Name");
    }
}
