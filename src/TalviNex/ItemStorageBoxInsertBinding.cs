/*
 * Tooltip action that moves the whole amount of an item from its current collection into the
 * collection selected in a target inventory view. It adds to the target first. It then removes
 * from the source only as many as were actually added. It shows a notification when some of the
 * amount did not fit.
 */
using Opsive.UltimateInventorySystem.Core.DataStructures;
using Opsive.UltimateInventorySystem.Core.InventoryCollections;
using UnityEngine;
using UnityEngine.Localization;
using UnityEngine.Events;

namespace TalviNex
{
    /// <summary>
    /// 아이템 하나 이상을 보관함으로 넣기 위한 툴팁 바인딩
    /// </summary>
    public class ItemStorageBoxInsertBinding : MonoBehaviour, IInventoryTooltipBinding
    {
        [SerializeField] private InventoryViewBase _targetInventoryView = null;
        [SerializeField] private LocalizedString _insertFailureNotificationText = null;
        [SerializeField] private UnityEvent<ItemInfo> OnAction = null;
        
        public virtual InventoryTooltipMenuItems.TooltipItems TooltipItem =>
            InventoryTooltipMenuItems.TooltipItems.ItemStorageBoxInsert;

        public virtual void SetUp(ItemInfo itemInfo)
        {
        }

        public virtual void Action(ItemInfo itemInfo)
        {
            // With no target view or no item, nothing moves and OnAction is not raised.
            if (_targetInventoryView != null && itemInfo.Item != null)
            {
                ItemInfo copyItemInfo = new ItemInfo(itemInfo.ItemAmount, _targetInventoryView.SelectedItemCollection);
                int successInsertCount = InventoryUtility.AddItem(null, copyItemInfo,
                    _targetInventoryView.SelectedItemCollection, InventoryUtility.NotificationType.None, false, true);
                // Removing only the added count keeps items from vanishing. For example, if 5 are
                // requested and 3 fit, 3 leave the source and 2 stay.
                if (successInsertCount > 0)
                {
                    itemInfo.ItemCollection.RemoveItem(new ItemInfo(
                        new ItemAmount(itemInfo.Item, successInsertCount), itemInfo.ItemCollection, itemInfo.ItemStack));
                }
                
                // This fires on any shortfall, as when 3 is less than 5.
                if (successInsertCount < itemInfo.Amount)
                {
                    NotificationCenter.Notify<SystemMessageFormat>(NotificationPath.SystemMessage, Priority.Low,
                        new SystemMessageFormat(_insertFailureNotificationText.GetLocalizedString()));
                }

                // Raised with the original source info, even when nothing was inserted.
                OnAction.Invoke(itemInfo);
            }
        }
    }
}
