/*
 * Adds up estimate time offsets for a crafting recipe from a serialized array of polymorphic
 * rules, held by the table asset that ContentDatabaseHandler returns by type name.
 */
using UnityEngine;
using TalviNex.Time;
using Opsive.UltimateInventorySystem.Crafting;

namespace TalviNex.Core.ContentDatabase
{
    [ContentTableAsset("")]
    public class IncubatorEstimateTimeOffsetTableAsset : ContentTableBase
    {
        [SerializeReference]
        private IIncubatorEstimateTimeOffsetRule[] _incubatorEstimateTimeOffsetRules;

        public static GameTime CalculateEstimateTimeOffset(CraftingRecipe craftingRecipe)
        {
            // A null or destroyed recipe gives a zero offset without touching the rules.
            if (!craftingRecipe)
            {
                return GameTime.Zero;
            }

            var estimateTimeOffset = GameTime.Zero;

            // Every matching rule contributes, so two matching rules returning offsets a and b
            // give a + b.
            foreach (var rule in Table._incubatorEstimateTimeOffsetRules)
            {
                if (rule.IsMatch(craftingRecipe))
                {
                    estimateTimeOffset += rule.CalculateEstimateTimeOffset(craftingRecipe);
                }
            }

            return estimateTimeOffset;
        }

        public static IncubatorEstimateTimeOffsetTableAsset Table => ContentDatabaseHandler.GetTable<IncubatorEstimateTimeOffsetTableAsset>(nameof(IncubatorEstimateTimeOffsetTableAsset));
    }
}
