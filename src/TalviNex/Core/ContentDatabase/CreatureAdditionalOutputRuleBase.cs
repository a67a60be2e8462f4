/*
 * Base for rules that grant extra creature output depending on who requests it. The public
 * overloads take either an ingredient item or a creature id, resolve it to a CreatureInfo through
 * the encyclopedia, and pass it to the abstract per-creature IsMatch and
 * CalculateAdditionalOutputAmount that subclasses implement. When the creature cannot be resolved,
 * matching returns false and the amount is 0, so subclasses only ever receive resolved creatures.
 */
using Opsive.UltimateInventorySystem.Core;
using UnityEngine;

namespace TalviNex.Core.ContentDatabase
{
    /// <summary>
    /// 생물에 대한 추가 산출물을 처리하는 규칙의 기본 클래스입니다.
    /// </summary>
    public abstract class CreatureAdditionalOutputRuleBase : ICreatureAdditionalOutputRule
    {
        /// <summary>
        /// 생물 정보와 요청자 유형을 기반으로 매칭 여부를 판단하는 추상 메서드.
        /// </summary>
        protected abstract bool IsMatch(CreatureInfo creatureInfo, CreatureAdditionalOutputTableAsset.RequesterType requesterType);

        /// <summary>
        /// 생물 정보와 요청자 유형을 기반으로 추가 산출량을 계산하는 추상 메서드.
        /// </summary>
        protected abstract int CalculateAdditionalOutputAmount(CreatureInfo creatureInfo, CreatureAdditionalOutputTableAsset.RequesterType requesterType);

        public bool IsMatch(ItemDefinition ingredientItemDefinition, CreatureAdditionalOutputTableAsset.RequesterType requesterType)
        {
            if (!TalviNex.Encyclopedia.TryGetCreatureInfo(ingredientItemDefinition, out CreatureInfo creatureInfo))
            {
                return false;
            }

            return IsMatch(creatureInfo, requesterType);
        }

        /// <summary>
        /// Id-based overload for callers without an item definition; it resolves through the
        /// encyclopedia id lookup below rather than the item lookup.
        /// </summary>
        public bool IsMatch(string creatureID, CreatureAdditionalOutputTableAsset.RequesterType requesterType)
        {
            if (!TryGetCreatureInfo(creatureID, out CreatureInfo creatureInfo))
            {
                return false;
            }

            return IsMatch(creatureInfo, requesterType);
        }

        public int CalculateAdditionalOutputAmount(ItemDefinition ingredientItemDefinition, CreatureAdditionalOutputTableAsset.RequesterType requesterType)
        {
            if (!TalviNex.Encyclopedia.TryGetCreatureInfo(ingredientItemDefinition, out CreatureInfo creatureInfo))
            {
                return 0;
            }

            return CalculateAdditionalOutputAmount(creatureInfo, requesterType);
        }

        public int CalculateAdditionalOutputAmount(string creatureID, CreatureAdditionalOutputTableAsset.RequesterType requesterType)
        {
            if (!TryGetCreatureInfo(creatureID, out CreatureInfo creatureInfo))
            {
                return 0;
            }

            return CalculateAdditionalOutputAmount(creatureInfo, requesterType);
        }

        /// <summary>
        /// Succeeds only when the id is in the encyclopedia and its entry is a CreatureInfo; any
        /// other entry type leaves creatureInfo null and the result false.
        /// </summary>
        private bool TryGetCreatureInfo(string creatureID, out CreatureInfo creatureInfo)
        {
            creatureInfo = null;
            if (TalviNex.Encyclopedia.TryGetEncyclopediaInfo(creatureID, out EncyclopediaInfo encyclopediaInfo))
            {
                creatureInfo = encyclopediaInfo as CreatureInfo;
            }

            return creatureInfo;
        }
    }
}
