using TalviNex.Core.ContentDatabase;
using UnityEngine;

namespace TalviNex.People.Scripts.Runtime.NotificationCenter
{
    /// <summary>
    /// Tells the player that a villager's note has something new: the villager's note portrait and name, with
    /// what changed as the superscript.
    /// </summary>
    public static class PeopleNotificationCenter
    {
        public static void Notify(string characterID, string superScript)
        {
            Sprite icon = null;
            string name = characterID;
            var table = ContentDatabaseHandler.GetTable<NPCInfoTable>();
            if (table != null && table.TryGetNPCInfo(characterID, out var field))
            {
                icon = field.NoteUICharacterImage;
                if (field.DefaultName != null && !field.DefaultName.IsEmpty)
                    name = field.DefaultName.GetLocalizedString();
            }

            global::TalviNex.NotificationCenter.Notify(NotificationPath.NoteRegistrationMessage, Priority.High,
                new EncyclopediaMessageFormat(icon, name, superScript, EncyclopediaSingleLineUI.FrameType.Normal));
        }
    }
}
