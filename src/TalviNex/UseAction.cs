/*
 * Forwards a use to another item action. The item's attribute named by _useActionAttributeName
 * holds an ItemActionSet, and the action at _actionIndex in it is invoked with the same item info
 * and user. Optional flags narrow the use to one item and remove it after the inner action
 * returns.
 */
using Opsive.UltimateInventorySystem.Core.DataStructures;
using Opsive.UltimateInventorySystem.ItemActions;
using UnityEngine;
using UnityEngine.Serialization;

namespace TalviNex
{
    public class UseAction : ItemAction
    {
        [SerializeField]
        private int _actionIndex;
        [SerializeField]
        private bool _useOne;
        [SerializeField]
        private bool _removeOnUse;
        [SerializeField]
        private string _useActionAttributeName = "UseAction";

        public UseAction()
        {
            m_Name = "Use";
        }

        protected override bool CanInvokeInternal(ItemInfo itemInfo, ItemUser itemUser)
        {
            if (itemInfo.Item == null)
                return false;

            if (!itemInfo.Item.TryGetAttributeValue(_useActionAttributeName, out ItemActionSet itemActionSet, true, true))
                return false;

            if (itemActionSet == null)
                return false;

            itemActionSet.ItemActionCollection.Initialize();
            // The collection is initialized before Count is read. An index outside 0..Count-1,
            // such as 2 for a set of two actions, makes the action unavailable.
            if (_actionIndex < 0 || _actionIndex >= itemActionSet.ItemActionCollection.Count)
                return false;

            return true;
        }

        protected override void InvokeActionInternal(ItemInfo itemInfo, ItemUser itemUser)
        {
            if (_useOne)
                itemInfo = (1, itemInfo);

            if (itemInfo.Item.TryGetAttributeValue(_useActionAttributeName, out ItemActionSet itemActionSet, true, true))
            {
                itemActionSet.ItemActionCollection.Initialize();
                itemActionSet.ItemActionCollection[_actionIndex].InvokeAction(itemInfo, itemUser);

                // Removal comes after the inner action, so that action still finds the item in its
                // collection.
                if (_removeOnUse)
                    itemInfo.ItemCollection?.RemoveItem(itemInfo);
            }
        }
    }
}
