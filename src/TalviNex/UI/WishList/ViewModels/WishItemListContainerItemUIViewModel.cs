/*
 * Drives one wish list row. SetContent copies an entry's name, quantity and type into the views
 * and builds its ingredient rows, either one row per listed ingredient or with craftable
 * ingredients expanded one level into their recipe inputs and merged. While the quantity counter
 * is focused, horizontal navigation steps the quantity through 1 to 99 with wraparound, saves it
 * to WishListRegisterManager and rebuilds the ingredient rows. Cancelling restores the quantity
 * taken when the row was selected. Unregister shrinks the row, posts a message, removes the entry
 * from the manager, hands the row to the parent list through OnEndUnregisteredEvent and destroys
 * it. The entry object is held by reference, so quantity edits write straight into it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DG.Tweening;
using GameplayIngredients;
using NaughtyAttributes;
using Opsive.UltimateInventorySystem.Core;
using Opsive.UltimateInventorySystem.Core.DataStructures;
using TalviNex.UI.Core.UVMP.Components;
using TalviNex.UI.Core.UVMP.Components.Context;
using TalviNex.UI.WishItemIngredient.ViewModels;
using TMPro;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.Localization;
using UnityEngine.Serialization;
using UnityEngine.UI;
using TalviNex.UI.WishList.ViewModels;

namespace TalviNex.UI.WishList.ViewModels
{
    public class WishItemListContainerItemUIViewModel : ListContainerItemUIViewModel<WishItemListContainerItemData>
    {
        public string OutputName
        {
            get => _outputName;
            set
            {
                _outputName = value;
                _outputNameView.text = value;
            }
        }

        /// <summary>
        /// Only mirrors the value to the counter view; it does not change the entry's
        /// OutputItemQuantity, which ChangeOutputQuantity and OnCancel write directly.
        /// </summary>
        public int ItemQuantity
        {
            get => _itemQuantity;
            set
            {
                _itemQuantity = value;
                _adjustCounterUIViewModel.Amount = value;
            }
        }

        public WishListRegisterManager.WishListType Type
        {
            get => _type;
            set
            {
                _type = value;
                // Only Potion and Collectible have a frame sprite; any other type throws here. The
                // default value ClearContent assigns is Potion.
                _wishListItemBoxImageView.sprite = value switch
                {
                    WishListRegisterManager.WishListType.Potion => _potionTypeBoxSprite,
                    WishListRegisterManager.WishListType.Collectible => _collectiblesCraftingTypeBoxSprite,
                    _ => throw new ArgumentOutOfRangeException(nameof(value), value, null)
                };
            }
        }

        [SerializeField]
        private TextMeshProUGUI _outputNameView;

        [SerializeField]
        private AdjustCounterUIViewModel _adjustCounterUIViewModel;

        [SerializeField]
        private WishItemIngredientListContainerUIViewModel _ingredientListContainerUIViewModel;

        [SerializeField]
        private Image _wishListItemBoxImageView;

        [SerializeField]
        private TextScroller _textScrollerView;

        [SerializeField]
        private Selectable _selectable;

        [SerializeField]
        private Selectable _adjustCounterSelectable;

        [SerializeField]
        private CanvasGroup _canvasGroupView;

        [SerializeField]
        private UnreadIndicatorUIView _unreadIndicatorView;

        [SerializeField]
        private LocalizedString _unregisterItemMessage;

        [SerializeField]
        private Sprite _potionTypeBoxSprite;

        [SerializeField]
        private Sprite _collectiblesCraftingTypeBoxSprite;

        [SerializeField]
        private UnityEvent _onSelectEvent;

        [SerializeField]
        private UnityEvent _onDeselectEvent;

        /// <summary>
        /// Carries this row's GameObject so the parent list can read its sibling index.
        /// </summary>
        public Action<GameObject> OnSelectEvent;

        public Action OnSubmitEvent;

        public Action OnCancelEvent;

        public Action OnStartUnregisteredEvent;

        /// <summary>
        /// Raised just before Destroy with the row's GameObject still in the hierarchy, so handlers
        /// can read its sibling index and remove it from the view.
        /// </summary>
        public Action<GameObject> OnEndUnregisteredEvent;

        private WishListRegisterManager _wishListRegisterManager;

        private WishListUIAudioController _wishListUIAudioController;

        private int _lastSelectedIndex;

        /// <summary>
        /// Quantity captured in OnSelect; OnCancel writes it back, undoing counter changes made
        /// since selection.
        /// </summary>
        private int _currentQuantity;

        private string _outputName;

        /// <summary>
        /// Set by SetContent and nulled by ClearContent; the selection, cancel, quantity and
        /// unregister handlers all dereference it, so content must be set before they run.
        /// </summary>
        private WishItemListContainerItemData _data;

        private int _itemQuantity;

        private WishListRegisterManager.WishListType _type;

        protected override void BindViews()
        {
        }

        protected override void UnbindViews()
        {
        }

        public override void ClearContent()
        {
            // ClearContent sets Type to default (Potion).
            _data = null;
            OutputName = string.Empty;
            ItemQuantity = 0;
            Type = default;
            _ingredientListContainerUIViewModel.UnloadData();
        }

        /// <summary>
        /// Starts each row opaque at unit scale, the state that Unregister's fade and Y-scale tween
        /// move it away from.
        /// </summary>
        public void Awake()
        {
            _canvasGroupView.alpha = 1;
            this.transform.localScale = Vector3.one;
        }

        protected override void OnEnable()
        {
            base.OnEnable();

            // Manager and audio controller are looked up once and cached. The audio controller
            // comes from an ancestor and may be absent, which ChangeOutputQuantity checks before
            // playing audio.
            if (_wishListRegisterManager == null)
            {
                _wishListRegisterManager = GameplayIngredients.Manager.Get<WishListRegisterManager>();
            }

            if (_wishListUIAudioController == null)
            {
                _wishListUIAudioController = transform.GetComponentInParent<WishListUIAudioController>();
            }
        }

        public override void SetContent(WishItemListContainerItemData itemModel)
        {
            _data = itemModel;
            var data = itemModel.WishListData;
            // A null name is shown as an empty string.
            OutputName = data.OutputName ?? "";
            ItemQuantity = itemModel.WishListData.OutputItemQuantity;
            Type = data.Type;
            var ingredientListContainerItemDatas = GetIngredientDefinitionAmounts();
            // The ingredient list is emptied before the new rows are added, so rows from earlier
            // content do not remain.
            _ingredientListContainerUIViewModel.UnloadData();
            _ingredientListContainerUIViewModel.AddData(ingredientListContainerItemDatas);

            // The unread dot shows while the manager lists this entry's key as changed.
            _unreadIndicatorView.gameObject.SetActive(_wishListRegisterManager.ChangedWishListDataList.Contains(data.OutputItemKey));
        }

        /// <summary>
        /// Builds ingredient rows from Original_IngredientDefinitionAmounts, scaled by the entry's
        /// output quantity.
        /// </summary>
        private WishItemIngredientListContainerItemData[] GetIngredientDefinitionAmounts()
        {
            var data = _data.WishListData;
            // Original mode gives one row per listed ingredient. A row is marked ManufacturedItem
            // when a crafting recipe exists under the definition's name. Its amount is the
            // per-unit amount times the quantity, e.g. 2 per unit for 3 outputs gives 6.
            // Duplicates are not merged in this mode.
            if (_data.CurrentIngredientViewType is WishListIngredientViewType.Original)
            {
                return data.Original_IngredientDefinitionAmounts.Select(x => new WishItemIngredientListContainerItemData(
                        InventorySystemManager.GetCraftingRecipe(x.ItemDefinition.name)
                            ? IngredientType.ManufacturedItem
                            : IngredientType.CollectedItem, x.ItemDefinition,
                        x.Amount * data.OutputItemQuantity))
                    .ToArray();
            }

            var ingredientDefinitionAmounts = data.Original_IngredientDefinitionAmounts;
            var wishItemIngredientListContainerItemDataList = new List<WishItemIngredientListContainerItemData>();
            // Other modes merge ingredients without a recipe by item definition and replace
            // craftable ones with their recipe's ingredients. Every row in this mode is typed
            // CollectedItem.
            foreach (var itemDefinitionAmount in ingredientDefinitionAmounts)
            {
                var craftingRecipe = InventorySystemManager.GetCraftingRecipe(itemDefinitionAmount.ItemDefinition.name);
                if (!craftingRecipe)
                {
                    var exist = wishItemIngredientListContainerItemDataList
                        .Find(x => x.IngredientItemDefinition == itemDefinitionAmount.ItemDefinition);

                    if (exist != null)
                    {
                        // The same definition is already listed, so its amount grows instead of a
                        // second row being added.
                        exist.IngredientItemAmount += data.OutputItemQuantity * itemDefinitionAmount.Amount;
                    }
                    else
                    {
                        var wishItemIngredientListContainerItemData = new WishItemIngredientListContainerItemData(
                            IngredientType.CollectedItem, itemDefinitionAmount.ItemDefinition,
                            data.OutputItemQuantity * itemDefinitionAmount.Amount);

                        wishItemIngredientListContainerItemDataList.Add(wishItemIngredientListContainerItemData);
                    }
                }
                else
                {
                    // Owned copies of the craftable ingredient reduce how many must still be
                    // crafted.
                    var playerItemAmount = InventoryUtility.PlayerInventory.GetItemAmount(itemDefinitionAmount.ItemDefinition);
                    // Each recipe input is scaled by the shortfall. For example, 3 outputs needing
                    // 2 each with 4 owned leaves 2 to craft, so an input used 5 per craft adds 10.
                    foreach (var ingredientItem in craftingRecipe.Ingredients.ItemDefinitionAmounts)
                    {
                        // The amount left to craft is limited at zero, so owning more than is
                        // needed gives a count of zero.
                        var count = ingredientItem.Amount * Mathf.Max(0, data.OutputItemQuantity * itemDefinitionAmount.Amount - playerItemAmount);
                        // Recipe inputs merge with existing rows of the same definition, whether
                        // those rows came from collected ingredients or from other recipes.
                        var exist = wishItemIngredientListContainerItemDataList
                            .Find(x => x.IngredientItemDefinition == ingredientItem.ItemDefinition);

                        if (exist != null)
                        {
                            exist.IngredientItemAmount += count;
                        }
                        else
                        {
                            // The last argument records whether the player owns any of the
                            // craftable ingredient. It is set only when the row is first created,
                            // not when later amounts merge into it.
                            var wishItemIngredientListContainerItemData = new WishItemIngredientListContainerItemData(
                                IngredientType.CollectedItem, ingredientItem.ItemDefinition, count,
                                playerItemAmount > 0);

                            wishItemIngredientListContainerItemDataList.Add(wishItemIngredientListContainerItemData);
                        }
                    }
                }
            }

            return wishItemIngredientListContainerItemDataList.ToArray();
        }

        #region HandleEvents

        /// <summary>
        /// Captures the quantity for OnCancel, starts the name scrolling and asks the manager to
        /// check this entry's changed state before notifying the parent list.
        /// </summary>
        public void OnSelect()
        {
            _currentQuantity = _data.WishListData.OutputItemQuantity;
            _textScrollerView.StartScroll();
            _ingredientListContainerUIViewModel.OnOutputItemBoxSelect();
            _wishListRegisterManager.CheckWishListDataIsChanged(_data.WishListData.OutputItemKey);
            OnSelectEvent?.Invoke(gameObject);
        }

        public void OnDeselect()
        {
            _textScrollerView.StopScroll();
            _ingredientListContainerUIViewModel.OnOutputItemBoxDeselect();

            // Leaving the row drops counter focus, so ChangeOutputQuantity stops reacting to
            // input.
            if (_adjustCounterUIViewModel.IsFocused)
            {
                _adjustCounterUIViewModel.IsFocused = false;
            }

            // Refreshes the unread dot after the check made during selection.
            _unreadIndicatorView.gameObject.SetActive(_wishListRegisterManager.ChangedWishListDataList.Contains(_data.WishListData.OutputItemKey));
        }

        /// <summary>
        /// Moves selection onto the quantity counter; the parent list hides its passive input
        /// context in response to OnSubmitEvent.
        /// </summary>
        public void OnSubmit()
        {
            _adjustCounterSelectable.Select();
            OnSubmitEvent?.Invoke();
        }

        /// <summary>
        /// Reverts the quantity to the value captured on selection, clamped to 1 to 99, in the
        /// entry, counter and manager. It then rebuilds the ingredients and returns selection to
        /// the row.
        /// </summary>
        public void OnCancel()
        {
            _currentQuantity = Mathf.Clamp(_currentQuantity, 1, 99);
            _data.WishListData.OutputItemQuantity = _currentQuantity;
            _adjustCounterUIViewModel.Amount = _currentQuantity;

            if (_wishListRegisterManager == null)
            {
                _wishListRegisterManager = GameplayIngredients.Manager.Get<WishListRegisterManager>();
            }

            _wishListRegisterManager.SetWishListDataAmount(_data.WishListData.OutputItemKey, _data.WishListData.OutputItemQuantity);
            var wishItemIngredientListContainerItemDatas = GetIngredientDefinitionAmounts();
            _ingredientListContainerUIViewModel.UpdateItemContents(wishItemIngredientListContainerItemDatas);
            OnAdjustCounterDeselected();
        }

        /// <summary>
        /// Reselects the row itself; the parent list shows its passive input context again and
        /// raises its cancel event.
        /// </summary>
        public void OnAdjustCounterDeselected()
        {
            _selectable.Select();
            OnCancelEvent?.Invoke();
        }

        public void Unregister()
        {
            if (_wishListRegisterManager == null)
            {
                _wishListRegisterManager = GameplayIngredients.Manager.Get<WishListRegisterManager>();
            }

            // Player input stays off for the whole tween and is turned back on in the completion
            // callback.
            GameInputManager.DeactivatePlayerInput();
            _canvasGroupView.alpha = 0;

            // The parent list disables its ContentSizeFitter in response to this event.
            OnStartUnregisteredEvent?.Invoke();
            // SetUpdate(true) runs the 0.2 s shrink on unscaled time, so it completes even while
            // time scale is zero.
            transform.DOScaleY(0f, 0.2f).SetEase(Ease.Linear).SetUpdate(true).OnComplete(() =>
            {
                // The entry's name fills the localized message's argument, with null shown as
                // empty.
                _unregisterItemMessage.Arguments = new object[] { _data.WishListData.OutputName ?? "" };
                NotificationCenter.Notify(NotificationPath.SystemMessage, Priority.High, new SystemMessageFormat(_unregisterItemMessage.GetLocalizedString()));
                GameInputManager.ActivatePlayerInput();

                _canvasGroupView.alpha = 1;
                // The row's SelectableUiElement cancel event fires before the entry is removed
                // from the manager.
                transform.GetComponent<SelectableUiElement>().CancelEvent.Invoke();
                _wishListRegisterManager.Unregister(_data.WishListData.OutputItemKey);

                // Raised before Destroy, so the parent list receives the GameObject while it still
                // has its sibling index.
                OnEndUnregisteredEvent?.Invoke(gameObject);
                Destroy(this.gameObject);
            });
        }

        /// <summary>
        /// Does nothing unless the quantity counter is focused.
        /// </summary>
        public void ChangeOutputQuantity(PassiveInputProcessor passiveInputProcessor)
        {
            if (_adjustCounterUIViewModel.IsFocused is false)
            {
                return;
            }

            if (_wishListRegisterManager == null)
            {
                _wishListRegisterManager = GameplayIngredients.Manager.Get<WishListRegisterManager>();
            }

            if (passiveInputProcessor.Type == PassiveInputType.NavigateSingleAxis)
            {
                if (_wishListUIAudioController != null)
                {
                    _wishListUIAudioController.PlayChangeOutputQuantityAudio();
                }

                var data = _data.WishListData;
                // data and _data.WishListData are the same object, so the next line reads the
                // stepped value.
                _data.WishListData.OutputItemQuantity += passiveInputProcessor.SignedSingleAxis;
                // Shifting to 0-based and wrapping modulo 99 keeps the quantity within 1 to 99: 99
                // plus 1 becomes 1, and 1 minus 1 becomes 99.
                var clampedValue = (int)Mathf.Repeat(data.OutputItemQuantity - 1, 99);

                _data.WishListData.OutputItemQuantity = clampedValue + 1;
                _adjustCounterUIViewModel.Amount = data.OutputItemQuantity;
                _wishListRegisterManager.SetWishListDataAmount(data.OutputItemKey, data.OutputItemQuantity);
            }

            // Ingredients are rebuilt for any input while the counter is focused, not only for
            // single-axis navigation.
            var wishItemIngredientListContainerItemDatas = GetIngredientDefinitionAmounts();
            _ingredientListContainerUIViewModel.UpdateItemContents(wishItemIngredientListContainerItemDatas);
        }

        #endregion
    }
}
