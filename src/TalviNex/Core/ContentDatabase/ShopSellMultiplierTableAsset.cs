/*
 * Supplies a sale price multiplier for a character and an item, keyed by actor name. GetMultiplier
 * finds the actor's record, which checks its item-definition entries before its category entries
 * and returns the first match. With no record or no match, the table's default multiplier is used.
 */
using Opsive.UltimateInventorySystem.Core;
using System;
using UnityEngine;

namespace TalviNex.Core.ContentDatabase
{
    [ContentTableAsset("")]
    public class ShopSellMultiplierTableAsset : UniqueKeyContentTableBase<string, ShopSellMultiplierTableAsset.ShopSellMultiplierRecord>
    {
        /// <summary>
        /// 캐릭터 이름과 판매하는 아이템 기준으로 판매 가격 배수를 반환
        /// </summary>
        /// <param name="actorName"></param>
        /// <param name="item"></param>
        /// <returns></returns>
        public static float GetMultiplier(string actorName, Item item)
        {
            // Table is fetched from ContentDatabaseHandler on each access, here and again for the
            // fallback below.
            if (Table.TryGetRecord(actorName, out var record))
            {
                if (record.TryGetMultiplier(item, out var multiplier))
                {
                    return multiplier;
                }
            }
            
            // Also reached when the actor has a record but none of its entries match the item.
            return Table._defaultSaleMultiplier;
        }
        
        /// <summary>
        /// 판매 가격 배수 테이블 접근자
        /// </summary>
        public static ShopSellMultiplierTableAsset Table
        {
            get
            {
                // The table is requested under its class name as the lookup key.
                return ContentDatabaseHandler.GetTable<ShopSellMultiplierTableAsset>(nameof(ShopSellMultiplierTableAsset));
            }
        }
        
        [SerializeField] private float _defaultSaleMultiplier;

        /// <inheritdoc/>
        public override bool IsDefaultKey(string key)
        {
            // Null or empty actor names count as the default key.
            return string.IsNullOrEmpty(key);
        }

        /// <inheritdoc/>
        public override int GetHashCodeFromKey(string key)
        {
            // A null key hashes to 0 instead of throwing.
            return key?.GetHashCode() ?? 0;
        }
        
        /// <summary>
        /// NPC 캐릭터별 판매 가격 배수 테이블
        /// </summary>
        [Serializable]
        public class ShopSellMultiplierRecord : ContentTableRecord<string>
        {
            [SerializeField] private string _id;
            [SerializeField] private ItemDefinitionMultiplierInfo[] _itemDefinitionMultiplierInfos;
            [SerializeField] private ItemCategoryMultiplierInfo[] _itemCategoryMultiplierInfos;

            /// <inheritdoc/>
            public override string ID
            {
                get => _id;
                internal set => _id = value;
            }
            
            /// <summary>
            /// 아이템 정의로 판매 배수를 반환
            /// </summary>
            /// <param name="item">아이템 정의</param>
            /// <param name="sellMultiplier">판매 배수</param>
            /// <returns></returns>
            public bool TryGetMultiplier(Item item, out float sellMultiplier)
            {
                // Definition entries are checked first. An item matched by both a definition entry
                // of 0.5 and a category entry of 0.8 therefore gets 0.5, whatever order the arrays
                // are in.
                foreach (var info in _itemDefinitionMultiplierInfos)
                {
                    if (info.TryGetMultiplier(item, out sellMultiplier))
                    {
                        return true;
                    }
                }
                
                foreach (var info in _itemCategoryMultiplierInfos)
                {
                    if (info.TryGetMultiplier(item, out sellMultiplier))
                    {
                        return true;
                    }
                }
                
                // Reset because the info methods write their multiplier even when they do not
                // match.
                sellMultiplier = 0f;
                return false;
            }
            
            [Serializable]
            private class ItemDefinitionMultiplierInfo
            {
                [SerializeField] private ItemDefinition _itemDefinition;
                [SerializeField] private float _multiplier;

                internal bool TryGetMultiplier(Item item, out float multiplier)
                {
                    // The multiplier is assigned before the match test; callers must use it only
                    // when this returns true.
                    multiplier = _multiplier;
                    return _itemDefinition.InherentlyContains(item);
                }
            }
            
            [Serializable]
            private class ItemCategoryMultiplierInfo
            {
                [SerializeField] private ItemCategory _itemCategory;
                [SerializeField] private float _multiplier;

                internal bool TryGetMultiplier(Item item, out float multiplier)
                {
                    multiplier = _multiplier;
                    return _itemCategory.InherentlyContains(item);
                }
            }
        }
    }
}
