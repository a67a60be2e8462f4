/*
 * Grants a fixed extra output on incubator requests for creatures that are not potion creatures
 * and pass the encyclopedia's A-tier check.
 */
using Opsive.UltimateInventorySystem.Core;
using UnityEngine;

namespace TalviNex.Core.ContentDatabase
{
    /// <summary>
    /// 인큐베이터의 추가적인 생물 산출물 규칙입니다.
    /// </summary>
    [System.Serializable]
    public class IncubatorAdditionalOutputRule : CreatureAdditionalOutputRuleBase
    {
        /// <summary>
        /// Returned unchanged for every matching creature; it does not depend on the creature or
        /// requester.
        /// </summary>
        [SerializeField]
        private int _aTierAdditionalOutputAmount;

        protected override bool IsMatch(CreatureInfo creatureInfo, CreatureAdditionalOutputTableAsset.RequesterType requesterType)
        {
            if (requesterType != CreatureAdditionalOutputTableAsset.RequesterType.Incubator)
            {
                return false;
            }

            if (creatureInfo.IsPotionCreature)
            {
                return false;
            }

            return TalviNex.Encyclopedia.IsATierQualified(creatureInfo.DataIdentifier);
        }

        protected override int CalculateAdditionalOutputAmount(CreatureInfo creatureInfo, CreatureAdditionalOutputTableAsset.RequesterType requesterType)
        {
            return _aTierAdditionalOutputAmount;
        }
    }
}
