/*
 * Keeps an animator's sprite-sheet swap pairs in step with the item in one named equipment slot.
 * On enable it reads the slot's current item and adds the pairs held in that item's SkinSheet
 * attribute. Equip events for the same slot add pairs, and unequip events remove the leaving
 * item's pairs. Awake checks the references and the slot name and disables the component if any is
 * missing; otherwise it subscribes to the inventory events, and OnDestroy releases them.
 */
using Opsive.UltimateInventorySystem.Core.DataStructures;
using Opsive.UltimateInventorySystem.Core.InventoryCollections;
using TalviNex.Core.Animation;
using TalviNex.Core.DataAsset;
using TriInspector;
using UnityEngine;

namespace TalviNex
{
    public class SkinSpriteSheetSwapper : MonoBehaviour
    {
        // SerializeFields
        // ======================================================
        [SerializeField, Required] private AnimatorSpriteSheetSwapper _spriteSheetSwapper;
        [SerializeField, Required] private EquipmentInventory _equipmentInventory;
        /// <summary>
        /// Must equal a slot name exactly: the handlers compare with ordinary string equality, and
        /// an empty name is rejected in Awake.
        /// </summary>
        [SerializeField] private string _targetSlotName = string.Empty;
        
        // Methods
        // ======================================================
        private void Awake()
        {
            // A missing reference disables the component before it subscribes, so no handlers are
            // attached.
            if (!_spriteSheetSwapper || !_equipmentInventory)
            {
                Debug.LogError($"[{nameof(SkinSpriteSheetSwapper)}] 컴포넌트가 설정되지 않았습니다.", this.gameObject);
                enabled = false;
                return;
            }
            
            if (string.IsNullOrEmpty(_targetSlotName))
            {
                Debug.LogError($"[{nameof(SkinSpriteSheetSwapper)}] 대상 슬롯을 설정하지 않았습니다.", this.gameObject);
                enabled = false;
                return;
            }

            // These are attached in Awake and removed only in OnDestroy, so equip and unequip
            // events are still handled while the component is disabled.
            _equipmentInventory.OnEquipped += EquipmentInventory_Equipped;
            _equipmentInventory.OnUnequipped += EquipmentInventory_Unequipped;
        }

        private void OnDestroy()
        {
            if (_equipmentInventory)
            {
                _equipmentInventory.OnEquipped -= EquipmentInventory_Equipped;
                _equipmentInventory.OnUnequipped -= EquipmentInventory_Unequipped;
            }
        }
        
        private void OnEnable()
        {
            // If the inventory has since been destroyed, only an error is logged and nothing is
            // applied.
            if (!_equipmentInventory)
            {
                Debug.LogError($"[{nameof(SkinSpriteSheetSwapper)}] 장비 인벤토리가 설정되지 않았거나 존재하지 않습니다.", this.gameObject);
                return;
            }
            
            var info = _equipmentInventory.GetItemInfoBySlotName(_targetSlotName);
            
            // An Amount of zero is treated as an empty slot, so no pairs are added.
            if (info.Amount == 0)
            {
                return;
            }
            
            if (!TryGetSkinSheet(info, out var swapPairAssets))
            {
                return;
            }
        
            // This runs on every enable, so the current item's pairs are added again after each
            // disable and enable cycle.
            ApplySwapPairAssets(swapPairAssets);
        }

        private void ApplySwapPairAssets(System.Collections.Generic.IEnumerable<SpriteSheetSwapPairAsset> assets)
        {
            foreach (var asset in assets)
            {
                _spriteSheetSwapper.AddSwapPair(asset);
            }
        }
        
        /// <summary>
        /// Returns false with a null array when the info holds no item; otherwise it returns the
        /// result of reading the item's SkinSheet attribute as an array of swap pair assets.
        /// </summary>
        private bool TryGetSkinSheet(ItemInfo info, out SpriteSheetSwapPairAsset[] assets)
        {
            assets = null;
            
            var item = info.Item;
            if (item == null)
            {
                return false;
            }

            return item.TryGetAttributeValue("SkinSheet", out assets, true, true);
        }

        private void EquipmentInventory_Equipped(Opsive.UltimateInventorySystem.Core.InventoryCollections.ItemSlot slot, ItemInfo info)
        {
            // Events for any other slot are ignored.
            if (slot.Name != _targetSlotName)
            {
                return;
            }
            
            if (!TryGetSkinSheet(info, out var swapPairAssets))
            {
                return;
            }
        
            ApplySwapPairAssets(swapPairAssets);
        }
        
        /// <summary>
        /// Reads the leaving item's own SkinSheet and removes each of its pairs, undoing what the
        /// equip handler added for that item.
        /// </summary>
        private void EquipmentInventory_Unequipped(Opsive.UltimateInventorySystem.Core.InventoryCollections.ItemSlot slot, ItemInfo info)
        {
            if (slot.Name != _targetSlotName)
            {
                return;
            }
            
            if (!TryGetSkinSheet(info, out var swapPairAssets))
            {
                return;
            }
        
            foreach (var asset in swapPairAssets)
            {
                _spriteSheetSwapper.RemoveSwapPair(asset);
            }
        }
    }
}
