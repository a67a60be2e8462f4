using UnityEngine;
using UnityEngine.UI;

namespace TalviNex
{
    /// <summary>
    /// 메뉴에 대한 VerticalLayoutGroup을 그대로 사용하여 Selectable들 간의 수직적 Navigation 구성을 자동화 한다.
    /// </summary>
    public class VerticalNavigationAutoConfigure : NavigationAutoConfigure
    {
        [SerializeField] private WrapOption _wrapMode;
        [SerializeField] private VerticalLayoutGroup _verticalLayoutGroup;

        
        
        private Selectable _firstSelection;

        public override Selectable FirstSelection => _firstSelection;
        public override int ColumnCount => 1;

        public override void AutoConfigure()
        {
            // List order is the vertical order, taken from child order under the layout group.
            var selectables = CollectAllValidSelectable(_verticalLayoutGroup.transform);
            var totalCount = selectables.Count;
            if (totalCount > 0)
            {
                _firstSelection = selectables[0];
                for (int i = 0; i < selectables.Count; i++)
                {
                    var center = selectables[i];
                    if (center != null)
                    {
                        // ColumnCount 1 puts each item on its own row, so up and down are previous
                        // and next; with Wrap, up from 0 goes to the last item.
                        int up = GetIndexOfDirection(i, ColumnCount, totalCount, GridDirection.up, _wrapMode);
                        int down = GetIndexOfDirection(i, ColumnCount, totalCount, GridDirection.down, _wrapMode);
                        var navigation = center.navigation;
                        navigation.mode = Navigation.Mode.Explicit;
                        // When the move stays on i (Clamp at an edge, or a single item) the slot
                        // is cleared instead of pointing at itself. Left and right are left
                        // untouched.
                        navigation.selectOnUp = i == up ? null : selectables[up]; //지금 셀렉터블이 selectOnUp 으로 판정되면 초기화
                        navigation.selectOnDown = i == down ? null : selectables[down];
                        //지금 셀렉터블이 selectOnDown 으로 판정되면 초기화, 옵션이 wrap이면 필요 없지만 경계선을 넘어가는 결과로 따로 선택불가능한 아이템이 안생김
                        center.navigation = navigation;
                    }
                }
            }
            else
            {
                _firstSelection = null;
            }
        }
    }
}
