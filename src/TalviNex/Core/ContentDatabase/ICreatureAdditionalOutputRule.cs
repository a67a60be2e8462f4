/*
 * A rule contract for extra output amounts, matched either by an ingredient item definition or by
 * a creature ID string, together with a requester type. Callers pair each IsMatch overload with
 * the CalculateAdditionalOutputAmount overload that takes the same key.
 */
using Opsive.UltimateInventorySystem.Core;
using Opsive.UltimateInventorySystem.Crafting;
using UnityEngine;

namespace TalviNex.Core.ContentDatabase
{
    public interface ICreatureAdditionalOutputRule
    {
        bool IsMatch(
            ItemDefinition ingredientItemDefinition,
            CreatureAdditionalOutputTableAsset.RequesterType requesterType
        );
        bool IsMatch(string creatureID, CreatureAdditionalOutputTableAsset.RequesterType requesterType);
        int CalculateAdditionalOutputAmount(
            ItemDefinition ingredientItemDefinition,
            CreatureAdditionalOutputTableAsset.RequesterType requesterType
        );
        int CalculateAdditionalOutputAmount(
            string creatureID, 
            CreatureAdditionalOutputTableAsset.RequesterType requesterType
        );
    }
}
