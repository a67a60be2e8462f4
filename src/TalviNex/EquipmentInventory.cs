/*
 * Wraps one ItemSlotCollection as an equipment inventory: editor validation forces the inventory
 * to hold exactly one collection of that type, and a lazily cached property exposes it to every
 * other member. Awake subscribes to that collection's add and remove events, and the handlers map
 * the changed stack to its slot. They then compare the stack's amount against a per-stack cache to
 * raise amount-changed, equipped and unequipped events. TryEquip merges or swaps items between a
 * source collection and a slot, TryUnequip moves slot contents to a destination collection, and
 * the unlocked-slot methods limit which slots count as available through an optional global
 * integer variable.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using Opsive.Shared.Inventory;
using Opsive.UltimateInventorySystem.Core.DataStructures;
using Opsive.UltimateInventorySystem.Core.InventoryCollections;
using UnityEngine;

namespace TalviNex
{
    public class EquipmentInventory : Opsive.UltimateInventorySystem.Core.InventoryCollections.Inventory
    {
        /// <summary>
        /// All three callbacks share one signature: the slot that changed and an ItemInfo
        /// describing the stack involved.
        /// </summary>
        public delegate void EquippedCallback(Opsive.UltimateInventorySystem.Core.InventoryCollections.ItemSlot sender, ItemInfo itemInfo);
        public delegate void UnequippedCallback(Opsive.UltimateInventorySystem.Core.InventoryCollections.ItemSlot sender, ItemInfo itemInfo);
        public delegate void ItemAmountChangedCallback(Opsive.UltimateInventorySystem.Core.InventoryCollections.ItemSlot sender, ItemInfo itemInfo);
        
        /// <summary>
        /// Filled by the _itemSlotCollection getter. It stays null while the first collection is
        /// not an ItemSlotCollection, so the cast is retried on each access.
        /// </summary>
        private ItemSlotCollection _cachedItemSlotCollection;
        
        public event EquippedCallback OnEquipped;
        public event UnequippedCallback OnUnequipped;
        public event ItemAmountChangedCallback OnItemAmountChanged;
        
        /// <summary>
        /// Last seen amount per slot stack, used to tell a first add (0 to positive) from a top-up
        /// and a removal from a positive amount. Missing entries read as 0 and are inserted on
        /// lookup; the whole map is only cleared when OnValidate replaces the slot collection.
        /// </summary>
        private Dictionary<ItemStack, int> _cachedItemStackAmounts = new Dictionary<ItemStack, int>();

        private ItemSlotCollection _itemSlotCollection
        {
            get
            {
                if (_cachedItemSlotCollection == default)
                {
                    _cachedItemSlotCollection = m_ItemCollections[0] as ItemSlotCollection;
                }

                return _cachedItemSlotCollection;
            }
        }
        /// <summary>
        /// Null when the first collection is not an ItemSlotCollection.
        /// </summary>
        public ItemSlotSet ItemSlotSet => _itemSlotCollection?.ItemSlotSet;
        
        /// <summary>
        /// Zero means no limit variable: GetUnlockedItemSlotsCount then treats every slot in the
        /// set as unlocked.
        /// </summary>
        [field: SerializeField]
        [field: TalviNex.GlobalVariableSelector(TalviNex.GlobalVariableData.Type.Int, true, true, "")]
        public int UnlockedSlotCountGlobalVariableID { get; private set; }

        private void OnValidate()
        {
            // In edit mode, Deserialize here and the matching Serialize at the end bracket the
            // edits below, so changes made by validation are written back.
            if (!Application.isPlaying)
            {
                Deserialize(); // IItemCollection 인터페이스가 Unity Serialize를 건너뜀
            }
            
            if (m_ItemCollections is null)
            {
                return;
            }
            
            if (m_ItemCollections.Count != 1)
            {
                // Extra collections are dropped, and an empty list gets a placeholder that is
                // replaced below.
                if (m_ItemCollections.Count > 1)
                {
                    m_ItemCollections.RemoveRange(1, m_ItemCollections.Count - 1);
                }
                else
                {
                    m_ItemCollections.Add(null);
                }
                m_ItemCollections.Capacity = 1;
            }
            
            // A null placeholder or a collection of another type is replaced by a fresh
            // ItemSlotCollection. The amount cache is emptied because its stacks belonged to the
            // discarded collection.
            if (!(m_ItemCollections[0] is ItemSlotCollection))
            {
                ItemSlotCollection itemSlotCollection = new ItemSlotCollection();
                m_ItemCollections[0] = itemSlotCollection;
                
                _cachedItemStackAmounts.Clear();
            }

            if (!Application.isPlaying)
            {
                Serialize();
            }
        }

        public override void Awake()
        {
            // Subscriptions go through the cached property, so the first collection must already
            // be an ItemSlotCollection here; otherwise the property is null.
            base.Awake();

            _itemSlotCollection.OnItemAdded += SlotCollection_ItemAdded;
            _itemSlotCollection.OnItemRemoved += SlotCollection_ItemRemoved;
        }

        protected override void OnDestroy()
        {
            _itemSlotCollection.OnItemAdded -= SlotCollection_ItemAdded;
            _itemSlotCollection.OnItemRemoved -= SlotCollection_ItemRemoved;
            
            base.OnDestroy();
        }

        /// <summary>
        /// Runs for every item added to the slot collection. Example: a slot stack goes from 0 to
        /// 3, so OnItemAmountChanged and OnEquipped fire and the cache stores 3. Adding 2 more (3
        /// to 5) then fires only OnItemAmountChanged and stores 5.
        /// </summary>
        private void SlotCollection_ItemAdded(ItemInfo originalItemInfo, ItemStack addedItemStack)
        {
            // Stacks that map to no slot of the set, or a missing ItemSlotSet, raise no events.
            if (!TryGetItemSlotByStack(addedItemStack, out Opsive.UltimateInventorySystem.Core.InventoryCollections.ItemSlot itemSlot))
            {
                return;
            }

            ItemInfo itemInfo = new ItemInfo(addedItemStack);
            
            int previousAmount = GetPreviousItemStackAmount(addedItemStack);
            // Raised before the comparison, so it fires even when the cached amount already
            // matches.
            OnItemAmountChanged?.Invoke(itemSlot, itemInfo);

            if (previousAmount != addedItemStack.Amount)
            {
                if (previousAmount == 0)
                {
                    Debug.Log($"[{nameof(EquipmentInventory)}] Added {this.name} : {itemSlot.Name} ({itemSlot.Category}) / {addedItemStack}");
                    OnEquipped?.Invoke(itemSlot, itemInfo);
                }
                
                SetPreviousItemStackAmount(addedItemStack, addedItemStack.Amount);
            }
        }

        /// <summary>
        /// Mirrors SlotCollection_ItemAdded: OnUnequipped fires whenever the cached amount was
        /// positive and differs from the stack's current amount. A partial removal from 5 to 3
        /// therefore fires it, as does a removal to 0. Unlike the other events, it receives the
        /// removed ItemInfo itself rather than one rebuilt from the stack.
        /// </summary>
        private void SlotCollection_ItemRemoved(ItemInfo removedItemInfo)
        {
            ItemStack removedStack = removedItemInfo.ItemStack;
            if (!TryGetItemSlotByStack(removedStack, out Opsive.UltimateInventorySystem.Core.InventoryCollections.ItemSlot itemSlot)) 
            {
                return;
            }

            OnItemAmountChanged?.Invoke(itemSlot, new ItemInfo(removedStack));

            // An unseen stack counts as 0, so its removal fires no OnUnequipped.
            if (!_cachedItemStackAmounts.TryGetValue(removedStack, out int previousAmount))
            {
                previousAmount = 0;
                _cachedItemStackAmounts[removedStack] = previousAmount;
            }
            
            if (previousAmount != removedStack.Amount)
            {
                if (previousAmount > 0)
                {
                    Debug.Log($"[{nameof(EquipmentInventory)}] Removed {this.name} : {itemSlot.Name} ({itemSlot.Category}) / {removedStack}");
                    OnUnequipped?.Invoke(itemSlot, removedItemInfo);
                }
                    
                SetPreviousItemStackAmount(removedStack, removedStack.Amount);
            }
        }

        /// <summary>
        /// A null stack logs the missing-ItemSlotSet error and counts as 0; an unseen stack is
        /// recorded at 0 before being returned.
        /// </summary>
        private int GetPreviousItemStackAmount(ItemStack itemStack)
        {
            if (itemStack == null)
            {
                LogItemSlotSetInvalid();
                return 0;
            }

            if (!_cachedItemStackAmounts.TryGetValue(itemStack, out int previousAmount))
            {
                previousAmount = 0;
                _cachedItemStackAmounts[itemStack] = previousAmount;
            }

            return previousAmount;
        }
        
        private void SetPreviousItemStackAmount(ItemStack itemStack, int amount)
        {
            if (itemStack == null)
            {
                LogItemSlotSetInvalid();
                return;
            }

            _cachedItemStackAmounts[itemStack] = amount;
        }
        
        /// <summary>
        /// Resolves a stack to its slot through the slot collection's index and the set's GetSlot.
        /// A missing ItemSlotSet logs an error and returns false, and an empty result from GetSlot
        /// also returns false.
        /// </summary>
        private bool TryGetItemSlotByStack(ItemStack targetStack, out Opsive.UltimateInventorySystem.Core.InventoryCollections.ItemSlot targetItemSlot)
        {
            targetItemSlot = default;
            
            ItemSlotSet itemSlotSet = _itemSlotCollection.ItemSlotSet;
            if (!itemSlotSet)
            {
                LogItemSlotSetInvalid();
                return false;
            }

            int slotIndex = _itemSlotCollection.GetItemSlotIndex(targetStack);

            Opsive.UltimateInventorySystem.Core.InventoryCollections.ItemSlot? addedItemSlot = itemSlotSet.GetSlot(slotIndex);
            if (!addedItemSlot.HasValue)
            {
                return false;
            }

            targetItemSlot = addedItemSlot.Value;
            return true;
        }
        
        /// <summary>
        /// Looks the name up in the slot set. An unknown name (index -1) or a missing set yields
        /// ItemInfo.None, the latter with a logged error.
        /// </summary>
        public ItemInfo GetItemInfoBySlotName(string slotName)
        {
            ItemSlotSet itemSlotSet = _itemSlotCollection.ItemSlotSet;
            if (!itemSlotSet)
            {
                LogItemSlotSetInvalid();
                return ItemInfo.None;
            }

            int slotIndex = itemSlotSet.GetIndexOf(slotName);
            if (slotIndex == -1)
            {
                return ItemInfo.None;
            }
            
            return _itemSlotCollection.GetItemInfoAtSlot(slotIndex);
        }

        /// <summary>
        /// Reports only the slot that the item type targets; what the slot currently holds is not
        /// examined. Slots at or beyond the unlocked count are rejected: with 3 unlocked slots, a
        /// target index of 3 or 4 returns false.
        /// </summary>
        public bool TryGetSuitableSlotByItem(ItemInfo itemInfo, out Opsive.UltimateInventorySystem.Core.InventoryCollections.ItemSlot itemSlot)
        {
            itemSlot = default;
            
            if (itemInfo == ItemInfo.None || itemInfo.Amount == 0)
            {
                return false;
            }
            
            if (!this.ItemSlotSet)
            {
                return false;
            }
            
            int slotIndex = _itemSlotCollection.GetTargetSlotIndex(itemInfo.Item);
            if (slotIndex == -1 || slotIndex >= this.GetUnlockedItemSlotsCount())
            {
                return false;
            }
            itemSlot = this.ItemSlotSet.ItemSlots[slotIndex];
            return true;
        }
        
        /// <summary>
        /// Merges into the target slot when it is empty or holds a stackable-equivalent item;
        /// otherwise it swaps the slot's items with the source collection. Returns true when some
        /// items moved.
        /// </summary>
        public bool TryEquip(ItemInfo equipItemInfo)
        {
            if (equipItemInfo == ItemInfo.None || equipItemInfo.Amount == 0)
            {
                return false;
            }

            if (!_itemSlotCollection.ItemSlotSet)
            {
                LogItemSlotSetInvalid();
                return false;
            }

            int slotIndex = _itemSlotCollection.GetTargetSlotIndex(equipItemInfo.Item);
            if (slotIndex == -1)
            {
                return false;
            }

            ItemStack unequippingItemStack = _itemSlotCollection.GetItemStackAtSlot(slotIndex);
            int unequippingAmount = unequippingItemStack?.Amount ?? 0;
            // Free room in the slot. Example: MaxItemAmount 10 with 7 already equipped gives 3, so
            // equipping 5 is clamped to 3 below. A slot already at or above the maximum gives 0,
            // and the merge is refused.
            int equippingSpaceAmount = Mathf.Max(MaxItemAmount - unequippingAmount, 0);

            ItemStack equippingItemStack = equipItemInfo.ItemStack;
            ItemCollection equippingItemCollection = equipItemInfo.ItemCollection;

            // An empty slot counts as mergeable regardless of item type.
            if (unequippingAmount == 0 || Opsive.UltimateInventorySystem.Core.Item.AreStackableEquivalent(equipItemInfo.Item, unequippingItemStack?.Item))
            {
                //같은 아이템이거나 비어있음 바로 넣으면 됨.
                if (equippingSpaceAmount == 0)
                {
                    return false;
                }

                // Rebuilds the info with the clamped amount so that no more than the free room is
                // moved.
                equipItemInfo = (ItemInfo)(Mathf.Min(equippingSpaceAmount, equipItemInfo.Amount), equipItemInfo);
                if (equippingItemCollection == null) // 드랍된거 주웠을 때.
                {
                    // Without a source collection, the items are added straight into the slot;
                    // success means at least one item was accepted.
                    return _itemSlotCollection.AddItem(equipItemInfo, slotIndex).Amount > 0;
                }

                // GiveItem moves the items from the source collection into the slot collection,
                // and any rejected part is put back into the source at the original stack. A null
                // result counts as failure; otherwise success needs a positive moved amount.
                ItemInfo? result =
                    equippingItemCollection.GiveItem(equipItemInfo, _itemSlotCollection,
                        (ItemInfo rejected) =>
                        {
                            equippingItemCollection.AddItem(rejected, equippingItemStack);
                        });

                if (result == null)
                {
                    return false;
                }

                return result.Value.Amount > 0;
            }
            
            // 교체하는 경우.

            if (equippingItemCollection == null) // 드랍 된 거는 교체 안됨.
            {
                return false;
            }

            // 지우고 교환함. 드랍된 거를 이런식으로 교환하면 문제 생김.
            ItemInfo temporaryRemovedUnequippingItems = _itemSlotCollection.RemoveItem(slotIndex);
            
            // The slot is emptied first, so this counts how many of the new items fit into the
            // freed slot; only that many are taken from the source.
            int canCount = InventoryUtility.CanAddItem(equipItemInfo, _itemSlotCollection);
            
            ItemInfo temporaryRemovedEquippingItems = equippingItemCollection.RemoveItem(new ItemInfo(equipItemInfo, canCount));
            // If the source cannot take back every removed slot item, both removals are undone by
            // re-adding each side's items where they came from, and the swap fails.
            if (InventoryUtility.CanAddItem(temporaryRemovedUnequippingItems, equippingItemCollection) !=
                temporaryRemovedUnequippingItems.Amount)
            {
                // 문제 있음. 원상 복구
                _itemSlotCollection.AddItem(temporaryRemovedUnequippingItems, slotIndex);
                equippingItemCollection.AddItem(temporaryRemovedEquippingItems, equippingItemStack);

                return false;
            }

            // Commits the swap: the old slot items go to the source and the new items go to the
            // slot. Each call passes the stack the other side gave up as its target stack
            // argument.
            InventoryUtility.AddItem(equippingItemCollection, temporaryRemovedUnequippingItems,
                temporaryRemovedEquippingItems.ItemStack);

            InventoryUtility.AddItem(_itemSlotCollection, 
                temporaryRemovedEquippingItems, 
                temporaryRemovedUnequippingItems.ItemStack);
            
            return true;
        }
        
        /// <summary>
        /// Moves as much of the slot's stack as the destination can accept and returns true only
        /// when the whole stack moved. Example: the slot holds 5 and the destination accepts 3, so
        /// 3 are moved, 2 stay equipped and the result is false. An out-of-range index (including
        /// -1 from a failed lookup), an empty slot or a destination without an inventory also
        /// return false.
        /// </summary>
        private bool TryUnequip(int slotIndex, ItemCollection destinationCollection)
        {
            if (slotIndex < 0 || slotIndex >= _itemSlotCollection.SlotCount || destinationCollection?.Inventory == null)
            {
                return false;
            }

            ItemStack slotItemStack = _itemSlotCollection.GetItemStackAtSlot(slotIndex);
            if (slotItemStack == null)
            {
                return false;
            }
            
            ItemInfo allItemInfo = new ItemInfo(slotItemStack.ItemAmount);
            int removeCanAmount = InventoryUtility.CanAddItem(allItemInfo, destinationCollection);

            if (removeCanAmount > 0)
            {
                var removedItemInfo = _itemSlotCollection.RemoveItem(slotIndex, removeCanAmount);
                InventoryUtility.AddItem(destinationCollection, new ItemInfo(removedItemInfo.Item, removeCanAmount));
            }

            return removeCanAmount == allItemInfo.Amount;
        }
        
        /// <summary>
        /// An unknown slot name gives index -1, which the private overload rejects.
        /// </summary>
        public bool TryUnequip(string slotName, ItemCollection destinationCollection)
        {
            ItemSlotSet itemSlotSet = _itemSlotCollection.ItemSlotSet;
            if (!itemSlotSet)
            {
                LogItemSlotSetInvalid();
                return false;
            }
            
            int slotIndex = itemSlotSet.GetIndexOf(slotName);
            return TryUnequip(slotIndex, destinationCollection);
        }

        /// <summary>
        /// Unequips whatever occupies the slot that the item's type targets, not necessarily the
        /// stack described by unequipItemInfo. The amount in unequipItemInfo only has to be
        /// non-zero.
        /// </summary>
        public bool TryUnequip(ItemInfo unequipItemInfo, ItemCollection destinationCollection)
        {
            if (unequipItemInfo == ItemInfo.None || unequipItemInfo.Amount == 0 || destinationCollection == null)
            {
                return false;
            }
            
            if (!_itemSlotCollection.ItemSlotSet)
            {
                LogItemSlotSetInvalid();
                return false;
            }

            int slotIndex = _itemSlotCollection.GetTargetSlotIndex(unequipItemInfo.Item);
            
            return TryUnequip(slotIndex, destinationCollection);
        }
        
        private void LogItemSlotSetInvalid()
        {
            Debug.LogException(new InvalidOperationException($"[{nameof(EquipmentInventory)}] ItemSlotSet이 설정되지 않았습니다."));
        }
        
        /// <summary>
        /// With no variable ID, every slot in the set is unlocked (0 if there is no set). Otherwise
        /// the global int is clamped at 0 but not to the slot count: a value of -2 gives 0, and a
        /// value of 8 with 5 slots gives 8.
        /// </summary>
        public int GetUnlockedItemSlotsCount()
        {
            if (UnlockedSlotCountGlobalVariableID == 0)
            {
                if (!ItemSlotSet)
                {
                    return 0;
                }
                
                return ItemSlotSet.ItemSlots.Count;
            }
           
            return Mathf.Max(TalviNex.GlobalVariable.Get<int>(UnlockedSlotCountGlobalVariableID), 0);
        }
        
        /// <summary>
        /// Returns the first unlocked-count slots in set order. Example: 5 slots with 3 unlocked
        /// yields the first 3. A count equal to the slot count returns the list itself, and a
        /// larger count such as 8 yields all 5 because Take stops at the end.
        /// </summary>
        public IEnumerable<Opsive.UltimateInventorySystem.Core.InventoryCollections.ItemSlot> GetUnlockedItemSlots()
        {
            int unlockedSlotsCount = GetUnlockedItemSlotsCount();
            if (!ItemSlotSet || unlockedSlotsCount == 0)
            {
                return Enumerable.Empty<Opsive.UltimateInventorySystem.Core.InventoryCollections.ItemSlot>();
            }

            IReadOnlyList<Opsive.UltimateInventorySystem.Core.InventoryCollections.ItemSlot> itemSlots = ItemSlotSet.ItemSlots;
            if(unlockedSlotsCount == itemSlots.Count)
            {
                return itemSlots;
            }
            return itemSlots.Take(unlockedSlotsCount);
        }
    }
}
