/*
 * Holds per-merchant trade offers keyed by a string ID and scores the items a player hands over
 * against them. Each offer names the item it gives, a formula that turns that item's intrinsic
 * value into a required score per item, an optional Lua condition for availability, and rules that
 * decide what each item given is worth. All EvaluateGiveScore overloads end in the ItemDefinition
 * version and multiply by the amount where one is known.
 */
using Opsive.UltimateInventorySystem.Core;
using Opsive.UltimateInventorySystem.Core.DataStructures;
using PixelCrushers.DialogueSystem;
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace TalviNex.Core.ContentDatabase
{
    [ContentTableAsset("")]
    public class MerchantItemTradingTableAsset : UniqueKeyContentTableBase<string, MerchantItemTradingTableAsset.Record>
    {
        private const int LABEL_WIDTH = 120;

        /// <summary>
        /// Null and empty IDs both count as the default key, so neither can name a real record.
        /// </summary>
        public override bool IsDefaultKey(string key)
        {
            return string.IsNullOrEmpty(key);
        }

        /// <summary>
        /// A null key hashes to 0 instead of throwing.
        /// </summary>
        public override int GetHashCodeFromKey(string key)
        {
            return key?.GetHashCode() ?? 0;
        }

        /// <summary>
        /// Looks the table up in the content database by this class's name, so the registered table
        /// name has to match it.
        /// </summary>
        public static MerchantItemTradingTableAsset Table => ContentDatabaseHandler.GetTable<MerchantItemTradingTableAsset>(nameof(MerchantItemTradingTableAsset));

        [Serializable]
        public class Record : ContentTableRecord<string>
        {
            [field: SerializeField]
            public override string ID { get; internal set; }
            [field: SerializeField]
            public List<TradeOfferInfo> Offers { get; private set; } = new();
        }

        [Serializable]
        public class TradeOfferInfo
        {
            [field: SerializeField]
            public ItemDefinition OfferingItem { get; internal set; }

            [SerializeField]
            public int RequireScorePerItem
            {
                get
                {
                    // The raw required score is the offering item's intrinsic value. It is 0 when
                    // the item or its category is missing or no intrinsic value is found.
                    if (!OfferingItem || !OfferingItem.Category || !IntrinsicValueEvaluator.TryGetIntrinsicValue(OfferingItem, out int intrinsicValue))
                        return 0;
                    return intrinsicValue;
                }
            }
            [field: SerializeField]
            public ItemTradingScoreFormula.Type TradeOfferScoreFormula { get; internal set; }

            public int EvaluatedRequireScorePerItem => ItemTradingScoreFormula.Evaluate(RequireScorePerItem, TradeOfferScoreFormula);

            [field: SerializeField]
            public string LuaCondition { get; internal set; }

            /// <summary>
            /// A blank condition makes the offer available. Otherwise the condition is evaluated
            /// through the Dialogue System's Lua each time this is read.
            /// </summary>
            public bool IsAvailable => string.IsNullOrWhiteSpace(LuaCondition) || Lua.IsTrue(LuaCondition);
            
            [field: SerializeField]
            public Rule[] Rules { get; internal set; }
            /// <summary>
            /// 해당 offer에게 아이템으로 점수를 얼마나 줄 수 있는지 평가합니다.
            /// </summary>
            public int EvaluateGiveScore(ItemAmount itemAmount)
            {
                // An amount with no item resolves to a null definition, which scores 0 whatever
                // the amount.
                return EvaluateGiveScore(itemAmount.Item?.ItemDefinition) * itemAmount.Amount;
            }
            /// <summary>
            /// 해당 offer에게 아이템으로 점수를 얼마나 줄 수 있는지 평가합니다.
            /// </summary>
            public int EvaluateGiveScore(ItemStack itemStack)
            {
                if (itemStack is null)
                    return 0;
                return EvaluateGiveScore(itemStack.Item) * itemStack.Amount;
            }
            /// <summary>
            /// 해당 offer에게 아이템으로 점수를 얼마나 줄 수 있는지 평가합니다.
            /// </summary>
            public int EvaluateGiveScore(Item item)
            {
                return EvaluateGiveScore(item?.ItemDefinition);
            }
            /// <summary>
            /// 해당 offer에게 아이템으로 점수를 얼마나 줄 수 있는지 평가합니다.
            /// </summary>
            public int EvaluateGiveScore(ItemDefinition itemDefinition)
            {
                // Items with no category or no intrinsic value score nothing, before any rule is
                // checked.
                if (!itemDefinition || !itemDefinition.Category || !IntrinsicValueEvaluator.TryGetIntrinsicValue(itemDefinition, out int intrinsicValue))
                    return 0;
                
                // 아이템 정의에 해당하는 Rule 존재 시 Rule의 ScoreFormula를 사용하여 평가
                foreach (var rule in Rules)
                {
                    // Explicit item matches are checked across every rule before any category
                    // match. So a rule that names the item beats an earlier rule that only covers
                    // its category. Example: with intrinsic value 50, rule 1 covering the category
                    // and rule 2 listing the item, rule 2's formula is applied to 50.
                    if (rule.ItemDefinitions.Contains(itemDefinition))
                        return ItemTradingScoreFormula.Evaluate(intrinsicValue, rule.ScoreFormula);
                }
                // 아이템 정의에 해당하는 Rule이 없을 시 아이템 카테고리에 해당하는 Rule 존재시 해당 Rule의 ScoreFormula를 사용하여 평가
                foreach (var rule in Rules)
                {
                    // Null category entries are skipped. The first rule with a category containing
                    // the item supplies the formula.
                    if (rule.ItemCategories.Any(category => category && category.InherentlyContains(itemDefinition, true)))
                        return ItemTradingScoreFormula.Evaluate(intrinsicValue, rule.ScoreFormula);
                }
                // An item matched by no rule adds no score.
                return 0;
            }
        }

        [Serializable]
        public class Rule
        {
            [field: SerializeField]
            public ItemTradingScoreFormula.Type ScoreFormula { get; internal set; }
            [field: SerializeField]
            public ItemCategory[] ItemCategories { get; private set; }
            [field: SerializeField]
            public ItemDefinition[] ItemDefinitions { get; private set; }
        }
    }
}
