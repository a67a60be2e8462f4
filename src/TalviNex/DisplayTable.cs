/*
 * Keeps a table's displayed objects in step with its inventory and limits what its storage box
 * accepts by category. Awake hooks RefreshDisplay to inventory updates and FilterCallback to the
 * storage box's DisableFilter, and Start then draws the initial state. Each refresh clears every
 * slot under the display parent. It then instantiates each stack's DisplayPrefab into the slot
 * with the same index as that stack.
 */
using Opsive.UltimateInventorySystem.Core;
using Opsive.UltimateInventorySystem.Core.DataStructures;
using Opsive.UltimateInventorySystem.Core.InventoryCollections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Localization;

namespace TalviNex
{
    /// <summary>
    /// Each value is a single bit, so categories combine into masks such as _allowedCategories.
    /// </summary>
    public enum DisplayableCategory : int
    {
        Painting        = 1 << 0,
        Doll            = 1 << 1,
        Plant           = 1 << 2, 
        D = 1 << 3,
    }

    [RequireComponent(typeof(Inventory))]
    [RequireComponent(typeof(ItemStorageBox))]
    public class DisplayTable : MonoBehaviour
    {
        public struct ExtraData : IUIData
        {
            public LocalizedString TableTitle;
        }

        [SerializeField, NodeCanvas.EnumFlags]
        private DisplayableCategory _allowedCategories;

        [SerializeField, Space]
        private Transform _displayObjectParent;

        [SerializeField]
        private SafeDestroy _safeDestroy;
        private Inventory _inventory;
        private ItemStorageBox _itemStorageBox;
        private void Awake()
        {
            _inventory = GetComponent<Inventory>();
            _inventory.OnInventoryUpdated += RefreshDisplay;

            _itemStorageBox = GetComponent<ItemStorageBox>();
            _itemStorageBox.DisableFilter += FilterCallback;
        }

        private void OnDestroy()
        {
            _inventory.OnInventoryUpdated -= RefreshDisplay;
        }

        private void Start()
        {
            RefreshDisplay();
        }

        public void RefreshDisplay()
        {
            // Only each slot's first child is removed, which matches the single prefab placed into
            // each slot below.
            foreach(Transform child in _displayObjectParent)
            {
                if(child.childCount > 0)
                {
                    _safeDestroy.DestroyThrough(child.GetChild(0).gameObject);
                }
            }

            IReadOnlyList<ItemStack> allItemStacks = _inventory.MainItemCollection.GetAllItemStacks();

            for (int i = 0; i < allItemStacks.Count; i++)
            {
                ItemStack itemStack = allItemStacks[i];
                if (itemStack.Item != null && itemStack.Item.ItemDefinition.TryGetAttributeValue("DisplayPrefab", out GameObject prefab, true))
                {
                    if (prefab == null)
                    {
                        Debug.LogWarning("'" + itemStack.Item.name + "'의 DisplayPrefab 속성에 값이 없습니다!");
                        continue;
                    }
                    // Slots follow the stack index, so a stack without the attribute leaves its
                    // slot empty, and stacks past the last slot are not shown.
                    if (i >= _displayObjectParent.childCount)
                    {
                        break;
                    }
                    Instantiate(prefab, _displayObjectParent.GetChild(i), false);
                }
            }
        }

        private bool FilterCallback(Item item)
        {
            if (item == null
                || item.TryGetAttributeValue("DisplayableCategory", out DisplayableCategory category, true, true) == false
                || ((category & _allowedCategories) == (category)))
            {
                return false;
            }
            return true;
        }
    }
}
