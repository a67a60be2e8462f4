#nullable enable

using System;
using System.Collections.Generic;
using System.Linq;
using Opsive.Shared.Inventory;
using Opsive.UltimateInventorySystem;
using Opsive.UltimateInventorySystem.Core;
using Opsive.UltimateInventorySystem.Exchange;
using Opsive.UltimateInventorySystem.UI.Views;
using TalviNex.Core.ContentDatabase;
using TalviNex.GridBuildingSystem;
using UnityEngine;

namespace TalviNex
{
    /// <summary>
    /// 조각 목록과 확률을 기반으로 건축 에셋을 판매하는 상점입니다.
    /// <para>
    /// 상점 인벤토리에 들어있는 <see cref="ItemDefinition"/>의 속성에 저장된 PropID를
    /// 이용해 SubCategoryGUID 속성을 가져와 상점의
    /// 건축 에셋 서브 카테고리 목록에 해당하는지 판독해 건축 에셋이 판매가능한지 여부를 판단합니다.
    /// </para>
    /// </summary>
    [Obsolete("이 컴포넌트는 사용하지 않습니다, 대신 RandomGridBuildingThemeCatalogDefinition을 사용하세요.")]
    public class RandomGridBuildingCatalogDefinition : DynamicCatalogDefinition
    {
        private const uint PROP_ITEM_CATEGORY_ID = 3370104515u;
        
        protected override bool CreateSession(out List<CatalogItem>? items, out ICatalogData? catalogData)
        {
            // NPC IDにあたるMerchantInfoを探します
            var merchantInfo = ContentDatabaseHandler.QueryUniqueKeyTable<MerchantInfo>((kvp) => { return kvp.Item1 == _npcID; }).FirstOrDefault();
            // Both out values must be assigned before returning false.
            if (merchantInfo == null)
            {
                items = null;
                catalogData = null;
                Debug.LogError($"[{nameof(RandomGridBuildingThemeCatalogDefinition)}] '{_npcID}'는 잘못된 NPC ID 입니다.");
                return false;
            }
            
            var propItemCategory = InventorySystemManager.GetItemCategory(PROP_ITEM_CATEGORY_ID);
            var itemList = InventorySystemManager.ItemDefinitionRegister.GetAll()
                .Where(x => propItemCategory.InherentlyContains(x.Category))
                .Where(x =>
                {
                    if (x.TryGetAttributeValue<string>("PropID", out var id) == false) return false;
                    if (PropDatabase.TryGet(id, out var prop) == false) return false;

                    var guid = prop.SubCategoryGUID;
                    // When CanAnyCategorySell is set, the sub-category list is ignored entirely.
                    return merchantInfo.CanAnyCategorySell || merchantInfo.SellableGridBuildingAssetCategories.Contains(guid);
                })
                .ToArray();

            var classificationDict = ContentDatabaseHandler.GetTable<GridBuildingInfoTableAsset>();
            // This counts the items per rarity. Those counts are the divisor that keeps
            // well-stocked rarities from being drawn more often than their ratio allows.
            var rarityFrequencyDict = itemList.GroupBy(x => classificationDict.GetThemeInfo(x.GetGridBuildingAsset()?.ThemeGuid).Rarity)
                .Select(x => (key: x.Key, count: x.Count()))
                .ToDictionary(x => x.key, x => x.count);

            // This is an upper bound. Fewer items are returned when too few candidates have
            // positive weight.
            var luckyCount = merchantInfo.MaxSellableGridBuildingAssetCount;
            var rarityRatioSum = classificationDict.ThemeRarityRatioSum;
            items = RandomGridBuildingCatalogUtility
                .ChooseRandom(itemList, item =>
                {
                    var asset = item.GetGridBuildingAsset();
                    // Items without a resolvable asset get weight 0, so they are never drawn.
                    if (asset == null) return 0;

                    var themeInfo = classificationDict.GetThemeInfo(asset.ThemeGuid);
                    // Each item's weight is its theme's rarity share split evenly among the items
                    // of that rarity. For example, with a ratio of 2, a ratio sum of 10 and 4
                    // items of that rarity, each item gets 0.05, and the rarity as a whole gets
                    // 0.2. The dictionary lookup always finds a key, because every item with an
                    // asset was grouped by this same rarity.
                    return themeInfo.RarityRatio / rarityRatioSum / rarityFrequencyDict[themeInfo.Rarity];
                }, luckyCount)
                .OrderBy(x => x.name, StringComparer.InvariantCulture)
                .Select(x => new CatalogItem(x, 1, new(), true))
                .ToList();

            catalogData = new DynamicCatalogData(items);

            return true;
        }
    }

    /// <summary>
    /// <see cref="RandomGridBuildingCatalogDefinition"/>에서 사용하는 확장 메소드 클래스
    /// </summary>
    internal static class RandomGridBuildingCatalogUtility
    {
        /// <summary>
        /// <see cref="ItemDefinition"/>에 저장된 <c>PropID</c> 속성에 일치하는 <see cref="IGridBuildingAsset"/>을 가져옵니다
        /// </summary>
        public static IGridBuildingAsset? GetGridBuildingAsset(this ItemDefinition self)
        {
            if (self.TryGetAttributeValue<string>("PropID", out var id) == false) return null;
            if (PropDatabase.TryGet(id, out var prop) == false) return null;

            return prop;
        }

        /// <summary>
        /// 쿼리에 해당하는 요소를 <paramref name="maximumSelectCount"/>만큼 무작위로 뽑습니다
        /// </summary>
        /// <param name="query">가져올 쿼리</param>
        /// <param name="maximumSelectCount">쿼리에서 최대로 뽑을 갯수</param>
        /// <param name="weightSelector">요소의 확률을 결정해주는 함수, null일 경우 모두 동일한 확률이 사용됩니다</param>
        public static IEnumerable<T> SelectRandom<T>(this IEnumerable<T> query, int maximumSelectCount, Func<T, float>? weightSelector = null)
        {
            // 무작위로 뽑는 알고리즘을 실행할 때 카운트가 줄어들기 때문에
            // 입력받은 컬렉션을 그대로 사용할 수 없고 복제본을 사용해줘야 됩니다.
            var queriedList = query.ToArray();
            weightSelector ??= item => 1f;

            // 확률 캐시를 미리 계산해둡니다
            _itemWeightCache.Clear();
            // Cache index i holds the weight of queriedList[i]. The two must stay aligned for the
            // cumulative scan below.
            _itemWeightCache.AddRange(queriedList.Select(weightSelector));

            // 최대 갯수는 컬렉션의 길이를 넘어가지 않도록 해줍니다
            maximumSelectCount = Mathf.Min(maximumSelectCount, queriedList.Length);
            // Each pass draws one item. The loop stops early once the remaining weight is 0 or
            // less.
            while (maximumSelectCount-- > 0)
            {
                var totalWeight = _itemWeightCache.Sum();
                // 가중치가 0 이하일 경우 랜덤으로 뽑기를 종료합니다
                if (totalWeight <= 0) yield break;

                // Random.value lies in [0, 1], so rand falls within [0, totalWeight].
                var rand = UnityEngine.Random.value * totalWeight;
                var sum = 0f;
                
                // This is a cumulative scan. An item is chosen with probability equal to its
                // weight over the current total.
                for (int i = 0; i < queriedList.Length; i++)
                {
                    sum += _itemWeightCache[i];
                    if (rand <= sum)
                    {
                        // 컬렉션에 i번째 요소를 추가합니다
                        yield return queriedList[i];

                        // 뽑힌 요소의 확률을 0으로 초기화합니다
                        _itemWeightCache[i] = 0;

                        // 이번 반복을 종료합니다
                        break;
                    }
                }
            }
        }

        private static List<float> _itemWeightCache = new List<float>();

        /// <summary>
        /// 어떤 컬렉션에서 확률에 따라 무작위로 아이템을 뽑습니다.
        /// </summary>
        /// <param name="list">확률을 적용하고 싶은 컬렉션</param>
        /// <param name="weightSelector">주어진 요소의 확률을 결정해주는 함수</param>
        /// <param name="iterationCount">최대 반복횟수</param>
        /// <returns>뽑힌 요소의 목록</returns>
        [Obsolete("이것 대신 SelectRandom을 대신 사용하세요.")]
        public static List<T> ChooseRandom<T>(IList<T> list, Func<T, float> weightSelector, int iterationCount)
        {
            List<T> resultList = new List<T>();

            // 무작위로 뽑는 알고리즘을 실행할 때 카운트가 줄어들기 때문에
            // 입력받은 컬렉션을 그대로 사용할 수 없고 복제본을 사용해줘야 됩니다.
            var weights = list.Select(weightSelector).ToArray();
            // The cap keeps the loop from running more passes than there are items.
            iterationCount = Mathf.Min(iterationCount, list.Count);
            while (iterationCount-- > 0)
            {
                // The total is recomputed every pass because chosen items have been zeroed.
                var totalWeight = weights.Sum();
                // 가중치가 0 이하일 경우 랜덤으로 뽑기를 종료합니다
                if (totalWeight <= 0) break;

                var rand = UnityEngine.Random.value * totalWeight;
                var sum = 0f;

                // Index i in weights and in list refer to the same element.
                for (int i = 0; i < list.Count; i++)
                {
                    sum += weights[i];
                    if (rand <= sum)
                    {
                        // 컬렉션에 i번째 요소를 추가합니다.
                        resultList.Add(list[i]);

                        // 뽑힌 요소의 확률을 0으로 초기화합니다.
                        weights[i] = 0;

                        // 이번 반복을 종료합니다.
                        break;
                    }
                }
            }

            return resultList;
        }
    }
}
