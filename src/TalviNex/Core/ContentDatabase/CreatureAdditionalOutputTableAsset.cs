/*
 * Computes extra output amounts for creatures from a serialized, polymorphic list of rules. Each
 * static entry point fetches the table, walks the rules in array order, and returns the amount
 * from the first rule that matches the input and requester. When no rule matches, or the input is
 * missing, the result is 0.
 */
using Opsive.UltimateInventorySystem.Core;
using UnityEngine;

namespace TalviNex.Core.ContentDatabase
{
    [ContentTableAsset]
    public class CreatureAdditionalOutputTableAsset : ContentTableBase
    {
        /// <summary>
        /// None is the default zero value, which a field of this type holds if no requester is
        /// assigned.
        /// </summary>
        public enum RequesterType
        {
            None = 0,
            Incubator,
            Potion
        }
        
        #region SerializeFields

        [SerializeReference]
        private ICreatureAdditionalOutputRule[] _creatureAdditionalOutputRules;

        #endregion

        public static int CalculateAdditionalOutputAmount(ItemDefinition ingredientItemDefinition, RequesterType requesterType)
        {
            // Relies on the implicit bool conversion, so a null or destroyed definition returns 0
            // before any rule is consulted.
            if (!ingredientItemDefinition)
            {
                return 0;
            }
            
            foreach (var rule in Table._creatureAdditionalOutputRules)
            {
                // Array order matters: an earlier matching rule shadows every later one.
                if (rule.IsMatch(ingredientItemDefinition, requesterType))
                {
                    return rule.CalculateAdditionalOutputAmount(ingredientItemDefinition, requesterType);
                }
            }

            return 0;
        }

        public static int CalculateAdditionalOutputAmount(string creatureID, RequesterType requesterType)
        {
            // Null, empty or whitespace-only IDs are treated as no creature and return 0.
            if (string.IsNullOrWhiteSpace(creatureID))
            {
                return 0;
            }

            foreach (var rule in Table._creatureAdditionalOutputRules)
            {
                if (rule.IsMatch(creatureID, requesterType))
                {
                    return rule.CalculateAdditionalOutputAmount(creatureID, requesterType);
                }
            }

            return 0;
        }

        public static CreatureAdditionalOutputTableAsset Table =>
            ContentDatabaseHandler.GetTable<CreatureAdditionalOutputTableAsset>("CreatureAdditionalOutputTableAsset");
    }
}
