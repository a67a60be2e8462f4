/*
 * Drives one slot of the brewing recipe list. SetContent shows the output icon and name for an
 * unlocked recipe, or a solid icon and "?" for a locked one, then fires _onSetContent with the
 * recipe ID. Selecting the slot rebuilds the parent layout, scrolls the slot to the vertical
 * center and raises OnSelect with its sibling index. Submit raises OnSubmit with that index for
 * unlocked recipes and shows the unlock message for locked ones; the container view model treats
 * the index as a position in its model list.
 */
using System;
using static TalviNex.Core.ContentDatabase.InventoryPredefinedRule;
using TalviNex.UI.Core.UVMP;
using TalviNex.UI.Core.UVMP.Components;
using TalviNex.UI.Manufacture;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.Events;
using UnityEngine.Localization;
using UnityEngine.UI;

namespace TalviNex.UI.BrewingRecipeList.ViewModels
{
    public class BrewingRecipeListContainerItemUIViewModel : ListContainerItemUIViewModel<BrewingRecipeListContainerItemData>
    {
        [SerializeField] private LocalizedString _unlockRecipeMessage;
        [SerializeField] private UnityEvent<string> _onSetContent = new();
        [SerializeField] private SelectableUiElement _selectableUiElementView;
        public BrewingRecipeListContainerItemData Data { get; private set; }

        /// <summary>
        /// Set by SetContent and reset by ClearContent; Submit uses it to choose between opening
        /// and the unlock message.
        /// </summary>
        private bool _isUnLock;

        private ScrollRect _scrollRect;

        private ContentSizeFitter _contentSizeFitter;

        [SerializeField] private RecipeSlotView _recipeView;
        [SerializeField] private Image _recipeRankImageView;

        public event Action<int> OnSubmit;
        public event Action<int> OnSelect;

        /// <summary>
        /// If either parent component is missing, Awake logs and returns before adding the select
        /// listener, so selecting that slot neither scrolls nor raises OnSelect.
        /// </summary>
        private void Awake()
        {
            _scrollRect = GetComponentInParent<ScrollRect>();
            if (!_scrollRect)
            {
                Debug.LogError($"{typeof(BrewingRecipeListContainerItemUIViewModel)} Parent에서 {typeof(ScrollRect)} 컴포넌트를 찾지 못했습니다.", this);
                return;
            }

            _contentSizeFitter = GetComponentInParent<ContentSizeFitter>();
            if (!_contentSizeFitter)
            {
                Debug.LogError($"{typeof(BrewingRecipeListContainerItemUIViewModel)} Parent에서 {typeof(ContentSizeFitter)} 컴포넌트를 찾지 못했습니다.", this);
                return;
            }

            _selectableUiElementView.SelectEvent.AddListener(UpdateCurrentScrollPosition);
        }

        private void OnDestroy()
        {
            _selectableUiElementView.SelectEvent.RemoveListener(UpdateCurrentScrollPosition);
        }

        private void UpdateCurrentScrollPosition()
        {
            // 리스트 사이즈 변경버그 대응
            LayoutRebuilder.ForceRebuildLayoutImmediate(_contentSizeFitter.transform as RectTransform);
            // Rebuilding first lets ScrollToCenter work from the content's current size.
            UIExtensions.ScrollToCenter(_scrollRect, transform as RectTransform, RectTransform.Axis.Vertical);

            // The sibling index serves as the slot's list index, so child order has to match the
            // container's model order.
            OnSelect?.Invoke(transform.GetSiblingIndex());
        }

        protected override void BindViews()
        {
        }

        protected override void UnbindViews()
        {
        }

        public override void ClearContent()
        {
            Data = null;
            _recipeView.Initialize();
            _isUnLock = false;
        }

        public override void SetContent(BrewingRecipeListContainerItemData itemModel)
        {
            Data = itemModel;

            var recipe = itemModel.BrewingRecipe;
            _recipeView.Initialize();
            // A recipe counts as unlocked when the encyclopedia lists it by asset name or when its
            // ID contains "#Important". The lookup here uses the asset name, while the rank and
            // craftability checks use the recipe itself or its ID.
            _isUnLock = TalviNex.Encyclopedia.IsUnlocked(recipe.name) || recipe.ID.Contains("#Important");
            Sprite outputSprite = recipe.OutputItem.GetItemIcon();
            if (_isUnLock)
            {
                // 제조 가능
                bool isCraftable = NewBrewing.Brewer.CanBrewing(recipe, 1, InventoryUtility.PlayerInventory);
                _recipeView.SetIcon(outputSprite, isCraftable ? RecipeSlotView.IconMode.Normal : RecipeSlotView.IconMode.Dark);
                _recipeView.SetName(recipe.OutputItem.GetItemName());
                _recipeView.SetVisibility(RecipeSlotView.RecipeSlotViewElement.Icon, true);
                _recipeView.SetVisibility(RecipeSlotView.RecipeSlotViewElement.Name, true);
                // The rank image appears only on unlocked recipes that qualify for the C tier.
                _recipeRankImageView.enabled = TalviNex.Encyclopedia.IsCTierQualified(recipe.ID);
            }
            else
            {
                _recipeView.SetIcon(outputSprite, RecipeSlotView.IconMode.Solid);
                // Locked recipes show the icon as a solid silhouette (as the manufacture recipe list does) and hide the name behind "?".
                _recipeView.SetName("?");
                _recipeView.SetVisibility(RecipeSlotView.RecipeSlotViewElement.Icon, true);
                _recipeView.SetVisibility(RecipeSlotView.RecipeSlotViewElement.Name, true);
                _recipeRankImageView.enabled = false;
            }

            _onSetContent?.Invoke(recipe.ID);
        }

        public void Select(UIView uiView = null) => _selectableUiElementView.Select();

        public void Submit()
        {
            if (_isUnLock)
            {
                // Selection is cleared only when this slot holds it, before the container is told
                // to open the recipe.
                if (EventSystem.current.currentSelectedGameObject == _selectableUiElementView.gameObject)
                {
                    EventSystem.current.SetSelectedGameObject(null);
                }
                OnSubmit?.Invoke(transform.GetSiblingIndex());
            }
            else
            {
                NotificationCenter.Notify(NotificationPath.SystemMessage, Priority.High, new SystemMessageFormat(_unlockRecipeMessage.GetLocalizedString()));
            }
        }
    }
}
