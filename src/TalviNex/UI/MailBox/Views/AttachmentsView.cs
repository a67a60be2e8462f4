/*
 * Shows mail attachments in a fixed set of 24 child slots that are filled strictly in order. A
 * counter records how many slots are in use, so AddCurrency and AddItem each take the next free
 * slot and ClearContent resets the whole set. After every change the slots are shown or hidden in
 * rows of four, up to the row holding the last filled slot.
 */
using System;
using Opsive.UltimateInventorySystem.Core;
using Opsive.UltimateInventorySystem.Exchange;
using TalviNex.UI.Core.UVMP;
using TalviNex.UI.Core.UVMP.Components;
using TalviNex.UI.Core.UVMP.Components.UltimateInventorySystem;
using UnityEngine;

namespace TalviNex.UI.MailBox.Views
{
    /// <summary>
    /// Implementation of View.
    /// </summary>
    public class AttachmentsView : UIView
    {
        /// <summary>
        /// Filled on first access and reused afterwards; inactive children are included because
        /// UpdateSlotsVisibility deactivates slots.
        /// </summary>
        private ItemSlotUIView[] _slots;
        public ItemSlotUIView[] Slots
        {
            get
            {
                if (_slots == null)
                {
                    _slots = GetComponentsInChildren<ItemSlotUIView>(true);
                    // Any slot count other than 24 is treated as a broken setup and throws on
                    // first access.
                    if (_slots.Length != 24)
                        throw new System.InvalidOperationException();
                }
                return _slots;
            }
        }

        /// <summary>
        /// Number of filled slots, which is also the index of the next free slot.
        /// </summary>
        private int _count = 0;

        public bool HasAttachment => _count > 0;

        public void ClearContent()
        {
            foreach (var slot in Slots)
            {
                slot.ClearContent();
            }
            _count = 0;
            UpdateSlotsVisibility();
        }

        public void AddCurrency(Currency definition, int value)
        {
            if (_count >= Slots.Length)
            {
                Debug.LogWarning("[AttachmentsView] 슬롯 표시 상한선을 초과했습니다.");
                return;
            }
            // The count is raised and the slots are shown before SetCurrency runs, so the target
            // slot is already active when its content is set.
            var target = Slots[_count];
            _count++;
            UpdateSlotsVisibility();

            target.SetCurrency(definition, value);
        }

        public void AddItem(ItemDefinition definition, int value)
        {
            if (_count >= Slots.Length)
            {
                Debug.LogWarning("[AttachmentsView] 슬롯 표시 상한선을 초과했습니다.");
                return;
            }
            var target = Slots[_count];
            _count++;
            UpdateSlotsVisibility();

            target.SetItem(definition, value);
        }

        /// <summary>
        /// A slot's row i / 4 stays visible up to the row of slot _count - 1, and at least one row
        /// always shows: _count 0 or 4 shows slots 0-3, while _count 5 gives 4 / 4 + 1 = 2 and
        /// shows slots 0-7.
        /// </summary>
        private void UpdateSlotsVisibility()
        {
            for (int i = 0; i < Slots.Length; i++)
            {
                Slots[i].gameObject.SetActive
                    (i / 4 < Math.Max(_count - 1, 0) / 4 + 1);
            }
        }
    }
}
