using System;
using System.Collections.Generic;
using System.Linq;
using Opsive.UltimateInventorySystem.Core;
using Opsive.UltimateInventorySystem.Core.DataStructures;
using Opsive.UltimateInventorySystem.Core.InventoryCollections;
using UnityEngine;

namespace TalviNex
{
    /// <summary>
    /// 인벤토리 내부에 퀵 슬롯을 삽입합니다.<br/>
    /// 최대 슬롯 사이즈는 <see cref="_maxQuickSlotSize"/> 입니다. 이 숫자보다 많은 아이템이 들어올 경우 앞에서부터 채워집니다.
    /// </summary>
    public class QuickSlotController : MonoBehaviour
    {
        /// <summary>
        /// 퀵 슬롯에 표시할 최대 아이템 수입니다.
        /// </summary>
        [SerializeField] private int _maxQuickSlotSize = 6;
        
        /// <summary>
        /// 퀵 슬롯 데이터를 가져올 인벤토리
        /// </summary>
        [SerializeField] private Inventory _inventory;

        /// <summary>
        /// 이 퀵 슬롯 컨트롤러에서 잡을 대상 아이템 카테고리
        /// </summary>
        [SerializeField] private ItemCategory[] _selectedCategories;

        /// <summary>
        /// <see cref="SelectedIndex"/>가 변경될 때마다 호출됩니다.<br/>
        /// arg1 : before data<br/>
        /// arg2 : after data<br/>
        /// arg3 : change direction [-1, 1]
        /// </summary>
        public Action<ItemInfo?, ItemInfo?, int> OnChangedQuickSlotIndex;

        /// <summary>
        /// 퀵 슬롯 데이터가 갱신될 때마다 호출됩니다.
        /// </summary>
        public Action<ItemInfo?> OnUpdateQuickSlotData;
        
        /// <summary>
        /// 레거시 행동을 비활성화 합니다.
        /// </summary>
        [field: SerializeField] public bool DisableLegacyControls { get; private set; } = true;
        
        private int _selectedIndex;
        
        public Inventory Inventory => _inventory;
        
        public event Action<ItemInfo /*useData*/> OnUseQuickSlot;
        
        /// <summary>
        /// 현재 퀵 슬롯 인덱스의 데이터를 반환합니다. 인덱스 초과 혹은 미만일 경우 null을 반환합니다.<br/>
        /// [주의] 초기값을 설정하고 싶다면 OnUpdateQuickSlotData를 참조하세요.
        /// </summary>
        public ItemInfo? CurrentSlotItem => GetQuickSlotItem(_selectedIndex);
        
        /// <summary>
        /// 퀵 슬롯 아이템을 활성화 및 사용할 수 있는 지 여부입니다.
        /// </summary>
        public bool CanUseQuickSlot { get; set; } = true;

        /// <summary>
        /// Visible slot count: with 9 matching definitions and a maximum of 6, only the first 6 are
        /// reachable by cycling.
        /// </summary>
        private int _quickSlotItemCount => Mathf.Min(_items.Count, _maxQuickSlotSize);
        
        private Dictionary<ItemDefinition, ItemInfo> _items = new();

        /// <summary>
        /// 입력된 인벤토리 쿼리 결과의 선택된 퀵 슬롯 아이템을 발동시키려는 의도를 보냅니다.
        /// </summary>
        public void UseQuickSlot()
        {
            // When blocked, no use event is raised even if a slot is selected.
            if (!CanUseQuickSlot)
                return;
            
            var item = GetQuickSlotItem(_selectedIndex);
            // An empty or out-of-range slot raises nothing.
            if (item.HasValue)
            {
                OnUseQuickSlot?.Invoke(item.Value);
            }
        }

        /// <summary>
        /// 지정한 아이템을 즉시 퀵 슬롯에 장착합니다.
        /// </summary>
        public bool EquipDesignatedItem(ItemDefinition itemToEquip)
        {
            for (int i = 0; i < _items.Count; i++)
            {
                var arr = _items.Values.ToArray();
                var item = arr[i];
                if (item.Item.ItemDefinition.ID != itemToEquip.ID)
                    continue;
                
                // 조회된 아이템이 이미 선택되어있냐?
                var beforeIndex = _selectedIndex;
                // Reselecting the current item raises no change event but still counts as success.
                if (i != beforeIndex)
                {
                    _selectedIndex = i;
                    
                    // The previous index may lie past the current items, so it is reported as null
                    // instead of indexing out of bounds.
                    var beforeSource = beforeIndex >= 0 && beforeIndex < arr.Length ? arr[beforeIndex] : (ItemInfo?)null;
                    var afterSource = arr[i];
                    // Direction only reflects index order, not a wrap-around.
                    var dir = beforeIndex < i ? 1 : -1;
                    OnChangedQuickSlotIndex?.Invoke(beforeSource, afterSource, dir);
                }
                
                return true;
            }
            
            return false;
        }

        /// <summary>
        /// 퀵 슬롯을 다음 슬롯으로 이동합니다.
        /// </summary>
        public void MoveNextSlot()
        {
            // Post-increment keeps the old index in before, so listeners get the item that was
            // selected.
            var before = _selectedIndex++;
            
            if (_selectedIndex >= _quickSlotItemCount)
            {
                _selectedIndex = 0;
            }

            // before can be out of range, for example after the item list shrank, and is then
            // reported as null.
            OnChangedQuickSlotIndex?.Invoke(GetQuickSlotItem(before), GetQuickSlotItem(_selectedIndex), 1);
        }

        /// <summary>
        /// 퀵 슬롯을 이전 슬롯으로 이동합니다.
        /// </summary>
        public void MovePreviousSlot()
        {
            var before = _selectedIndex--;
            
            if (_selectedIndex < 0)
            {
                // With no items this stays 0 rather than -1. GetQuickSlotItem(0) then yields null.
                _selectedIndex = Mathf.Max(_quickSlotItemCount - 1, 0);
            }
            
            OnChangedQuickSlotIndex?.Invoke(GetQuickSlotItem(before), GetQuickSlotItem(_selectedIndex), -1);
        }

        private ItemInfo? GetQuickSlotItem(int index)
        {
            // 인덱스 초과를 막기 위한 안전장치
            if (index >= _quickSlotItemCount || index < 0)
                return null;

            return _items.ElementAt(index).Value;
        }
        
        #region Update Items
        /// <summary>
        /// Subscription is paired with OnDisable so a disabled controller gets no inventory
        /// callbacks.
        /// </summary>
        private void OnEnable()
        {
            if (_inventory)
            {
                RegisterUpdateFunction();
            }
        }

        private void OnDisable()
        {
            if (_inventory)
            {
                UnregisterUpdateFunction();
            }
        }

        private void RegisterUpdateFunction()
        {
            _inventory.OnInventoryUpdated += UpdateQuickSlotItems;
            // Refresh right after subscribing so listeners receive the initial slot data without
            // waiting for an inventory change.
            UpdateQuickSlotItems();
        }

        private void UnregisterUpdateFunction()
        {
            _inventory.OnInventoryUpdated -= UpdateQuickSlotItems;
        }

        /// <summary>
        /// Update quick slot items.<br/>
        /// We are using the base dictionary so that we don't need to reorder indexes again.
        /// </summary>
        private void UpdateQuickSlotItems()
        {
            // Rebuilt from scratch on every inventory change, so a slot index is only a position
            // in this enumeration and may point at a different item after an update.
            _items.Clear();
            foreach (var stack in _inventory.MainItemCollection.GetAllItemStacks())
            {
                // Null items are skipped. A category also matches its subcategories through
                // InherentlyContains.
                if (stack.Item != null && _selectedCategories.Any(c => c.InherentlyContains(stack.Item.Category)))
                {
                    if (!_items.ContainsKey(stack.Item.ItemDefinition))
                    {
                        _items.Add(stack.Item.ItemDefinition, new ItemInfo(stack));
                    }
                    else
                    {
                        var before = _items[stack.Item.ItemDefinition];
                        // Stacks of one definition merge into a single slot whose amount is the
                        // sum, e.g. stacks of 3 and 4 give one entry of 7. The entry carries the
                        // collection and stack of the last stack seen.
                        _items[stack.Item.ItemDefinition] = new ItemInfo(new ItemAmount(stack.Item.ItemDefinition, before.Amount + stack.Amount), stack.ItemCollection, stack);
                    }
                }
            }

            // The index is clamped against the filled slots, so after the list shrank it points at the last item.
            _selectedIndex = Mathf.Clamp(_selectedIndex, 0, Mathf.Max(_quickSlotItemCount - 1, 0));
            OnUpdateQuickSlotData?.Invoke(GetQuickSlotItem(_selectedIndex));
        }
        #endregion
    }
}
