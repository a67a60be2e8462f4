/*
 * Thin wrappers, registered through LuaMethod attributes, that forward to Encyclopedia, plus two
 * methods that track which tier rewards of a page have been claimed. Each page with a reward keeps
 * one global integer whose bits mark the claimed tiers. GetFirstEncyclopediaPageID reads these
 * bits and SetEncyclopediaRewardReceived sets them, so a script can find an unclaimed reward,
 * grant it and then mark it.
 */
using System.Linq;
using Opsive.UltimateInventorySystem.Core;
using Opsive.UltimateInventorySystem.Crafting;
using static TalviNex.LuaUtility;
using UnityEngine;

namespace TalviNex
{
    using static Encyclopedia;
    
    /// <summary>
    /// Encyclopedia calls that game scripts can use.
    /// </summary>
    internal static class EncyclopediaLuaMethods
    {
        [LuaMethod("GetUnlockedCreatureCount")]
        private static int GetUnlockedCreatureCount()
        {
            return Encyclopedia.GetUnlockedCreatureCount();
        }
        
        [LuaMethod("UnlockRecipe")]
        private static void Unlock(string id)
        {
            Encyclopedia.Unlock(id);
        }

        /// <summary>
        /// 소모성 물약 레시피를 Unlock하고 count 개수만큼 조제 횟수를 추가합니다.
        /// </summary>
        [LuaMethod(null, "소모성 물약 레시피를 Unlock하고 count 개수만큼 조제 횟수를 추가합니다.")]
        private static void UnlockRecipeWithUseCount(string id, float count = 1)
        {
            // The count is truncated, so 2.9 adds 2 uses.
            Encyclopedia.UnlockRecipeWithUseCount(id, (int)count);
        }

        [LuaMethod("IsUnlockEncyclopedia")]
        private static bool IsUnlockEncyclopedia(string id)
        {
            return Encyclopedia.IsUnlocked(id);
        }
        
        [LuaMethod]
        private static string GetFirstEncyclopediaPageID(float targetTier)
        {
            // Scans the pages of every content in order and returns the first match's
            // DataIdentifier, or null when none matches.
            return Encyclopedia.ContentData.Contents
                .SelectMany(x => x.Pages)
                .FirstOrDefault(page =>
                {
                    if (page is not EncyclopediaInfo pageInfo)
                        return false;

                    // A non-positive variable ID means the page has no reward to track.
                    if (pageInfo.AchievementRewardReceived <= 0)
                        return false;

                    int tier = (int)targetTier;
                    // Tier 1 maps to bit 0, so tier 3 checks bit 2.
                    bool rewardExist = BitUtility.IsTrue(GlobalVariable.Get<int>(pageInfo.AchievementRewardReceived), tier - 1);
                    // Only the page's current tier is checked, so an unclaimed lower tier is not
                    // reported once the page has moved past it.
                    return pageInfo.Container.CurrentTier == tier && !rewardExist;
                }) is EncyclopediaInfo info ? info.DataIdentifier : default;
        }
        
        [LuaMethod]
        private static void SetEncyclopediaRewardReceived(string id, float targetTier)
        {
            var info = GetEncyclopediaInfo(id);
            if (info == null || info.AchievementRewardReceived <= 0)
                return;

            // Example: a stored value of 1 with tier 2 sets bit 1, giving 3. Unknown ids and pages
            // without a reward variable are ignored.
            var rewardData = BitUtility.True(GlobalVariable.Get<int>(info.AchievementRewardReceived), (int)targetTier - 1);
            GlobalVariable.Set(info.AchievementRewardReceived, rewardData);
        }
    }
}
