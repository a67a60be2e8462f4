/*
 * Tracks pending deliveries for one game object by keeping one item collection per delivery, named
 * by the delivery's key, inside the attached Inventory. OpenDeliveryUI registers that collection
 * unless the delivery is instant, then passes it with the offer to the "NewDelivery" panel as the
 * stashing inventory. DeliveryComplete pays every reward and then drops the collection together
 * with its stacks. Awake caches the inventory that the other methods read, and enabling or
 * disabling the component adds or removes the client from DeliveryManager.
 */
using TalviNex.Core;
using Opsive.UltimateInventorySystem.Core;
using Opsive.UltimateInventorySystem.Core.InventoryCollections;
using Opsive.UltimateInventorySystem.UI.Panels;
using UnityEngine;
using Opsive.UltimateInventorySystem.Core.DataStructures;
using UnityEngine.Events;
using UnityEngine.Localization;
using System;

namespace TalviNex
{
    [RequireComponent(typeof(Inventory))]
    public class DeliveryClient : MonoBehaviour
    {
        #region Public Methods

        public void OpenDeliveryUI(DeliveryData data, ISlotItem[] offeringList, bool isInstantDelivery, Action<bool> result = null)
        {
            // Stays null for instant deliveries, so the panel gets no collection to stash items
            // into.
            Inventory stashingInventory = null;
            if(isInstantDelivery == false)
            {
                RegisterDelivery(data);
                stashingInventory = _inventory;
            }

            UIManager.GetRootUI("DefaultUI").Open("NewDelivery", new Core.Delivery.DeliverySystemBridgeData()
            {
                Client = this,
                OfferData = data,
                OfferingList = offeringList,
                StashingInventory = stashingInventory,
                IsInstantDelivery = isInstantDelivery,
                ExitCallback = result
            });
        }

        public void RegisterDelivery(DeliveryData data)
        {
            // Registering an already registered key does nothing, so each key maps to at most one
            // collection.
            if (IsDeliveryRegistered(data) == true)
                return;

            ItemCollection itemCollection = new ItemCollection();
            itemCollection.SetName(data.Key);

            _inventory.AddItemCollection(itemCollection);
        }

        public void UnregisterDelivery(DeliveryData data)
        {
            if (IsDeliveryRegistered(data) == false)
                return;

            var collectionToRemove = _inventory.GetItemCollection(data.Key);

            // Empties the collection, stacks included, before detaching it from the inventory.
            collectionToRemove.RemoveAll(removeItemStacks: true);
            _inventory.RemoveItemCollection(collectionToRemove);
        }

        [Obsolete("새 납품 UI로 이전되었습니다.")]
        public void DeliverySubmit(DeliveryUIData data, int[] offeringStatus)
        {
            var deliveryOfferData = data.DeliveryData;
            if(data.IsInstantDelivery == false
                && IsDeliveryRegistered(deliveryOfferData) == false)
                return;

            // Instant deliveries have no target collection, so their items are only removed from
            // the user's inventory.
            ItemCollection targetCollection = data.IsInstantDelivery == false ? _inventory.GetItemCollection(deliveryOfferData.Key) : null;

            for(int i = 0; i < deliveryOfferData.OfferingList.Length; i++)
            {
                var offering = deliveryOfferData.OfferingList[i] as SlotItemAmount;
                if (offering == null)
                    continue;

                // offeringStatus is read by the same index as OfferingList, so it needs at least
                // as many entries. For example, with status {2, 0}, two of the first offering's
                // item move from the user inventory into the delivery collection, and the second
                // offering is skipped.
                var itemToAdd = offeringStatus[i];

                if (itemToAdd > 0)
                {
                    ItemInfo info = new ItemInfo(offering.ItemDefinition, itemToAdd);
                    InventoryUtility.RemoveItem(data.UserInventory, info);

                    if (targetCollection != null)
                        targetCollection.AddItem(info);
                }
            }
        }

        public void DeliveryComplete(DeliveryData deliveryOfferData)
        {
            // Rewards are paid while the delivery's collection still exists, and it is removed
            // only afterwards.
            foreach(var reward in deliveryOfferData.RewardList)
                reward.Pay(gameObject, deliveryOfferData.OfferingList);

            UnregisterDelivery(deliveryOfferData);
        }

        #endregion

        #region Private Methods

        private void Awake()
        {
            _inventory = GetComponent<Inventory>();
            if (_useSaver == true)
            {
                // The saver is added at runtime and keyed by this client's Key.
                _saver = gameObject.AddComponent<DeliverySaver>();
                _saver.SetKey(Key);
            }
        }

        private void OnEnable()
        {
            DeliveryManager.RegisterClient(this);
        }

        private void OnDisable()
        {
            DeliveryManager.UnregisterClient(this);
        }

        public bool IsDeliveryRegistered(DeliveryData data)
        {
            var collection = _inventory.GetItemCollection(data.Key);

            // A delivery counts as registered exactly when a collection with its key exists.
            return collection != null;
        }

        #endregion

        #region Private Variables

        private Inventory _inventory;

        [SerializeField] private bool _useSaver = true;

        private DeliverySaver _saver;

        #endregion

        #region Public Properties
        [field: SerializeField] public string Key { get; private set; }
        [field: SerializeField] public LocalizedString ClientName { get; private set; }
        #endregion
    }
}
