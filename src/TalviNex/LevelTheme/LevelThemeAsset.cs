/*
 * Holds one level theme's inspector-set data as a ScriptableObject and exposes it mostly through
 * explicit ILevelThemeModelSchema members, so callers typed as the interface get a localized name
 * and the sprites, while the class itself exposes the levels, potion icon set and multipliers. In
 * the editor, OnValidate sorts the rewards by ascending Percentage, so Rewards and
 * GetRewardsByCategory return that order once it has run. Each LevelThemeReward is a serializable
 * entry with its own localized name and a 0–100 position.
 */
using NaughtyAttributes;
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.Localization;
using UnityEngine.Serialization;
using TalviNex;
using TalviNex.Core.DataAsset;
using MathExtension = UnityEngine.Mathf;

namespace TalviNex.LevelTheme
{
    /// <summary>
    /// 테마 에셋 쓰기 가능 타입
    /// </summary>
    public class LevelThemeAsset : ScriptableObject, ILevelThemeModelSchema
    {
        private const string VALIDATE_VALUE_MULTIPLIER_FAIL_MESSAGE = "가산 배율이므로 1 미만의 값은 사용할 수 없습니다.";

        //------------------------------------------------------------
        // 에디터 전용 인스펙터 필드

        [SerializeField, ReadOnly, Label("테마 유형")] private LevelThemeType _themeType;
        [SerializeField, Label("테마 이름 텍스트")] private LocalizedString _themeName;
        [SerializeField, Label("테마 아이콘 스프라이트")] private Sprite _themeIconSprite;

        [Header("도감 항목 페이지")]
        [SerializeField, FormerlySerializedAs("_themeNamePanelSprite"), Label("이름 배경 스프라이트")] private Sprite _contentPage_NamePanelSprite;

        [Header("도감 테마 페이지")]
        [SerializeField, Label("이름 배경 스프라이트")] private Sprite _themePage_NamePanelSprite;
        [SerializeField, FormerlySerializedAs("_backgroundSprite"), Label("패널 배경 스프라이트")] private Sprite _backgroundSprite;

        [Header("기타")]
        [SerializeField, Label("물약 선택 HUD 아이콘 스프라이트")] private IndexedSpritesAsset _potionSelectorIconSprite;

        [SerializeField, Label("사탕 납품 가치 가산 배율"), Tooltip("게임의 진행도에 따라 사탕 분류의 테마 달성도를 일정 이상 달성하게 되면 사탕 납품 시 고유값에 이 수치가 맥락에 따라 반영됩니다.")]
        private float _deliveryCandyValueMultiplier = 1.0f;
        [SerializeField, Label("사탕 판매 가치 가산 배율"), Tooltip("게임의 진행도에 따라 사탕 분류의 테마 달성도를 일정 이상 달성하게 되면 사탕 판매 시 고유값에 이 수치가 맥락에 따라 반영됩니다.")]
        private float _salesCandyValueMultiplier = 1.0f;

        /// <summary>
        /// Stored in ascending Percentage order by OnValidate, and the same array instance backs
        /// both the public and the interface Rewards properties.
        /// </summary>
        [SerializeField, HideInInspector] private LevelThemeReward[] _rewards;

        [SerializeField, Label("테마에 속하는 게임레벨 목록")] private GameLevel[] _gameLevels;

        //------------------------------------------------------------
        // 읽기 전용 프로퍼티 및 메서드

        public LevelThemeType ThemeType => _themeType;
        /// <summary>
        /// An empty localized reference returns the literal "N/A" without attempting a lookup.
        /// </summary>
        string ILevelThemeModelSchema.Name => _themeName.IsEmpty ? "N/A" : _themeName.GetLocalizedString();
        Sprite ILevelThemeModelSchema.IconSprite => _themeIconSprite;
        Sprite ILevelThemeModelSchema.ContentPage_NamePanelSprite => _contentPage_NamePanelSprite;
        Sprite ILevelThemeModelSchema.ThemePage_NamePanelSprite => _themePage_NamePanelSprite;
        Sprite ILevelThemeModelSchema.ThemePage_BackgroundSprite => _backgroundSprite;

        public IndexedSpritesAsset PotionSelectorIconSprite => _potionSelectorIconSprite;

        // 보상들 :
        public LevelThemeReward[] Rewards => _rewards;
        /// <summary>
        /// An array of a reference type converts implicitly to IReadOnlyList of an interface it
        /// implements, so this returns the stored array itself rather than a copy.
        /// </summary>
        IReadOnlyList<ILevelThemeRewardModelSchema> ILevelThemeModelSchema.Rewards => _rewards;

        /// <summary>
        /// 테마 소속 게임 레벨들
        /// </summary>
        public GameLevel[] GameLevels => _gameLevels;

        /// <summary>
        /// Clamped to at least 1, so a serialized value of 0.5 reads as 1.0 while 1.3 reads as 1.3;
        /// the sales multiplier below is clamped the same way.
        /// </summary>
        public float DeliveryCandyValueMultiplier => MathExtension.Max(_deliveryCandyValueMultiplier, 1.0f);
        public float SalesCandyValueMultiplier    => MathExtension.Max(_salesCandyValueMultiplier, 1.0f);

        public IReadOnlyList<ILevelThemeRewardModelSchema> GetRewardsByCategory(int categoryType)
        {
            // Builds a new List on every call in the stored array's order and returns an empty
            // list when no reward matches; a null _rewards makes Where throw
            // ArgumentNullException.
            return Rewards.Where(reward => reward.CategoryType == categoryType).ToList();
        }

        private void OnValidate()
        {
            // 보상 항목 정렬
            if (_rewards != null)
            {
                // Sorts in place; Array.Sort is not stable, so rewards with equal Percentage may
                // swap places.
                Array.Sort(_rewards, (lhs, rhs) => lhs.Percentage.CompareTo(rhs.Percentage));
            }
        }
    }

    [Serializable]
    public class LevelThemeReward : ILevelThemeRewardModelSchema, IComparable<LevelThemeReward>
    {
        public const float MAX_PERCENT_RANGE = 100.0f;

        public int CompareTo(LevelThemeReward other)
        {
            // Maps the float difference to -1, 0 or 1; for example, 30 against 75.5 gives -45.5
            // and so -1.
            return Math.Sign(Percentage - other.Percentage);
        }

        [field: SerializeField] public string ID { get; private set; }
        [field: SerializeField, HideInInspector] public int CategoryType { get; private set; }
        [field: SerializeField, GlobalVariableSelector(GlobalVariableData.Type.Boolean, true, true, "(옵션) 수령 상태 저장 변수")] public int ReceivedStateVariable { get; private set; }
        [field: SerializeField] public LocalizedString NameString { get; private set; }
        /// <summary>
        /// An empty reference falls back to the literal text "NameString", not the "N/A" used for
        /// theme names.
        /// </summary>
        public string Name => !NameString.IsEmpty ? NameString.GetLocalizedString() : nameof(NameString);
        [field: SerializeField, AllowNesting, Label("알림 아이콘 스프라이트")] public Sprite IconSprite { get; private set; } = null;
        /// <summary>
        /// The inspector limits this to 0–100, and it is the key the theme asset sorts rewards by.
        /// </summary>
        [field: SerializeField, AllowNesting, Label("달성율 위치 (0.0 ~ 100.0)"), MinValue(0.0f), MaxValue(MAX_PERCENT_RANGE)] public float Percentage { get; private set; } = 0.0f;
    }
}
