/*
 * Tooltip action that moves exactly one unit of an item from its collection into the collection
 * selected in a target inventory view. The single unit is added first. It is removed from the
 * source only if the add succeeded, and a notification shows when it did not.
 */
using Opsive.UltimateInventorySystem.Core.DataStructures;
using Opsive.UltimateInventorySystem.Core.InventoryCollections;
using UnityEngine.Localization;
using UnityEngine.Events;
using UnityEngine;

namespace TalviNex
{
    /// <summary>
    /// 아이템 하나를 보관함으로 넣기 위한 인벤토리 툴팁 바인딩
    /// </summary>
    public class ItemStorageBoxInsertSingleBinding : MonoBehaviour, IInventoryTooltipBinding
    {
        [SerializeField] private InventoryViewBase _targetInventoryView = null;
        [SerializeField] private LocalizedString _insertFailureNotificationText = null;
        [SerializeField] private UnityEvent<ItemInfo> _onAction = null;
        
        public virtual InventoryTooltipMenuItems.TooltipItems TooltipItem =>
            InventoryTooltipMenuItems.TooltipItems.ItemStorageBoxInsertSingle;

        public virtual void SetUp(ItemInfo itemInfo)
        {
        }

        public virtual void Action(ItemInfo itemInfo)
        {
            if (_targetInventoryView != null && itemInfo.Item != null)
            {
                // The amount is fixed at 1 whatever the stack size, and this info points at the
                // target collection, not the source.
                ItemInfo actionItemInfo = new ItemInfo(new ItemAmount(itemInfo.Item, 1),
                    _targetInventoryView.SelectedItemCollection);
                int successInsertCount = InventoryUtility.AddItem(null, actionItemInfo,
                    _targetInventoryView.SelectedItemCollection, InventoryUtility.NotificationType.None, false, true);
                if (successInsertCount > 0)
                {
                    itemInfo.ItemCollection.RemoveItem(new ItemInfo(
                        new ItemAmount(itemInfo.Item, successInsertCount), itemInfo.ItemCollection, itemInfo.ItemStack));
                }

                // This is true when no unit went in; the source then keeps its item and only the
                // message is shown.
                if (successInsertCount < 1)
                {
                    NotificationCenter.Notify<SystemMessageFormat>(NotificationPath.SystemMessage, Priority.Low,
                        new SystemMessageFormat(_insertFailureNotificationText.GetLocalizedString()));
                }

                // Unlike the whole-amount insert, listeners receive the one-unit info tied to the
                // target collection rather than the source info. They receive it after a failed
                // add as well.
                _onAction.Invoke(actionItemInfo);
            }
        }
    }
}
