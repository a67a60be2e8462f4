/*
 * Serializable main category record for grid building: an editor label, a GUID and three icons for
 * deselected, selected and disabled states. It also has an item icon that GetItemIcon uses when
 * the sub category has none. The constructor is internal.
 */
using System;
using UnityEngine;

namespace TalviNex.Core.ContentDatabase
{
    [Serializable]
    public class GridBuildingMainCategoryInfo : IGridBuildingCategory
    {
        [SerializeField] internal Sprite Icon_itemIcon;

        internal GridBuildingMainCategoryInfo(string guid)
        {
            GUID = guid;
        }

        [field: SerializeField]
        [field: Tooltip("편집기에서 선택 할 때 구분하기 위한 명칭을 나타냅니다.")]
        public string Editor_DisplayName { get; private set; }

        [field: SerializeField]
        [field: Tooltip("데이터 상의 고유 ID를 나타냅니다.")]
        public string GUID { get; private set; }

        [field: SerializeField] public Sprite Icon_Deselected { get; private set; }
        [field: SerializeField] public Sprite Icon_Selected { get; private set; }
        [field: SerializeField] public Sprite Icon_Disabled { get; private set; }
    }
}
