/*
 * Listens for a global "DropItem" event carrying an ItemInfo, runs each action in the configured
 * action set on that item, then fires _onDrop. The handler is registered in Awake and removed in
 * OnDestroy, so events are handled only while the component exists.
 */
using Opsive.Shared.Events;
using Opsive.UltimateInventorySystem.Core.DataStructures;
using Opsive.UltimateInventorySystem.ItemActions;
using UnityEngine;
using UnityEngine.Events;

namespace TalviNex
{    
    public class PlayerItemDropActionInvoker: MonoBehaviour
    {
        private const string DROP_ITEM_EVENT = "DropItem";

        [SerializeField]
        private ItemActionSet _dropItemActionSet;

        [SerializeField]
        private UnityEvent _onDrop = new UnityEvent();

        private void Awake()
        {
            EventHandler.RegisterEvent<ItemInfo>(DROP_ITEM_EVENT, DropItemByAmount);
        }
        private void OnDestroy()
        {
            EventHandler.UnregisterEvent<ItemInfo>(DROP_ITEM_EVENT, DropItemByAmount);
        }
        private void DropItemByAmount(ItemInfo itemInfo)
        {
            _dropItemActionSet.ItemActionCollection.Initialize( false );

            foreach( var action in _dropItemActionSet.ItemActionCollection )
            {
                // Actions receive the item but no inventory UI context, so the second argument is
                // null.
                action.InvokeAction(itemInfo, null);
            }

            _onDrop.Invoke();
        }
    }
}
