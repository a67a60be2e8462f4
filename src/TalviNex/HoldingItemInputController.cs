using System;
using System.Collections;
using Opsive.UltimateInventorySystem.Core.AttributeSystem;
using Opsive.UltimateInventorySystem.Core.DataStructures;
using TalviNex.Core.ContentDatabase;
using UnityEngine;

namespace TalviNex
{
    /// <summary>
    /// Looks up the visual controller on the same GameObject; the field stays null if none is
    /// attached.
    /// </summary>
    public class HoldingItemInputController : MonoBehaviour
    {
        private HoldingItemVisualController _holdingItemVisualController;

        [SerializeField] private Drinker _drinker;
        [SerializeField] private Thrower _thrower;

        private ItemInfo? _holdingItem;
        private bool _allowEquipThrowableItem = true;

        // Whether a throwable item may be taken in hand; listeners hear of each change.
        public bool AllowEquipThrowableItem
        {
            get => _allowEquipThrowableItem;
            set
            {
                if (_allowEquipThrowableItem == value) return;
                _allowEquipThrowableItem = value;
                AllowEquipThrowableItemStateChanged?.Invoke();
            }
        }

        public event Action AllowEquipThrowableItemStateChanged;

        // A throwable bursts into its "Product"; a drinkable carries the animation it is drunk with.
        private bool IsThrowable => _holdingItem?.Item?.GetAttribute<AttributeBase>("Product", true, true) != null;
        private bool IsDrinkable => _holdingItem?.Item?.GetAttribute<AttributeBase>("DrinkAnimatorController", true, true) != null;

        private void Awake() => TryGetComponent(out _holdingItemVisualController);

        // Takes the item in hand: its icon and hints show over the player and the item-hold controls take over.
        public void HoldItem(ItemInfo itemInfo)
        {
            _holdingItem = itemInfo;
            if (_holdingItemVisualController)
                _holdingItemVisualController.EnableHoldingItemUI(InventoryPredefinedRule.Default.GetItemIcon(itemInfo.Item), () => IsThrowable, () => IsDrinkable);
            GameInputManager.SwitchCurrentActionMapWithBinding("Playing.ItemHold", false);
        }

        // Uses the held item at once (a drinkable is drunk, a throwable thrown), then empties the hand.
        public void PerformAction()
        {
            if (_holdingItem == null) return;
            if (IsDrinkable)
            {
                PlayDrinkItemAnimation();
                Drink();
            }
            else if (IsThrowable)
            {
                Throw(0f);
            }
            SetHoldItemToNullAndSetActionMapToPlaying();
        }

        public void PlayDrinkItemAnimation()
        {
            if (_holdingItem != null) _drinker.PlayDrinkItemAnimation(_holdingItem.Value);
        }

        public void Drink()
        {
            if (_holdingItem != null) _drinker.Drink(_holdingItem.Value);
        }

        // Throws the held item once the throwing motion has run for the given seconds, and uses one up.
        public void Throw(float time)
        {
            if (_holdingItem == null) return;
            var item = _holdingItem.Value;
            StartCoroutine(ThrowAfter());

            IEnumerator ThrowAfter()
            {
                if (time > 0f) yield return new WaitForSeconds(time);
                _thrower.Throw(item.Item);
                item.ItemCollection?.RemoveItem((ItemInfo)(1, item));
            }
        }

        public void CancelItemActionIfAvailable()
        {
            if (_holdingItem != null) SetHoldItemToNullAndSetActionMapToPlaying();
        }

        public void SetHoldItemToNullAndSetActionMapToPlaying()
        {
            _holdingItem = null;
            if (_holdingItemVisualController) _holdingItemVisualController.DisableHoldingItemUI();
            GameInputManager.SwitchCurrentActionMapWithBinding("Playing", false);
        }

        // Drops the hold without using the item: the held item's icon and hint are removed.
        public void CancelHold()
        {
            if (_holdingItemVisualController)
                _holdingItemVisualController.DisableHoldingItemUI();
        }
    }
}
