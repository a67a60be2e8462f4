/*
 * Drives a recipe picker panel. Initialize connects the slot collection's select and submit events
 * to this menu's public events, and it remembers the last selected slot and its index. UpdateMenu
 * keeps the recipes whose theme belongs to the current category and is unlocked, sorts them,
 * resizes the slot list to match and fills each slot with a model that carries the lock checker.
 * Theme unlock flags come from a cache that UpdateUnlockThemeState fills, so it must run before
 * UpdateMenu for the filter to follow the global variables. Open and Close register the menu with
 * the navigation stack. Losing focus only hides the panel and leaves IsOpened true, so a later
 * Open shows it again.
 */
using System.Linq;
using Opsive.UltimateInventorySystem.Crafting;
using static TalviNex.Encyclopedia;
using static TalviNex.GlobalVariable;
using TalviNex.LevelTheme;
using TalviNex.UI.Core.UVMP.Components;
using TalviNex.UI.Core.UVMP.Components.Context;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace TalviNex.UI.Manufacture
{
    public class RecipeSelectMenu : MonoBehaviour, INavigationalUiGroup, IUiIdentifier, IRetractableUI
    {
        /// <summary>
        /// Set only by Initialize, and UiIdentifier reads it on every access.
        /// </summary>
        private string _uiidPosfix;
        public string UiIdentifier => "NGG_RecipeSelectMenu_" + _uiidPosfix;

        [Header("레시피의 모든 슬롯을 관리하는 객체")] [SerializeField]
        private RecipeSlots _recipeSlots;

        [SerializeField] private CategoryUIView _categoryView;
        public UnityEvent<RecipeSlot> OnSpecificRecipeSlotSubmit { get; } = new();
        public UnityEvent<RecipeSlot> OnRecipeSlotSelect { get; } = new();

        [SerializeField] private PassiveInputContextUIView _passiveInputContextUIView;

        private NavigationalUIStack _uiStack;
        private IUIInputBinder _uiInputBinder;
        public Selectable FirstSelection => _recipeSlots.NavigationConfigure.FirstSelection;
        private Selectable _lastSelection;
        /// <summary>
        /// Falls back to the navigation setup's first slot until a slot has been selected. Unity's
        /// overloaded == also treats a destroyed selectable as null, so a slot removed by
        /// AdjustSlot falls back as well.
        /// </summary>
        public Selectable LastSelection => _lastSelection == null ? FirstSelection : _lastSelection;

        /// <summary>
        /// Index of the last selected slot in the slot list, or -1 when GetSlotIndex did not find
        /// it. It starts at 0.
        /// </summary>
        private int _lastIndex;

        private ManufactureModel _manufactureData;
        private ICraftRecipeLockChecker _lockChecker;

        /// <summary>
        /// Global variable ids, picked in the inspector, whose bool values mark each theme as
        /// unlocked.
        /// </summary>
        [field: SerializeField, GlobalVariableSelector] private int _greenForestThemeUnlocked;
        [field: SerializeField, GlobalVariableSelector] private int _rainbowForestThemeUnlocked;
        [field: SerializeField, GlobalVariableSelector] private int _starSeaCaveThemeUnlocked;
        /// <summary>
        /// Cached copies of those variables. They stay false until UpdateUnlockThemeState runs, and
        /// IsThemeUnlocked reads only these caches.
        /// </summary>
        private bool _isGreenForestUnlocked;
        private bool _isRainbowForestUnlocked;
        private bool _isStarSeaCaveUnlocked;

        public void UpdateUnlockThemeState()
        {
            _isGreenForestUnlocked = GlobalVariable.Get<bool>(_greenForestThemeUnlocked);
            _isRainbowForestUnlocked = GlobalVariable.Get<bool>(_rainbowForestThemeUnlocked);
            _isStarSeaCaveUnlocked = GlobalVariable.Get<bool>(_starSeaCaveThemeUnlocked);

            // Includes inactive children so that a category hidden earlier can be shown again once
            // one of its themes unlocks.
            var categories = _categoryView.GetComponentsInChildren<RecipeCategoryItemUIViewModel>(true);
            foreach (var uiView in categories)
            {
                // A category stays visible if any of its themes is unlocked. A category listing
                // GreenForest and RuinsAndSatellite is always shown, and one with an empty theme
                // list is hidden.
                uiView.gameObject.SetActive(uiView.VisibleLevelThemeTypes.Any(IsThemeUnlocked));
            }

            // Reapplies the current index after the visibility changes above.
            _categoryView.SetIndex(_categoryView.Index, true);
        }

        public void Initialize(string uiidPosfix, NavigationalUIStack uiStack, IUIInputBinder uiInputBinder,
            ManufactureModel manufactureData, bool overwrite)
        {
            _uiidPosfix = uiidPosfix;

            _uiStack = uiStack;
            _uiInputBinder = uiInputBinder;
            _manufactureData = manufactureData;
            // Slots are gathered before the listeners are added. Clearing the old listeners first
            // lets Initialize run again without firing events twice.
            _recipeSlots.Initialize();
            _recipeSlots.OnSpecificSlotSelect.RemoveAllListeners();
            _recipeSlots.OnSpecificSlotSelect.AddListener(recipeSlot =>
            {
                // Stored so that reopening the menu can scroll to this position and select it
                // again.
                _lastSelection = recipeSlot.GetComponent<Selectable>();
                _lastIndex = _recipeSlots.GetSlotIndex(recipeSlot);
                OnRecipeSlotSelect.Invoke(recipeSlot);
            });
            _recipeSlots.OnSpecificSlotSubmit.RemoveAllListeners();
            _recipeSlots.OnSpecificSlotSubmit.AddListener(recipeSlot =>
            {
                OnSpecificRecipeSlotSubmit?.Invoke(recipeSlot);
            });
        }

        public bool IsOpened { get; private set; }

        public void Open()
        {
            // Opening while already open only shows a panel that was hidden on focus loss; it is
            // not pushed onto the stack a second time.
            if (IsOpened)
            {
                Maximize();
                return;
            }

            gameObject.SetActive(true);
            _uiStack.Open(this);

            // Scrolling and selection happen only after the panel is active and on the stack.
            TrySetScrollViewToFirstSelectedRecipeSlot();

            _passiveInputContextUIView.Activate();

            IsOpened = true;
        }

        public void Close()
        {
            if (!IsOpened)
            {
                return;
            }

            gameObject.SetActive(false);
            // Clears the highlight on every slot so the next open starts with none.
            for (int i = 0; i < _recipeSlots.Count; i++)
            {
                _recipeSlots.SetHighlight(i, false);
            }

            _uiStack.Close(this);
            _passiveInputContextUIView.Deactivate();

            IsOpened = false;
        }

        public bool IsThemeUnlocked(LevelThemeType levelThemeType)
        {
            // RuinsAndSatellite needs no unlock flag, and any theme not listed here counts as
            // locked.
            bool unlocked = levelThemeType switch
            {
                LevelThemeType.GreenForest => _isGreenForestUnlocked,
                LevelThemeType.RainbowForest => _isRainbowForestUnlocked,
                LevelThemeType.StarSeaCave => _isStarSeaCaveUnlocked,
                LevelThemeType.RuinsAndSatellite => true,
                _ => false,
            };

            return unlocked;
        }

        private void Minimize()
        {
            gameObject.SetActive(false);
        }

        private void Maximize()
        {
            gameObject.SetActive(true);
        }

        public void UpdateMenu(CraftingRecipe[] recipes, ICraftRecipeLockChecker lockChecker = null)
        {
            // A null argument keeps the checker from an earlier call, which is how
            // CategoryChangeInputPerformed refreshes without passing one.
            if (lockChecker != null)
            {
                _lockChecker = lockChecker;
            }

            // Without a checker the method returns early and the slots keep their previous
            // content.
            if (_lockChecker == null)
            {
                Debug.LogError($"[{name}] lockChecker가 입력되지 않았습니다. 레시피를 표시할 수 없습니다.");
                return;
            }

            var currentCategory = _categoryView.SelectedItemUIView.GetComponent<RecipeCategoryItemUIViewModel>();

            // Sorting is by the Theme value, then by Priority. For example, two GreenForest
            // recipes with priorities 2 and 1 end up next to each other, in the order 1 then 2.
            var filteredRecipes = recipes.Where(x => currentCategory.VisibleLevelThemeTypes.Contains((LevelThemeType)x.Theme) && IsThemeUnlocked((LevelThemeType)x.Theme))
                .OrderBy(recipe => recipe.Theme)
                .ThenBy(recipe => recipe.Priority)
                .ToList();

            var amount = filteredRecipes.Count;
            // AdjustSlot resizes the slot list toward amount. The loop below indexes
            // filteredRecipes by slot index, so the two counts must match.
            _recipeSlots.AdjustSlot(amount);

            for (var index = 0; index < _recipeSlots.Count; index++)
            {
                _recipeSlots.SetSlot(index, new ManufactureUICraftRecipeDataModel(filteredRecipes[index], _lockChecker));
            }

            for (int i = 0; i < _recipeSlots.Count; i++)
            {
                // UpdateView also makes each slot visible, because slots created by AdjustSlot
                // start hidden.
                _recipeSlots.UpdateView(_manufactureData, i);
            }

            // Each slot's cached listeners are replaced, so rebinding again after AdjustSlot did
            // does not duplicate them.
            _recipeSlots.ReBindEvents();
        }

        private void TrySetScrollViewToFirstSelectedRecipeSlot()
        {
            if (LastSelection == null) return;
            if (_recipeSlots.Count <= 0) return;

            var recipeSlot = LastSelection.GetComponent<RecipeSlot>();
            // The remembered selection may not be a recipe slot, such as the navigation's first
            // selection. In that case the view scrolls to the top slot and nothing is selected.
            if (recipeSlot == null)
            {
                _recipeSlots.SetScrollViewAt(0);
                return;
            }

            // When _lastIndex is -1, the remembered slot itself is selected again without
            // scrolling.
            if (_lastIndex >= 0)
            {
                // Clamps to the last slot when the list has shrunk. With _lastIndex 7 and 5 slots,
                // slot 4 is scrolled to and selected.
                int searchedRecipeSlotIndex = _recipeSlots.Count > _lastIndex ? _lastIndex : _recipeSlots.Count - 1;
                _recipeSlots.SetScrollViewAt(searchedRecipeSlotIndex);

                recipeSlot = _recipeSlots.GetSlotAtIndex(searchedRecipeSlotIndex);
            }

            recipeSlot.Selectable?.Select();
        }

        public void CategoryChangeInputPerformed(PassiveInputProcessor sender)
        {
            if (sender.SignedSingleAxis == 0)
            {
                return;
            }

            // Adds the horizontal axis to the category index, so x = -1 moves back one category.
            _categoryView.Index += sender.SignedDoubleAxis.x;

            // Rebuilds the slots from all recipes for the new category and reuses the stored
            // checker.
            var recipes = _manufactureData.GetRecipes().ToArray();
            UpdateMenu(recipes);

            if (recipes.Length != 0)
            {
                TrySetScrollViewToFirstSelectedRecipeSlot();
            }
        }

        #region NavigationalUiGroup
        void INavigationalUiGroup.UpdateNavigationalUiGroup(float deltaTime)
        {
        }

        void INavigationalUiGroup.OnAcquireNavigationFocus()
        {
            // Cancel closes the menu only while it has focus. The handler is removed again on
            // focus loss, so subscriptions do not pile up.
            _uiInputBinder.CancelInput += CloseShortcut;
        }

        void INavigationalUiGroup.OnLooseNavigationFocus()
        {
            // Hides the panel but leaves IsOpened true and the menu on the stack.
            Minimize();
            _uiInputBinder.CancelInput -= CloseShortcut;
        }

        private void CloseShortcut()
        {
            Close();
        }
        #endregion
    }
}
