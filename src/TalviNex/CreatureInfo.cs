/*
 * Defines a creature encyclopedia page asset holding an ID, a creature type, photos, a tool icon,
 * a preferred item, related item definitions and activity times. Its display name is looked up in
 * the "Encyclopedia" string table with a key built from the ID and a suffix.
 */
using UnityEngine;
using TalviNex.Core.ContentDatabase;
using ReadOnlyAttribute = TalviNex.Utility.Attribute.ReadOnlyAttribute;
using System;
using Opsive.UltimateInventorySystem.Core;
using UnityEngine.Localization;
using UnityEngine.Localization.Settings;
using NaughtyAttributes;

namespace TalviNex
{
    [CreateAssetMenu(menuName = "TalviNex/Encyclopedia/CreatureInfo", order = -400)]
    public class CreatureInfo : EncyclopediaInfo
    {
        public override EncyclopediaPageType PageType => EncyclopediaPageType.Creature;

        [Header("기본 정보")]
        [CreatureID]
        public string ID = string.Empty;
        public CreatureType CreatureType;

        /// <summary>
        /// This field is shown read-only in the inspector and is never assigned in this class, so
        /// its value comes only from serialized data.
        /// </summary>
        [SerializeField, ReadOnly]
        private bool _isPotionCreature;

        public bool IsPotionCreature => _isPotionCreature;

        [Header("1단계 정보")]
        public string NameTextSuffix = "Name";
        public UnityEngine.Sprite[] PhotoImages;

        [ShowAssetPreview(64, 64)]
        public Sprite ToolIcon;
        [field: SerializeField]
        public Opsive.UltimateInventorySystem.Core.ItemDefinition PreferredItem { get; private set; }
        [Header("2단계 정보")]
        public ItemDefinition[] Items;

        [Header("1단계 정보 (시간, 지역)")]
        public Time ActivityTime;

        [HideInInspector]
        public GameLevel[] GameLevels;

        [HideInInspector]
        public bool UseAllGameLevel;

        public override string DataIdentifier => ID;

        /// <summary>
        /// With ID "X" and the default suffix, the key is "X_Name". An empty ID gives "_Name".
        /// </summary>
        public override string LocalizedName =>
            LocalizationSettings.StringDatabase.GetLocalizedString("Encyclopedia", $"{DataIdentifier}_{NameTextSuffix}");

        [Serializable]
        public struct Ecology
        {
            public Sprite Icon;
            public LocalizedString Name;
        }

        /// <summary>
        /// These are flag values, so a creature active both day and night stores Day | Night, which
        /// is 3.
        /// </summary>
        [Flags]
        public enum Time
        {
            Day = 1 << 0, // 1
            Night = 1 << 1, // 2
        }
    }
}
