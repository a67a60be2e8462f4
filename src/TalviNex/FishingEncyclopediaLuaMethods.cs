/*
 * Two Lua-callable helpers drive encyclopedia reward delivery. The first scans fish records for a
 * reward whose catch goal is met but which is not yet received, and returns the reward item's name
 * or null. The second takes such a name and marks the matching reward as received. A script is
 * expected to ask for the name, hand out the item, then confirm with the same name.
 */
using System.Linq;
using TalviNex.Core;
using UnityEngine;

namespace TalviNex
{
    internal static class FishingEncyclopediaLuaMethods
    {
        [LuaMethod]
        private static string GetFirstFishingEncyclopediaRewardName()
        {
            // Entries whose record is null have no catch history and are skipped.
            var foundData = FishingRecordDataHandler.GetAllFishRecordData()
                .FirstOrDefault(data =>
                {
                    var (fishData, fishRecordData) = data;
                    
                    if (fishRecordData is null) return false;

                    return IsReceivableNormalReward(fishData, fishRecordData) ||
                           IsReceivableVariantReward(fishData, fishRecordData);
                });
            
            // The record null check below also covers the case where nothing matched and the found
            // element is the default.
            var (fishData, fishRecordData) = foundData;
            
            if (fishRecordData != null)
            {
                // Normal is checked before variant, so when both are ready the normal reward is
                // returned first and the variant one on a later call, after the first is marked.
                if (IsReceivableNormalReward(fishData, fishRecordData))
                {
                    return fishData.NormalRewardItem.name;
                }
                else if (IsReceivableVariantReward(fishData, fishRecordData))
                {
                    return fishData.VariantRewardItem.name;
                }
            }

            return null;
        }

        [LuaMethod]
        private static void SetFishingEncyclopediaRewardReceived(string rewardName)
        {
            var foundData = FishingRecordDataHandler.GetAllFishRecordData()
                .FirstOrDefault(data =>
                {
                    var (fishData, fishRecordData) = data;
                    
                    if (fishRecordData is null) return false;

                    // Both readiness and the reward's name must match, so the first fish whose
                    // ready reward carries this name is the one marked.
                    return IsReceivableNormalRewardName(fishData, fishRecordData, rewardName) ||
                           IsReceivableVariantRewardName(fishData, fishRecordData, rewardName);
                });
            
            var (fishData, fishRecordData) = foundData;

            if (fishRecordData != null)
            {
                // 일반 보상 수령 대기 중이라면
                if (IsReceivableNormalRewardName(fishData, fishRecordData, rewardName))
                {
                    // Setting the flag makes IsReceivableNormalReward false, so the same reward is
                    // never offered again by GetFirstFishingEncyclopediaRewardName.
                    fishRecordData.HasReceivedNormalReward = true;
                    Debug.Log($"[FishingEncyclopediaLuaMethods] {fishData.LocalizedName}의 {rewardName} 지급 확인 완료.");
                    return;
                }

                // 특수 개체 보상 수령 대기 중이라면
                if (IsReceivableVariantRewardName(fishData, fishRecordData, rewardName))
                {
                    fishRecordData.HasReceivedVariantReward = true;
                    Debug.Log($"[FishingEncyclopediaLuaMethods] {fishData.LocalizedName}의 {rewardName} 지급 확인 완료.");
                    return;
                }
            }

            Debug.Log($"[FishingEncyclopediaLuaMethods] {rewardName} 수령 조건을 만족한 경우가 존재하지 않음.");
        }
        
        private static bool IsReceivableNormalRewardName(IFishData fishData, FishRecordData fishRecordData, string rewardName)
        {
            return IsReceivableNormalReward(fishData, fishRecordData) &&
                   fishData.NormalRewardItem.name == rewardName;
        }
        
        private static bool IsReceivableVariantRewardName(IFishData fishData, FishRecordData fishRecordData, string rewardName)
        {
            return IsReceivableVariantReward(fishData, fishRecordData) &&
                   fishData.VariantRewardItem.name == rewardName;
        }

        private static bool IsReceivableNormalReward(IFishData fishData, FishRecordData fishRecordData)
        {
            // E.g. goal 5: ready once 5 normal fish are caught and stays ready until marked
            // received; a goal of 0 is ready at once.
            return fishRecordData.NormalCatchCount >= fishData.NormalGoalScore &&
                   !fishRecordData.HasReceivedNormalReward;
        }
        
        private static bool IsReceivableVariantReward(IFishData fishData, FishRecordData fishRecordData)
        {
            return fishRecordData.VariantCatchCount >= fishData.VariantGoalScore &&
                   !fishRecordData.HasReceivedVariantReward;
        }
    }
}
