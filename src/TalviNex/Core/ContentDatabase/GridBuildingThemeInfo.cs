/*
 * Serializable theme record keyed by GUID. It holds a provide format, a rarity, a currency factor
 * and name format overrides for each sub category. GridBuildingInfoTableAsset indexes these
 * records, and RarityRatio reads back through that table to turn the rarity into a ratio.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using TriInspector;
using UnityEngine;
using UnityEngine.Localization;
using UnityEngine.Serialization;

namespace TalviNex.Core.ContentDatabase
{
    [Serializable]
    public class GridBuildingThemeInfo
    {
        [SerializeField] internal PropProvideFormat _propProvideFormat;

        [SerializeField] [HideInInspector]
        internal PropProvideFormat _previousPropProvideFormat;

        /// <summary>
        /// Defaults to 1 when left unset.
        /// </summary>
        [field: SerializeField] public float CurrencyAmountFactor { get; private set; } = 1f;

        [SerializeField] private GridBuildingThemeRarity _rarity = GridBuildingThemeRarity.NotAvailable;

        [field: SerializeField]
        public List<NameFormatOverride> NameFormatOverrides { get; private set; } = new ();

        /// <summary>
        /// Sets both format fields to General so a new theme starts in the general format.
        /// </summary>
        public GridBuildingThemeInfo(string guid)
        {
            GUID = guid;
            _propProvideFormat = _previousPropProvideFormat = PropProvideFormat.General;
        }

        [field: SerializeField]
        [field: Tooltip("편집기에서 선택 할 때 구분하기 위한 명칭을 나타냅니다.")]
        public string Editor_DisplayName { get; private set; }

        [field: SerializeField]
        [field: FormerlySerializedAs("_id")]
        [field: Tooltip("데이터 상의 고유 ID를 나타냅니다.")]
        public string GUID { get; private set; }

        [field: SerializeField]
        [field: FormerlySerializedAs("_localizedName")]
        [field: Tooltip("로컬 테이블에서 사용하는 문자열 키를 나타냅니다.")]
        public LocalizedString LocalizedName { get; private set; }

        public GridBuildingThemeRarity Rarity => _rarity;

        /// <summary>
        /// The getter has a side effect: it writes General into the field when the field holds the
        /// enum's default value.
        /// </summary>
        public PropProvideFormat PropProvideFormat
        {
            get
            {
                if (_propProvideFormat == default)
                {
                    _propProvideFormat = PropProvideFormat.General;
                }

                return _propProvideFormat;
            }
        }

        /// <summary>
        /// Returns null for a null or empty GUID and when no override matches. If several overrides
        /// name the same sub category, the first one wins.
        /// </summary>
        public LocalizedString GetNameFormatOverride(string subCategoryGUID)
        {
            if (string.IsNullOrEmpty(subCategoryGUID))
            {
                return null;
            }

            return NameFormatOverrides.FirstOrDefault(x => x.SubCategoryGUID == subCategoryGUID)?.NameFormatTemplate;
        }

        /// <summary>
        /// Goes through the table asset's GetThemeRarityRatio, so it is 0 whenever this GUID or its
        /// rarity entry is missing there.
        /// </summary>
        public float RarityRatio => ContentDatabaseHandler.GetTable<GridBuildingInfoTableAsset>().GetThemeRarityRatio(GUID);

        /// <summary>
        /// Dropdown entries for TriInspector, one label per provide format: General, OutputOnly and
        /// RecipeOnly.
        /// </summary>
        private IEnumerable<TriDropdownItem<PropProvideFormat>> GetPropProvideFormatValues()
        {
            return new TriDropdownList<PropProvideFormat>
            {
                { "범용", PropProvideFormat.General },
                { "완제품", PropProvideFormat.OutputOnly },
                { "레시피", PropProvideFormat.RecipeOnly },
            };
        }

        /// <summary>
        /// Pairs a sub category GUID with the name format template that GetNameFormatOverride
        /// returns for it.
        /// </summary>
        [Serializable]
        public class NameFormatOverride
        {
            [field: SerializeField] public string SubCategoryGUID { get; private set; }
            [field: SerializeField] public LocalizedString NameFormatTemplate { get; private set; }
        }
    }
}
