/*
 * Dresses a fish port prop from the fish data tied to its PropObject: it sets the fish sprite,
 * plus background and foreground sprite sets chosen by that fish's level theme. Start caches the
 * PropObject and two random frame offsets, then calls ApplyVisuals, which finds the matching
 * FishDataAsset; OnValidate runs the same path in the editor. Update then animates both sprite
 * selectors every frame from those offsets. When there is no PropObject or no matching fish entry,
 * green forest sprites and the fallback fish sprite are shown.
 */
using System.Linq;
using NaughtyAttributes;
using TalviNex.Core.ContentDatabase;
using TalviNex.Core.DataAsset;
using TalviNex.GridBuildingSystem;
using UnityEngine;

namespace TalviNex.ContentFeatures.GridBuildingExtensions
{
    /// <summary>
    /// 물고기 포트 특수 건물을 나타내는 클래스입니다.
    /// </summary>
    [ExecuteAlways]
    [RequireComponent(typeof(PropObject))]
    public class GridBuildingFishPortProp : MonoBehaviour
    {
        /// <summary>
        /// Cached in Start and null until then, so an ApplyVisuals call made before Start (for
        /// example from OnValidate) shows the default visuals.
        /// </summary>
        private PropObject _propObject;

        [SerializeField]
        [Label("배경 IndexedSpriteSelector")]
        private IndexedSpriteSelector _backgroundIndexedSpriteSelector;

        [SerializeField]
        [Label("물고기 스프라이트 렌더러")]
        private SpriteRenderer _fishRenderer;

        [SerializeField]
        [Label("근경 IndexedSpriteSelector")]
        private IndexedSpriteSelector _foregroundIndexedSpriteSelector;

        [SerializeField]
        [Label("초록숲 배경 에셋")]
        private IndexedSpritesAsset _greenForest_BackgroundIndexedSprites;

        [SerializeField]
        [Label("구름 계곡 배경 에셋")]
        private IndexedSpritesAsset _rainbowForest_BackgroundIndexedSprites;

        [SerializeField]
        [Label("별바다동굴 배경 에셋")]
        private IndexedSpritesAsset _starSeaCave_BackgroundIndexedSprites;

        [SerializeField]
        [Label("초록숲 근경 에셋")]
        private IndexedSpritesAsset _greenForest_ForegroundIndexedSprites;

        [SerializeField]
        [Label("구름 계곡 근경 에셋")]
        private IndexedSpritesAsset _rainbowForest_ForegroundIndexedSprites;

        [SerializeField]
        [Label("별바다동굴 근경 에셋")]
        private IndexedSpritesAsset _starSeaCave_ForegroundIndexedSprites;

        [SerializeField]
        [Label("기본 폴백 물고기 스프라이트")]
        private Sprite _defaultFallbackFishSprite;

        /// <summary>
        /// Entry found by ApplyVisuals; it is cleared when there is no PropObject and stays null
        /// when no table entry matches.
        /// </summary>
        private FishDataAsset _fishData;
        /// <summary>
        /// Picked once in Start in the range 0 to 99 and added to the time-based frame index in
        /// Update, so separately placed ports usually start on different frames.
        /// </summary>
        private int _randomSeedBackgroundIndex;
        private int _randomSeedForegroundIndex;

        /// <summary>
        /// Created on first use and reused by later ApplyVisuals calls to pass a per-renderer
        /// _RandomSeed value to the fish material.
        /// </summary>
        private MaterialPropertyBlock _fishRendererMaterialPropertyBlock;

        private void OnValidate()
        {
            ApplyVisuals();
        }

        private void Start()
        {
            _randomSeedBackgroundIndex = Random.Range(0, 100);
            _randomSeedForegroundIndex = Random.Range(0, 100);

            // Must run before ApplyVisuals, which needs the PropObject's PropId to find the fish
            // entry.
            _propObject = GetComponent<PropObject>();
            ApplyVisuals();
        }

        /// <summary>
        /// 기본 시각적 효과를 적용합니다. 물고기 데이터가 존재하지 않을 경우 사용됩니다.
        /// </summary>
        private void ApplyDefaultVisuals()
        {
            // Green forest is also what the theme switches in ApplyVisuals use for themes they do
            // not list.
            _backgroundIndexedSpriteSelector.IndexedSprites = _greenForest_BackgroundIndexedSprites;
            _foregroundIndexedSpriteSelector.IndexedSprites = _greenForest_ForegroundIndexedSprites;

            _fishRenderer.sprite = _defaultFallbackFishSprite;
        }

        private void Update()
        {
            if (_backgroundIndexedSpriteSelector)
            {
                // The frame index advances twice a second from the seed; e.g. seed 37 at UnityEngine.Time.time
                // 3.4 shows frame 37 + 6 = 43.
                _backgroundIndexedSpriteSelector.Index
                    = _randomSeedBackgroundIndex + Mathf.FloorToInt(UnityEngine.Time.time * 2);
            }
            // Same timing as the background but with its own seed, so both layers advance together
            // with a fixed offset between their frames.
            if (_foregroundIndexedSpriteSelector)
            {
                _foregroundIndexedSpriteSelector.Index
                    = _randomSeedForegroundIndex + Mathf.FloorToInt(UnityEngine.Time.time * 2);
            }
        }

        /// <summary>
        /// 물고기 데이터에 따라 배경/근경 이미지와 물고기 스프라이트를 설정합니다.
        /// </summary>
        private void ApplyVisuals()
        {
            if (_fishRenderer)
            {
                _fishRendererMaterialPropertyBlock ??= new();
                // The existing block is read back first so other values already set on the
                // renderer are kept; only _RandomSeed is replaced, with a new value from 0 to
                // 10000 on each call.
                _fishRenderer.GetPropertyBlock(_fishRendererMaterialPropertyBlock);
                _fishRendererMaterialPropertyBlock.SetFloat("_RandomSeed", Random.Range(0f, 10000f));
                _fishRenderer.SetPropertyBlock(_fishRendererMaterialPropertyBlock);
            }

            // Without a PropObject there is no PropId to match, so the fish entry is cleared and
            // the defaults are applied.
            if (!_propObject)
            {
                _fishData = null;
                ApplyDefaultVisuals();
                return;
            }

            var fishDataTable = ContentDatabaseHandler.GetTable<FishDataTable>("FishDataTable");
            // Takes the first table entry whose normal or variant reward item carries this prop's
            // PropID, as tested by IsTargetFishData.
            _fishData = fishDataTable.FishDataList.FirstOrDefault(IsTargetFishData);

            if (!_fishData)
            {
                ApplyDefaultVisuals();
                return;
            }

            // A PropId ending in "_Unique" selects the variant image at the sprite step below; any
            // other id uses the normal fish image.
            bool IsUniqueFish = _propObject.PropId.EndsWith("_Unique");

            // 배경과 근경을 우선 설정합니다.
            _backgroundIndexedSpriteSelector.IndexedSprites = _fishData.ThemeType switch
            {
                LevelTheme.LevelThemeType.GreenForest => _greenForest_BackgroundIndexedSprites,
                LevelTheme.LevelThemeType.RainbowForest => _rainbowForest_BackgroundIndexedSprites,
                LevelTheme.LevelThemeType.StarSeaCave => _starSeaCave_BackgroundIndexedSprites,
                _ => _greenForest_BackgroundIndexedSprites
            };
            // Themes other than the three listed fall back to green forest sprites, the same as
            // the default visuals.
            _foregroundIndexedSpriteSelector.IndexedSprites = _fishData.ThemeType switch
            {
                LevelTheme.LevelThemeType.GreenForest => _greenForest_ForegroundIndexedSprites,
                LevelTheme.LevelThemeType.RainbowForest => _rainbowForest_ForegroundIndexedSprites,
                LevelTheme.LevelThemeType.StarSeaCave => _starSeaCave_ForegroundIndexedSprites,
                _ => _greenForest_ForegroundIndexedSprites
            };

            var fishSprite = IsUniqueFish ? _fishData.VariantItemImage : _fishData.FishImage;
            // A missing image on the chosen field is replaced by the fallback sprite so the fish
            // renderer is not left empty.
            fishSprite = fishSprite ? fishSprite : _defaultFallbackFishSprite;

            _fishRenderer.sprite = fishSprite;
        }

        /// <summary>
        /// Matches when either reward item has a PropID attribute equal to this prop's PropId; a
        /// missing reward item or attribute just skips that check. It reads _propObject, which
        /// ApplyVisuals has already checked is set.
        /// </summary>
        private bool IsTargetFishData(FishDataAsset fishData)
        {
            var normalItem = fishData.NormalRewardItem;
            if (normalItem && normalItem.TryGetAttributeValue("PropID", out string normalPropId) && normalPropId == _propObject.PropId)
            {
                return true;
            }

            var variantItem = fishData.VariantRewardItem;
            if (variantItem && variantItem.TryGetAttributeValue("PropID", out string variantPropId) && variantPropId == _propObject.PropId)
            {
                return true;
            }

            return false;
        }
    }
}
