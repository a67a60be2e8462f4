using static TalviNex.GlobalVariable;
using Opsive.UltimateInventorySystem.Core;
using Opsive.UltimateInventorySystem.Exchange;
using TalviNex.Core.ContentDatabase;
using TalviNex.Core.ContentDatabase.Workbench;
using TalviNex.GridBuildingSystem;
using TalviNex.LevelTheme;
using System;
using System.Collections.Generic;
using System.Linq;
using Encyclopedia = TalviNex.Encyclopedia;
using UnityEngine;
using UnityEngine.Serialization;

namespace TalviNex
{
    /// <summary>
    /// Builds a merchant session by picking themes weighted by rarity, then one variant per source
    /// key for each picked theme, then items the player's unlock level permits.
    /// </summary>
    public class RandomGridBuildingThemeCatalogDefinition : DynamicCatalogDefinition, ISerializationCallbackReceiver
    {
        /// <summary>
        /// Same category ID as the one used by RandomItemPoolGridBuildingCatalogDefinition; both
        /// must change together.
        /// </summary>
        private const uint PROP_ITEM_CATEGORY_ID = 3370104515u; 
        
        [field: SerializeField]
        // 반드시 초기화할 것.
        [field: HideInInspector]
        public List<string> ThemeGUIDs { get; private set; } = new List<string>();
        
        [field: SerializeField]
        [field: GlobalVariableSelector(GlobalVariableData.Type.Int)]
        public int ThemePickCountGlobalVariableID { get; private set; }
        
        [field: SerializeField]
        [field: GlobalVariableSelector(GlobalVariableData.Type.Int)]
        public int ItemPickCountGlobalVariableID { get; private set; }
        
        [field: SerializeField] public int InitialItemAmount { get; private set; } = 2;
        
        // 반드시 초기화할 것.
        [field: SerializeField]
        [field: HideInInspector]
        public List<string> DisallowedSubCategoryGUIDs { get; private set; } = new List<string>();
        
        /// <summary>
        /// Reset at the start of each session; read by the item query while it runs, so it must be
        /// filled before the query is enumerated.
        /// </summary>
        private List<string> _selectedThemeGUIDs = new List<string>();
        // 선택된 주제테마의 사용할 색상 리폼 키(변종 리폼 키)
        private Dictionary<string, string> _selectedThemeColorVariationKeys = new Dictionary<string, string>();

        /// <summary>
        /// Number of listed themes per rarity, used to split a rarity's weight evenly among its
        /// themes.
        /// </summary>
        private Dictionary<GridBuildingThemeRarity, int> _themeCountByRarities = new Dictionary<GridBuildingThemeRarity, int>();

        private const float COLOR_PICK_PROBABILITY = 0.5f;
        
        /// <summary>
        /// <see cref="ThemePickCountGlobalVariableID"/>의 값이 존재할 경우 그 값을 반환하고,
        /// 그 외엔 <see cref="ThemeGUIDs"/>의 <see cref="List{T}.Count"/>를 반환함.
        /// </summary>
        /// <remarks>
        /// 이 속성은 읽기 전용 속성으로, 변수값을 가져오는 시간이 조회할 때마다 소요됨.
        /// </remarks>
        public int ThemePickCount => ThemePickCountGlobalVariableID is not 0 ? ThemePickCountGlobalVariableID.Get<int>() : ThemeGUIDs.Count;
        
        
        protected override bool CreateSession(out List<CatalogItem> items, out ICatalogData catalogData)
        {
            // 상인 정보를 테이블에서 가져오기
            var merchantInfo = ContentDatabaseHandler.QueryUniqueKeyTable<MerchantInfo>(kvp => kvp.Item1 == _npcID)
                .FirstOrDefault();
            if (merchantInfo is null)
            {
                items = null;
                catalogData = null;
                Debug.LogError("[" + nameof(RandomGridBuildingThemeCatalogDefinition) + "] " +
                               "'" + _npcID + "'는 잘못된 NPC ID 입니다.");
                return false;
            }
            
            // 동네 설치물 아이템 분류 가져오기
            var propItemCategory = InventorySystemManager.GetItemCategory(PROP_ITEM_CATEGORY_ID);
            
            // 그리드 건축물에 대한 정보가 담긴 테이블 에셋 가져오기
            var table = ContentDatabaseHandler.GetTable<GridBuildingInfoTableAsset>();
            
            // Example weight: ratio 30 out of a sum of 100, shared by 3 themes of that rarity,
            // gives 0.1 for each theme.
            var themeRarityRatioSum = table.ThemeRarityRatioSum;
            // Deferred query; it is enumerated once by the grouping and again by SelectRandom,
            // calling GetThemeInfo each time.
            var themeInfos = ThemeGUIDs.Select(guid => table.GetThemeInfo(guid));
            
            // _themeCountByRarities 초기화
            _themeCountByRarities.Clear();
            
            // 테마 정보들을 희귀도를 기준으로 그룹화
            var themeGroupedByRarity = themeInfos.GroupBy(theme => theme.Rarity);
            foreach (var themeGroup in themeGroupedByRarity)
                _themeCountByRarities[themeGroup.Key] = themeGroup.Count();

            // 정해진 개수만큼 주제 테마 GUID 고르기
            _selectedThemeGUIDs.Clear();
            // 랜덤하게 선택하기
            _selectedThemeGUIDs.AddRange(
                RandomGridBuildingCatalogUtility.SelectRandom(themeInfos, ThemePickCount, theme => theme.RarityRatio / themeRarityRatioSum / _themeCountByRarities[theme.Rarity]).Select(theme => theme.GUID)
            );
            
            // 색상 리폼 정보 가져오기. colorTable.GetColumns(Prop_ID) -> 해당 동네 설치물에 대한 리폼 분류
            var colorTable = ContentDatabaseHandler.GetTable<GridBuildingColorReformTableAsset>();

            // Counts how many encyclopedia reform goals are met, from 0 to 2, and raises the
            // allowed display level.
            var witchCraftingToolUnlockLevel = 0;
            
            // WitchsPlayGround 마법풀 해금 여부 조건 확인
            var workbenchTable = ContentDatabaseHandler.GetTable<WorkbenchTableAsset>();
            
            // 판매 가능한 그리드 건축물 서브 파츠 분류 GUID
            var sellableCategories = merchantInfo.SellableGridBuildingAssetCategories.Except(DisallowedSubCategoryGUIDs);
            
            const float criteriaThresholdRatio = 0.2f;
            // Progress is a ratio from 0 to 1; at 20% or more, one unlock level is added.
            var seedDictProgress = Encyclopedia.GetThemeProgress(LevelThemeType.SeedPresent, Encyclopedia.DataType.Reform) / Encyclopedia.GetThemeProgressTotal(LevelThemeType.SeedPresent, Encyclopedia.DataType.Reform);
            var witchJellyLakeProgress = Encyclopedia.GetThemeProgress(LevelThemeType.WitchJellyLake, Encyclopedia.DataType.Reform) / Encyclopedia.GetThemeProgressTotal(LevelThemeType.WitchJellyLake, Encyclopedia.DataType.Reform);
            
            // 씨앗선물 도감 리폼을 20% 해금할 경우
            // 위치 젤리 호수 도감 리폼을 20% 해금할 경우
            if (seedDictProgress >= criteriaThresholdRatio)
            {
                witchCraftingToolUnlockLevel++;
            }
            if (witchJellyLakeProgress >= criteriaThresholdRatio)
            {
                witchCraftingToolUnlockLevel++;
            }

            // _selectedThemeColorVariationKey 초기화
            _selectedThemeColorVariationKeys.Clear();
            var props = InventorySystemManager.ItemDefinitionRegister.GetAll()
                // 동네 설치물 분류인지 먼저 필터링
                .Where(item => propItemCategory.InherentlyContains(item.Category, true))
                .Select(item => (item, asset: RandomGridBuildingCatalogUtility.GetGridBuildingAsset(item)))
                .Where(tuple =>
                {
                    // Uses Unity's object truthiness so destroyed assets are also dropped, not
                    // only null ones.
                    if (!(tuple.asset as UnityEngine.Object)) return false;
                    
                    var (item, asset) = tuple;
                    
                    // 이 조건을 반드시 충족할 것
                    if (!_selectedThemeGUIDs.Contains(asset.ThemeGuid)) return false;
                    
                    // 설치물의 서브 파츠 GUID와 상점이 판매가능하나 검토
                    return sellableCategories.Contains(asset.SubCategoryGUID);
                })
                .Select(tuple =>
                {
                    var (item, asset) = tuple;
                    var themeGUID = asset.ThemeGuid;

                    // 설치물 색상 리폼 분류가 존재하는가?
                    bool isRareReform = colorTable.GetColumns(item.ID) is not null;

                    var sourceKeyColumn = colorTable.GetSourceKeyColumns(item.ID);
                    // Decided only once per theme, on the first colorable item met, so every item
                    // of a theme shares one outcome.
                    if (isRareReform && _selectedThemeColorVariationKeys.ContainsKey(themeGUID) is false)
                    {
                        // 50% of the time the theme keeps its default color, stored as a null key.
                        if (UnityEngine.Random.value < COLOR_PICK_PROBABILITY)
                        {
                            // selectedColors 가져오기
                            var selectedColors = sourceKeyColumn.ColorVariationInfos;
                            _selectedThemeColorVariationKeys[themeGUID] = selectedColors.ElementAt(UnityEngine.Random.Range(0, selectedColors.Count())).ColorVariationKey;
                        }
                        else
                        {
                            // Stores null to mark that the theme is decided; this blocks another
                            // roll for the same theme.
                            _selectedThemeColorVariationKeys[themeGUID] = null;
                        }
                    }

                    // Items with no source key row group by their own ID, so each one stays its
                    // own group.
                    return (item, themeGUID, key: (uint)(sourceKeyColumn is not null ? sourceKeyColumn.Key : item.ID), colorVariationKey: sourceKeyColumn?.ColorVariationInfos?.FirstOrDefault(info => info.VariationItemKey == item.ID)?.ColorVariationKey);
                })
                .GroupBy(tuple => tuple.themeGUID)
                .SelectMany(group =>
                {
                    // A missing entry leaves the key null, which matches items that have no color
                    // variation key.
                    _selectedThemeColorVariationKeys.TryGetValue(group.Key, out var colorVariationKey);
                    // Keeps one item per source key, the one with the chosen variant, else the one
                    // with the default color (no variation key); a group with neither is left out.
                    return group.GroupBy(tuple => tuple.key).Select(e => e.FirstOrDefault(tuple => tuple.colorVariationKey == colorVariationKey).item ?? e.FirstOrDefault(tuple => tuple.colorVariationKey == null).item).Where(item => item != null);
                })
                // 마법풀 해금 레벨 조건 충족하나 검토
                .Where(prop =>
                {
                    if (prop.TryGetAttributeValue("PropID", out string propID, true) is true
                        && workbenchTable.TryGetStats(propID, out var stats))
                    {
                        // With 0 to 2 goals met, items up to display level 1 to 3 are kept; items
                        // with no workbench stats always pass.
                        var unlockThresholdLevel = 1 + witchCraftingToolUnlockLevel;
                        if (stats.StatsMetadata.DisplayLevel > unlockThresholdLevel)
                        {
                            return false;
                        }
                    }

                    return true;
                })
                .ToArray();
            
            // 판매 개수 조건에 부합하는 지 확인
            var count = ItemPickCountGlobalVariableID == 0 ? props.Count() : ItemPickCountGlobalVariableID.Get<int>();
            
                
            // 판매할 항목 만들기
            items = RandomGridBuildingCatalogUtility.SelectRandom(props, count, null)// 판매 가능한 동네 설치물 중에 랜덤하게 골라옴
                .OrderBy(itemDefinition => itemDefinition.name, StringComparer.InvariantCulture)
                .Select(itemDefinition => new CatalogItem(itemDefinition, InitialItemAmount))
                .ToList();
            catalogData = new DynamicCatalogData(items);
            return true;
        }

        void ISerializationCallbackReceiver.OnAfterDeserialize()
        {

        }

        void ISerializationCallbackReceiver.OnBeforeSerialize()
        {
        }
    }
}
