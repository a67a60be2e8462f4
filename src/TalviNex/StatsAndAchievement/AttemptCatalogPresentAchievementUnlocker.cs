/*
 * Unlocks the catalog-present achievement once the Dialogue System reports that one entry of one
 * conversation has been displayed.
 */
using PixelCrushers.DialogueSystem;
using UnityEngine;

namespace TalviNex.StatsAndAchievement
{
    public class AttemptCatalogPresentAchievementUnlocker : IAchievementsUnlocker
    {
        private const int CHECK_CONVERSATION_ID = 63300;
        private const int CHECK_CONVERSATION_NODE_ID = 1;

        public void Unlock(StatsAndAchievementManager manager)
        {
            var status = PixelCrushers.DialogueSystem.DialogueLua.GetSimStatus(CHECK_CONVERSATION_ID, CHECK_CONVERSATION_NODE_ID);

            // Any other status leaves the achievement locked, and a later call checks it again.
            if (status == "WasDisplayed")
            {
                manager.UnlockAchievement("ACH_ATTEMPT_CATALOG_PRESENT");
            }
        }
    }
}
