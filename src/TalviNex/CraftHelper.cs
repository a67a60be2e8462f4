using System.Collections;
using System.Collections.Generic;
using Opsive.Shared.Inventory;
using Opsive.UltimateInventorySystem.Core;
using Opsive.UltimateInventorySystem.Core.DataStructures;
using Opsive.UltimateInventorySystem.Core.InventoryCollections;
using Opsive.UltimateInventorySystem.Crafting;
using Opsive.UltimateInventorySystem.Exchange;
using Opsive.UltimateInventorySystem.ItemActions;
using Opsive.UltimateInventorySystem.UI.Panels;
using Opsive.UltimateInventorySystem.UI.Panels.ItemViewSlotContainers;
using Opsive.UltimateInventorySystem.UI.Views.ItemViewSlots;
using UnityEngine;

namespace TalviNex
{
    public abstract class CraftHelper : InventoryPanelBinding
    {
        [SerializeField]protected uint _crafterIdentifier;
        [SerializeField]protected DisplayPanel _UIPanel;
        
        protected Crafter _crafter;
        protected Opsive.UltimateInventorySystem.Core.InventoryCollections.Inventory _crafterInventory;
        
        protected List<ItemDefinition> _craftIngredientItems = new List<ItemDefinition>();
        
        protected abstract IEnumerator Crafting(List<ItemDefinition> itemDefinitions, params object[] args);
        protected abstract IEnumerator CraftSuccess(CraftingOutput output);
        protected abstract void CraftFail();
        public void Craft()
        {
            if(_crafter == null)
            {
                Debug.LogError("Crafter가 비어있습니다!");
            }
            
            if (CanCraft() == false)
            {
                return;
            }

            CraftInternal();
        }
        protected virtual void CraftInternal()
        {
            _craftIngredientItems.Clear();
            foreach (ItemStack stack in _crafterInventory.MainItemCollection.GetAllItemStacks())
            {
                _craftIngredientItems.Add(stack.Item.ItemDefinition);
            }

            m_Inventory.StartCoroutine(Crafting(_craftIngredientItems));
        }
        public void CancelCraft()
        {
            ResetCraft();
            _UIPanel.Close();
        }
        public void SetItemInCraftSlot(ItemInfo info)
        {
            m_Inventory.MainItemCollection.GiveItem(info, _crafterInventory.MainItemCollection, (ItemInfo rejected) =>
            {
#if TALVINEX_DEBUG
                Debug.LogError("등록 가능한 아이템이 아닙니다!");
#endif
                m_Inventory.MainItemCollection.AddItem(rejected, rejected.ItemStack);
            });
        }
        public virtual void ResetCraft()
        {
            _crafterInventory.MainItemCollection.GiveAllItems(m_Inventory.MainItemCollection);
        }
        /// <summary>
        /// Crafter 인벤토리 슬롯에 아이템이 추가 되었을 때 콜백 메서드
        /// , 인벤토리 슬롯에 아이템이 추가되었는지에 대한 처리는 각자 인벤토리 기호에 맞게 재정의해서 사용
        /// </summary>
        /// <param name="itemInfo"></param>
        public virtual void OnItemAddedCrafterInventory(ItemInfo itemInfo)
        {
            SetItemInCraftSlot(itemInfo);
        }

        protected virtual bool CanCraft() => true;

        public override void OnOpen()
        {
            Opsive.UltimateInventorySystem.Core.InventoryCollections.InventoryIdentifier information = InventorySystemManager.GetInventoryIdentifier(_crafterIdentifier);
            if (information == null) {
                Debug.LogError(string.Format("The Inventory Identifier with ID '{0}' could not be found", _crafterIdentifier), gameObject);
                return;
            }

            _crafterInventory = information.Inventory;
            _crafter = information.GetComponent<Crafter>();
        }

        protected override void OnInventoryBound()
        {
            
        }
    }
}
