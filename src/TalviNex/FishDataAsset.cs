/*
 * Asset holding one fish's or item's design data: type, theme, size range, appearance time, items,
 * grade, shadow size, minigame tuning and encyclopedia goals and rewards. Fish-only fields appear
 * in the inspector only while Type is Fish. Their public getters also hide the stored values for
 * any other type, returning Room, a zero vector, null or 0. Name and description come from the
 * inventory's predefined rule using Item, so they follow the item definition, not the asset name.
 */
using NaughtyAttributes;
using Opsive.UltimateInventorySystem.Core;
using TalviNex.Core;
using UnityEngine;
using UnityEngine.Serialization;
using TalviNex.LevelTheme;

namespace TalviNex
{
    [CreateAssetMenu(menuName = "TalviNex/낚시/물고기 데이터")]
    public class FishDataAsset : ScriptableObject, IFishData
    {
        [field: SerializeField, NaughtyAttributes.Label("타입")]
        public FishType Type { get; private set; }

        /// <summary>
        /// The ShowIf condition reads the serialized value of the Type property, so this field is
        /// drawn only for the Fish type.
        /// </summary>
        [SerializeField, NaughtyAttributes.Label("테마 타입"), ShowIf("<Type>k__BackingField", FishType.Fish)]
        public LevelThemeType _themeType;
        /// <summary>
        /// Entries of any other type always report Room, whatever value is stored in the field.
        /// </summary>
        public LevelThemeType ThemeType => Type == FishType.Fish ? _themeType : LevelThemeType.Room;

        [SerializeField, Min(0f), ShowIf("<Type>k__BackingField", FishType.Fish), NaughtyAttributes.Label("사이즈 범위"), BoxGroup("시스템 데이터")]
        private Vector2 _sizeRange;
        /// <summary>
        /// Non-fish data report a zero range; Fish.GenerateSize returns early for the Item type
        /// anyway.
        /// </summary>
        public Vector2 SizeRange => Type == FishType.Fish ? _sizeRange : Vector2.zero;

        [field: SerializeField, NaughtyAttributes.Label("출몰 시간"), BoxGroup("시스템 데이터")]
        public FishAppearanceTime AppearanceTime { get; private set; }

        [field: SerializeField, NaughtyAttributes.Label("아이템"), BoxGroup("시스템 데이터")]
        public ItemDefinition Item { get; private set; }

        [SerializeField, ShowIf("<Type>k__BackingField", FishType.Fish), NaughtyAttributes.Label("특수 개체 아이템"), BoxGroup("시스템 데이터")]
        private ItemDefinition _variantItem;

        [SerializeField, FormerlySerializedAs("_variantItemSprite"), ShowIf("<Type>k__BackingField", FishType.Fish), NaughtyAttributes.Label("특수 개체 이미지"), BoxGroup("시스템 데이터")]
        private Sprite _variantItemImage;

        /// <summary>
        /// Returning null for non-fish types means Fish never rolls a variant for them, since its
        /// constructor requires a variant item.
        /// </summary>
        public ItemDefinition VariantItem => Type == FishType.Fish ? _variantItem : null;
        public Sprite VariantItemImage => Type == FishType.Fish ? _variantItemImage : null;

        [field: SerializeField, NaughtyAttributes.Label("등급"), BoxGroup("시스템 데이터")]
        public FishGrade Grade { get; private set; } = FishGrade.One;

        [field: SerializeField, NaughtyAttributes.Label("물고기 그림자 크기"), BoxGroup("시스템 데이터")]
        public FishShadowSize ShadowSize { get; private set; }

        [SerializeField, ShowIf("<Type>k__BackingField", FishType.Fish), NaughtyAttributes.Label("미니게임 물고기 이미지"), BoxGroup("시스템 데이터")]
        private Sprite _fishImage;

        [field: SerializeField, NaughtyAttributes.Label("미니게임 물기 시간"), BoxGroup("시스템 데이터")]
        public float BiteTime { get; private set; }

        [field: SerializeField, NaughtyAttributes.Label("미니게임 연타 횟수"), BoxGroup("시스템 데이터")]
        public int MashingButtonTime { get; private set; }

        [SerializeField, ShowIf("<Type>k__BackingField", FishType.Fish), NaughtyAttributes.Label("도감 목표"), BoxGroup("시스템 데이터")]
        public int _normalGoalScore;

        [SerializeField, ShowIf("<Type>k__BackingField", FishType.Fish), NaughtyAttributes.Label("특수 개체 도감 목표"), BoxGroup("시스템 데이터")]
        public int _variantGoalScore;

        /// <summary>
        /// Unlike the neighbouring goal and reward fields, this one has no access modifier and is
        /// private; NormalRewardItem is its only public route.
        /// </summary>
        [SerializeField, ShowIf("<Type>k__BackingField", FishType.Fish), NaughtyAttributes.Label("도감 보상"), BoxGroup("시스템 데이터")]
        ItemDefinition _normalRewardItem;

        [SerializeField, ShowIf("<Type>k__BackingField", FishType.Fish), NaughtyAttributes.Label("특수 개체 도감 보상"), BoxGroup("시스템 데이터")]
        public ItemDefinition _variantRewardItem;

        public string LocalizedName => Core.ContentDatabase.InventoryPredefinedRule.Default.GetItemName(Item);
        public string LocalizedDescription => Core.ContentDatabase.InventoryPredefinedRule.Default.GetItemDescription(Item);
        public Sprite FishImage => Type == FishType.Fish ? _fishImage : null;

        /// <summary>
        /// Non-fish types report a goal of 0, so any catch count already meets it.
        /// </summary>
        public int NormalGoalScore => Type == FishType.Fish ? _normalGoalScore : 0;
        public int VariantGoalScore => Type == FishType.Fish ? _variantGoalScore : 0;

        public ItemDefinition NormalRewardItem => Type == FishType.Fish ? _normalRewardItem : null;
        public ItemDefinition VariantRewardItem => Type == FishType.Fish ? _variantRewardItem : null;

        public override string ToString()
        {
            // One star per integer value of Grade, so a grade whose value is 3 prints "name
            // [★★★]"; None prints "name [-]".
            string gradeText = Grade == FishGrade.None ? "-" : new string('★', (int)Grade);
            return name + " [" + gradeText + "]";
        }
    }
}
