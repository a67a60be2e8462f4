/*
 * Groups the tooltip menu entries and addresses them by flag sets. Any call taking a TooltipItems
 * value acts on each entry whose type bit lies inside that set. GetTooltipMenuItem does the
 * matching, and AffectTooltipMenuItems applies an action to each match; binding, reset and
 * visibility calls all go through it. After visibility changes, the vertical navigation is
 * reconfigured so hidden entries drop out of the chain.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;

namespace TalviNex
{


    public class InventoryTooltipMenuItems : MonoBehaviour
    {
        /// <summary>
        /// Each named value is one bit, so sets combine with |; Everything is -1, which has all
        /// bits set and matches every entry.
        /// </summary>
        [Flags]
        public enum TooltipItems
        {
            None = 0,
            Hold = 1,
            Information = 2,
            SlotArrange = 4,
            Cancel = 8,
            Eat = 16,
            Use = 32,
            Insert = 64,
            InsertAll = 128,
            Drop = 256,
            ItemStorageBoxInsert = 512,
            ItemStorageBoxInsertSingle = 1024,
            ItemStorageBoxInsertMore = 2048,
            Everything = -1
        }

        /// <summary>
        /// Per-entry type with the same bit values as the flags, minus None and Everything, so it
        /// converts to TooltipItems through int.
        /// </summary>
        internal enum TooltipMenuItemType
        {
            Hold = 1,
            Information = 2,
            SlotArrange = 4,
            Cancel = 8,
            Eat = 16,
            Use = 32,
            Insert = 64,
            InsertAll = 128,
            Drop = 256,
            ItemStorageBoxInsert = 512,
            ItemStorageBoxInsertSingle = 1024,
            ItemStorageBoxInsertMore = 2048
        }

        [Header("모든 메뉴 아이템이 할당될 부모 Transform")]
        [SerializeField]
        private Transform _parentPivotOfMenuItems;

        [Header("사용할 인벤토리 툴팁 메뉴 아이템을 연결해주세요")]
        [SerializeField]
        private List<InventoryTooltipMenuItem> _menuItems;

        [Header("수직 네비게이션 자동 설정 모듈이 필요합니다.")]
        [SerializeField]
        private VerticalNavigationAutoConfigure _verticalNavigationAutoConfigure;

        private bool _isInitialized = false;
        
        public void Initialize(bool overwrite)
        {
            if (_isInitialized && overwrite == false) return;
            // Null entries in the list are skipped here, in GetTooltipMenuItem and in
            // SetCursorInvisible.
            for (int i = 0; i < _menuItems.Count; i++)
            {
                _menuItems[i]?.Initialize(overwrite);
            }
            // Navigation is configured after the entries are initialized, and only on the first
            // call or with overwrite.
            _verticalNavigationAutoConfigure.AutoConfigure(); // 네비게이션 자동 설정!
            _isInitialized = true;
        }

        /// <summary>
        /// Hiding deactivates this whole object, entries and all; the entries' own visibility is
        /// left as it was.
        /// </summary>
        public void SetHide(bool hide) => gameObject.SetActive(hide == false);

        public void SetHideOfMenuItems(TooltipItems enableList)
        {
            var activationSet = (int)enableList;                                                                                      
            AffectTooltipMenuItems(activationSet, (menuItem) => menuItem?.SetVisibility(true));

            // Flipping every bit selects the entries outside the set, so each entry is shown or
            // hidden once. Example: enableList Information (2) shows that entry and hides all
            // others; Everything (-1) flips to 0 and hides none.
            var deactivationSet = ~activationSet; // 모든 비트 반전 연산(Flip ~)
            AffectTooltipMenuItems(deactivationSet, (menuItem) => menuItem?.SetVisibility(false));

            _verticalNavigationAutoConfigure.AutoConfigure(); // 네비게이션 자동 설정!
        }

        public void SetCursorInvisible()
        {
            foreach (var menuItem in _menuItems)
            {
                menuItem?.SetCursorVisibility(false);
            }
        }

        public void BindOnSubmit(TooltipItems targetItems, UnityAction<InventoryTooltipMenuItem> action)
        {
            int itemSet = (int)targetItems;
            AffectTooltipMenuItems(itemSet, (menuItem) => menuItem?.BindOnSubmit(action));
        }

        public void ResetOnSubmitEvents(TooltipItems targetItems)
        {
            var itemSet = (int)targetItems;
            AffectTooltipMenuItems(itemSet, (menuItem) => menuItem?.ResetSubmitBindings());
        }
        
        public void BindOnSelect(TooltipItems targetItems, UnityAction<InventoryTooltipMenuItem> action)
        {
            int itemSet = (int)targetItems;
            AffectTooltipMenuItems(itemSet, (menuItem) => menuItem?.BindOnSelect(action));
        }

        public void ResetOnSelectEvents(TooltipItems targetItems)
        {
            var itemSet = (int)targetItems;
            AffectTooltipMenuItems(itemSet, (menuItem) => menuItem?.ResetSelectBindings());
        }

        /// <summary>
        /// Null actions are skipped; the enumerable is lazy, so the list is scanned as the loop
        /// runs.
        /// </summary>
        public void AffectTooltipMenuItems(int tooltipMenuItem, Action<InventoryTooltipMenuItem> action)
        {
            foreach (var menuItem in GetTooltipMenuItem(tooltipMenuItem))
            {
                action?.Invoke(menuItem);
            }
        }

        public IEnumerable<InventoryTooltipMenuItem> GetTooltipMenuItem(int tooltipMenuItem)
        {
            for (int i = 0; i < _menuItems.Count; i++)
            {
                if (_menuItems[i] == null) continue;
                var menuItemType = (int)_menuItems[i].GetMenuItemType();
                if (HasMenuItemFlag(tooltipMenuItem, (TooltipItems)menuItemType))
                {
                    yield return _menuItems[i];
                }
            }
        }

        public UnityEngine.UI.Selectable GetFirstMeetNavigationalUi()
        {
            return _verticalNavigationAutoConfigure.FirstSelection;
        }

        private bool HasMenuItemFlag(int item, TooltipItems menuItem)
        {
            // True when all bits of the entry type are in the set. Example: set 258
            // (Information|Drop) with Drop 256 gives 258 & 256 = 256, a match; Cancel 8 gives 0,
            // no match. A type value of 0 would match any set.
            return (item & (int)menuItem) == (int)menuItem;
        }
    }
}
