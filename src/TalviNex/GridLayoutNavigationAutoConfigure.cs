/*
 * Builds explicit UI navigation for the selectables laid out by a GridLayoutGroup, treating them
 * as rows of constraintCount columns. AutoConfigure gathers the selectables with the inherited
 * collector and keeps the first one as FirstSelection. For each index it then asks the inherited
 * GetIndexOfDirection for the up, down, left and right neighbour and links each pair through
 * SetNavigation. Up and down use the vertical wrap option; left and right use the horizontal one.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace TalviNex
{
    [RequireComponent(typeof(GridLayoutGroup))]
    public class GridLayoutNavigationAutoConfigure : NavigationAutoConfigure
    {
        [Header("그리드의 끝에 도달했을 때 어떻게 작동할 지 정합니다.")]
        [SerializeField] private WrapOption _horizontalWrapOption;
        [SerializeField] private WrapOption _verticalWrapOption;
        
        private Selectable _firstSelection;

        private GridLayoutGroup _gridLayoutGroup => GetComponent<GridLayoutGroup>();
        public override Selectable FirstSelection => _firstSelection;
        /// <summary>
        /// constraintCount counts columns only while the constraint is FixedColumnCount, which
        /// Reset sets when the component is added or reset.
        /// </summary>
        public override int ColumnCount => _gridLayoutGroup.constraintCount;

        private void Reset()
        {
            _gridLayoutGroup.constraint = GridLayoutGroup.Constraint.FixedColumnCount;
        }

        public override void AutoConfigure()
        {
            var all = CollectAllValidSelectable(_gridLayoutGroup.transform);
            
            int count = all.Count;
            if (count > 0)
            {
                _firstSelection = all[0];
            }

            for (int i = 0; i < count; i++)
            {
                LinkDirection(in all, i, ColumnCount, count, GridDirection.up, _verticalWrapOption);
                LinkDirection(in all, i, ColumnCount, count, GridDirection.down, _verticalWrapOption);
                LinkDirection(in all, i, ColumnCount, count, GridDirection.left, _horizontalWrapOption);
                LinkDirection(in all, i, ColumnCount, count, GridDirection.right, _horizontalWrapOption);
            }
        }

        private void LinkDirection(in List<Selectable> all, int index, int columnCount, int totalCount, GridDirection direction, WrapOption wrapOption)
        {
            var targetIndex = GetIndexOfDirection(index, columnCount, totalCount, direction, wrapOption);
            SetNavigation(all[index], all[targetIndex], direction);
        }
    }
}
