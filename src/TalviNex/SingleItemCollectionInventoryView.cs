/*
 * Shows the main collection of an inventory in a scroll view and centers each newly selected slot
 * vertically. Centering waits one frame and forces a layout rebuild first, so it uses the current
 * content size.
 */
using UnityEngine;
using UnityEngine.UI;
using TalviNex.UI;

namespace TalviNex
{
    public class SingleItemCollectionInventoryView : InventoryViewBase
    {
        [SerializeField] private ScrollRect _scrollRect;
        [SerializeField] private ContentSizeFitter _contentSizeFitter;

        public override Opsive.UltimateInventorySystem.Core.InventoryCollections.FixedSizeItemCollection SelectedItemCollection => (Opsive.UltimateInventorySystem.Core.InventoryCollections.FixedSizeItemCollection)_inventory.MainItemCollection;

        private void Awake()
        {
            // The handler is removed in OnDestroy.
            OnInventorySlotSelect += ScrollToCenter;
        }
        void OnDestroy()
        {
            OnInventorySlotSelect -= ScrollToCenter;
        }

        void ScrollToCenter(Opsive.UltimateInventorySystem.Core.DataStructures.ItemInfo? itemInfo, IInventorySlotView slot, bool isDisabledSlot)
        {
            // Slots that are not item slots, such as lock slots, are not in the dictionary and are
            // ignored.
            if (_slotSelectables.TryGetValue(slot, out var selectable))
            {
                StartCoroutine(UpdateContentSizeFitter(selectable));
            }
        }

        System.Collections.IEnumerator UpdateContentSizeFitter(SelectableUiElement selectable)
        {
            // Waits a frame so that the layout changes from selection and refresh are done before
            // it measures.
            yield return null;

            LayoutRebuilder.ForceRebuildLayoutImmediate((RectTransform)_contentSizeFitter.transform);
            _scrollRect.ScrollToCenter((RectTransform)selectable.transform, RectTransform.Axis.Vertical);
        }
    }
}
