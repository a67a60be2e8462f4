/*
 * Links the selectables under a HorizontalLayoutGroup into a single row with explicit left and
 * right navigation. It passes the item count as the column count, so every item sits on one row,
 * and the wrap mode decides what happens at the two ends.
 */
using UnityEngine;
using UnityEngine.UI;

namespace TalviNex
{
    public class HorizontalNavigationAutoConfigure : NavigationAutoConfigure
    {
        [SerializeField] private WrapOption _wrapMode;
        [SerializeField] private HorizontalLayoutGroup _horizontalLayoutGroup;
        
        private Selectable _firstSelection;

        public override Selectable FirstSelection => _firstSelection;
        public override int ColumnCount { get; }

        public override void AutoConfigure()
        {
            var all = CollectAllValidSelectable(_horizontalLayoutGroup.transform);

            var count = all.Count;
            if (count > 0)
            {
                _firstSelection = all[0];
            }
            else
            {
                // With no selectables, the first selection is cleared and no links are made.
                _firstSelection = null;
                return;
            }
            
            for (var i = 0; i < all.Count; i++)
            {
                var currentSelectable = all[i];
                if (currentSelectable != null)
                {
                    var leftIdx = GetIndexOfDirection(i, count, count, GridDirection.left, _wrapMode);
                    var rightIdx = GetIndexOfDirection(i, count, count, GridDirection.right, _wrapMode);
                    
                    var navigation = currentSelectable.navigation;
                    navigation.mode = Navigation.Mode.Explicit;
                    // A neighbour index equal to the item's own index means there is nowhere to
                    // move, so the link is left null instead of pointing at itself.
                    navigation.selectOnLeft = i == leftIdx ? null : all[leftIdx];
                    navigation.selectOnRight = i == rightIdx ? null : all[rightIdx];
                    currentSelectable.navigation = navigation;
                }
            }
        }
    }
}
