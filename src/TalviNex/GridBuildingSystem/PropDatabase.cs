/*
 * Static registry of every grid-building asset keyed by ID, with separate lists for props and
 * grid-space materials, plus the addressable loaders that sprites and prefabs are fetched from.
 * Before the first scene loads, it synchronously loads all assets labelled GridBuildingProp and
 * fills the registry; the internal Initialize overload can refill it from any asset set. TryGet
 * lookups work by ID or by an item definition's PropID attribute, and they succeed only when the
 * stored asset is of the requested type.
 */
using TalviNex.Core.Addressable;
using Opsive.UltimateInventorySystem.Core;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.AddressableAssets;
using UnityEngine.ResourceManagement.AsyncOperations;
using System.Diagnostics;
using UnityEngine.SceneManagement;
using Debug = UnityEngine.Debug;

namespace TalviNex.GridBuildingSystem
{
    public static class PropDatabase
    {
        public const string PROP_ADDRESSABLE_LABEL_NAME = "GridBuildingProp";
        public const string PROP_ADDRESSABLE_GROUP_NAME = "GridBuildingProps";
        
        /// <summary>
        /// Holds the last asset registered for each ID; AllGridBuildingAssets exposes its live
        /// value collection.
        /// </summary>
        private static readonly Dictionary<string, IGridBuildingAsset> _gridBuildingAssets = new();
        private static readonly List<PropData> _allPropData = new();
        private static readonly List<GridSpaceMaterial> _allGridSpaceMaterial = new();

        public static IReadOnlyCollection<IGridBuildingAsset> AllGridBuildingAssets => _gridBuildingAssets.Values;
        public static IReadOnlyCollection<PropData> AllPropData => _allPropData;
        public static IReadOnlyCollection<GridSpaceMaterial> AllGridSpaceMaterial => _allGridSpaceMaterial;


        /// <summary>
        /// Shared by PropTileData, GridSpaceMaterial and ThumbnailData to fetch sprites by address.
        /// </summary>
        public static readonly AddressableLoader<Sprite> SpriteLoader = new AddressableLoader<Sprite>("꾸미기 스프라이트 로더");
        public static readonly AddressableLoader<GameObject> PropPrefabLoader = new AddressableLoader<GameObject>("꾸미기 프롭 프리펩 로더");

        [RuntimeInitializeOnLoadMethod(RuntimeInitializeLoadType.BeforeSceneLoad)]
        private static void Initialize()
        {
            var stopWatch = Stopwatch.StartNew();
            
            var handle = Addressables.LoadAssetsAsync<GridBuildingAsset>(PROP_ADDRESSABLE_LABEL_NAME, null);
            // Blocks until loading completes so the registry is filled before any scene loads.
            handle.WaitForCompletion();
            
            Initialize(handle.Result);
            
            stopWatch.Stop();
            Debug.Log($"[{nameof(PropDatabase)}] 런타임 환경에서 로드 완료 ({_gridBuildingAssets.Count}개, {stopWatch.ElapsedMilliseconds}ms)");
        }

        internal static void Initialize(IEnumerable<GridBuildingAsset> assets)
        {
            // Releasing caches and clearing come first, so re-initializing starts from an empty
            // registry instead of merging.
            ReleaseAllAddressableCaches();
            
            _gridBuildingAssets.Clear();
            _allPropData.Clear();
            _allGridSpaceMaterial.Clear();
            
            foreach (var asset in assets)
            {
                // Unity's boolean check skips null and destroyed entries.
                if (!asset)
                    continue;

                // A duplicate ID only warns: the later asset replaces the earlier one in the
                // dictionary, yet both stay in the typed lists.
                if(_gridBuildingAssets.ContainsKey(asset.ID))
                    Debug.LogWarning($"[{nameof(PropDatabase)}] 중복된 id를 가진 {nameof(IGridBuildingAsset)} 에셋이 있습니다! ({asset.ID})");
                
                _gridBuildingAssets[asset.ID] = asset;
                
                // Assets of any other subclass are kept only in the dictionary.
                if (asset is PropData prop)
                {
                    _allPropData.Add(prop);
                    continue;
                }
                if (asset is GridSpaceMaterial spaceMaterial)
                {
                    _allGridSpaceMaterial.Add(spaceMaterial);
                    continue;
                }
            }
        }

        /// <summary>
        /// Also runs at the start of every Initialize.
        /// </summary>
        public static void ReleaseAllAddressableCaches()
        {
            SpriteLoader.ReleaseAllCaches();
            PropPrefabLoader.ReleaseAllCaches();
            
            Debug.Log($"[{nameof(PropDatabase)}] 어드레서블 리소스 모두 정리 됨.");
        }

        /// <summary>
        /// Fails with default when the ID is absent or the stored asset is not a T, for example
        /// when asking for PropData with a GridSpaceMaterial's ID.
        /// </summary>
        public static bool TryGet<T>(string id, out T data) where T : IGridBuildingAsset
        {
            if (_gridBuildingAssets.TryGetValue(id, out var asset) && asset is T t)
            {
                data = t;
                return true;
            }
            data = default;
            return false;
        }
        
        public static bool TryGet(string id, out IGridBuildingAsset asset)
            => TryGet<IGridBuildingAsset>(id, out asset);

        /// <summary>
        /// Reads the item's PropID string attribute and looks it up by ID; fails when that
        /// attribute value cannot be read.
        /// </summary>
        public static bool TryGet<T>(ItemDefinition itemDefinition, out T asset) where T : IGridBuildingAsset
        {
            if (itemDefinition.TryGetAttributeValue("PropID", out string id, true) == false)
            {
                asset = default;
                return false;
            }
            
            return TryGet(id, out asset);
        }

        public static bool TryGet(ItemDefinition itemDefinition, out IGridBuildingAsset asset)
            => TryGet<IGridBuildingAsset>(itemDefinition, out asset);
        
        public static bool Contains(string id)
            => _gridBuildingAssets.ContainsKey(id);
    }
}
