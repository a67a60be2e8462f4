/*
 * Serializable sub category record for grid building. It is linked to its parent through
 * MainCategoryGUID, which GetMainGUIDFromSub and the icon fallback in GridBuildingInfoTableAsset
 * follow. It also holds display data: thumbnail scale, a currency factor, localized name and
 * format template, icon, prop size and functional prop type.
 */
using System;
using UnityEngine;
using UnityEngine.Localization;

namespace TalviNex.Core.ContentDatabase
{
    [Serializable]
    public class GridBuildingSubCategoryInfo : IGridBuildingCategory
    {
        /// <summary>
        /// Checked by GetItemIcon before the main category's icon; leaving it null passes the
        /// choice to the parent.
        /// </summary>
        [SerializeField] internal Sprite Icon_itemIcon;

        [field: SerializeField]
        [field: Tooltip("해당 카테고리에 속하는 가구의 미리보기가 얼마나 크게 표시되어야 하는 지 나타냅니다.")]
        public float ThumbnailScale { get; private set; } = 1f;

        /// <summary>
        /// Defaults to 1 when left unset.
        /// </summary>
        [field: SerializeField] public float CurrencyAmountFactor { get; private set; } = 1f;

        /// <summary>
        /// Internal, so only this assembly or Unity deserialization creates instances. The GUID is
        /// fixed here because its setter is private.
        /// </summary>
        internal GridBuildingSubCategoryInfo(string guid)
        {
            GUID = guid;
        }

        [field: SerializeField] public string Editor_DisplayName { get; private set; }

        [field: SerializeField]
        [field: Tooltip("데이터 상의 고유 ID를 나타냅니다.")]
        public string GUID { get; private set; }

        [field: SerializeField]
        [field: Tooltip("해당 서브 카테고리가 어느 메인 카테고리에 속하는 지 나타냅니다.")]
        public string MainCategoryGUID { get; private set; }

        [field: SerializeField]
        [field: Tooltip("로컬 테이블에서 사용하는 문자열 키를 나타냅니다.")]
        public LocalizedString LocalizedName { get; private set; }

        [field: SerializeField]
        [field: Tooltip("로컬 테이블에서 포매팅에 사용 할 문자열 키를 나타냅니다, 없는 경우, 기본 템플릿을 사용합니다.")]
        public LocalizedString NameFormatTemplate { get; private set; }

        [field: SerializeField] public Sprite Icon { get; private set; }
        [field: SerializeField] public GridBuildingPropSize PropSize { get; private set; }
        [field: SerializeField] public FunctionalPropType FunctionalPropType { get; private set; }
    }
}
