/*
 * Looks up the encyclopedia task tier for an entity ID and stores it in SaveAs before ending at
 * once. The ID comes either from an EntityKindIdentifier or from a plain string.
 */
using NodeCanvas.Framework;
using ParadoxNotion.Design;
using TalviNex.Creature;
using UnityEngine;

namespace TalviNex
{
    [Category("✫ TalviNex/Utility")]
    public class GetEncyclopediaObjectTier : ActionTask
    {
        public bool UseStringValue;

        /// <summary>
        /// The bool flag is matched as 0 for false and 1 for true, so only one of these two fields
        /// is shown at a time.
        /// </summary>
        [ShowIf(nameof(UseStringValue), 0)] public BBParameter<EntityKindIdentifier> Identifier;
        [ShowIf(nameof(UseStringValue), 1)] public BBParameter<string> IdentifierString;

        public BBParameter<int> SaveAs;
        
        private string GetId()
        {
            return UseStringValue ? IdentifierString.value : Identifier.value.ID;
        }

        protected override string info
        {
            get
            {
                // The summary shows the string's value, but for the identifier only the
                // parameter's name.
                string source = UseStringValue ? IdentifierString.value : Identifier.name;
                return $"<color=magenta>{SaveAs.name}</color> = Get Encyclopedia Object Tier ( {source} )";
            }
        }

        protected override void OnExecute()
        {
            SaveAs.value = Encyclopedia.GetTaskTier(GetId());
            EndAction();
        }
    }
}
