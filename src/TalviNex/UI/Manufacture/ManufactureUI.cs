/*
 * Hosts one manufacturing menu made of a recipe list and a detailed output view, both registered
 * on a navigation stack whose root is the recipe list. Initialize wires the model, lock checker
 * and menu events, and it must run before SetCrafter or Open, which use what it sets up. Opening
 * switches input to the manufacture action map, pauses game time and hides the HUD, and Close
 * undoes each of these. Close also runs on its own once the stack empties. Submitting an unlocked
 * recipe fills and opens the detailed view.
 */
using System;
using Opsive.Shared.Input;
using Opsive.UltimateInventorySystem.Crafting;
using TalviNex.Core.ContentDatabase;
using TalviNex.Manufacture;
using UnityEngine;
using UnityEngine.Events;

namespace TalviNex.UI.Manufacture
{
    public class ManufactureUI : MonoBehaviour, IRetractableUI, IUiIdentifier, IUIInputBinder
    {
        public string UiIdentifier
        {
            // The postfix from Initialize keeps identifiers distinct between manufacture menus.
            // Before Initialize it is null, so the identifier is only the prefix.
            get => $"NGG_ManufactureMenu_{_uiidPostfix}";
        }

        public Action CancelInput { get; set; }
        public Action StartInput { get; set; }

        private string _uiidPostfix;

        [HeaderAttribute("자동 생성된 UI가 위치할 부모 트랜스폼")]
        [SerializeField]
        private RectTransform _pivot;
        
        protected ManufactureModel _manufactureModel;
        
        [SerializeField]
        protected RecipeSelectMenu _recipeSelectMenu;
        
        [SerializeField]
        protected OutputDetailedViewMenu _outputDetailedViewMenu;
        
        /// <summary>
        /// Starts as an empty lambda so it can be invoked without a null check; the controller adds
        /// its handler on open and removes it on close.
        /// </summary>
        public UnityAction<CraftingRecipe, int> OnCraftRequested = (_, _) => { };
        
        private NavigationalUIStack _uiStack = new NavigationalUIStack();
        
        [SerializeField, Header("UI가 열렸을 때")] 
        protected UnityEvent _onOpen = new UnityEvent();
        [SerializeField, Header("UI가 닫혔을 때")] 
        protected UnityEvent _onClose = new UnityEvent();
        [SerializeField, Header("리스트 커서를 움직일 때")] 
        protected UnityEvent _onMoveCursor = new UnityEvent();
        [SerializeField, Header("레시피 선택될 때")] 
        protected UnityEvent _onSelect = new UnityEvent();
        [SerializeField, Header("가공을 시작할 때(이건 나중에 팝업창 나오면 그쪽으로 넘겨야 할 듯?)")] 
        protected UnityEvent _onStart = new UnityEvent();
        [SerializeField, Header("가공을 취소할 때(이건 나중에 팝업창 나오면 그쪽으로 넘겨야 할 듯?)")] 
        protected UnityEvent _onCancel = new UnityEvent();
        
        public ManufactureData UIData { get; internal set; }
        
        /// <summary>
        /// Remembers the last selected slot so the cursor event fires only when the selection moves
        /// to a different slot. It is cleared on close, so the first selection after reopening
        /// fires nothing.
        /// </summary>
        private RecipeSlot _previousSelectedSlot;
        protected ICraftRecipeLockChecker _lockChecker;
        
        /// <summary>
        /// Advances the navigation stack each frame and closes the whole UI once the stack holds no
        /// menus, so backing out of the root menu ends the session.
        /// </summary>
        private void Update()
        {
            _uiStack.Update(UnityEngine.Time.deltaTime);
            if (_uiStack.IsEmpty())
            {
                Close();
            }
        }
        
        /// <summary>
        /// Builds the model through the factory, so an incubator UI gets its own model type, then
        /// hands off to the private overload.
        /// </summary>
        public void Initialize(
            string uiIdPostfix,
            InventoryPointer ingredientInventory, 
            InventoryPointer outputInventory, 
            ICraftRecipeLockChecker craftRecipeLockChecker,
            InventoryPredefinedRule predefinedRule
        ) => Initialize(uiIdPostfix, ManufactureModelFactory.GetInstance(this, ingredientInventory, outputInventory), craftRecipeLockChecker, predefinedRule);

        private void Initialize(string uiIdPostfix, ManufactureModel manufactureModel, ICraftRecipeLockChecker craftRecipeLockChecker, InventoryPredefinedRule predefinedRule)
        {
            _uiidPostfix = uiIdPostfix;
            _manufactureModel = manufactureModel;
            _lockChecker = craftRecipeLockChecker;
            // This rule is static and shared by every recipe data model, so the last UI
            // initialized decides how all item names, icons and descriptions are resolved.
            ManufactureUICraftRecipeDataModel.PredefinedRule = predefinedRule;
            
            _recipeSelectMenu.Initialize(uiIdPostfix, _uiStack, this, _manufactureModel, overwrite:false);
            _outputDetailedViewMenu.Initialize(new OutputDetailedViewData(uiIdPostfix, this, _manufactureModel, _uiStack, this, _onStart, _onCancel));

            // Clearing the listeners before adding one keeps a repeated Initialize from handling
            // one submit more than once.
            _recipeSelectMenu.OnSpecificRecipeSlotSubmit.RemoveAllListeners();
            _recipeSelectMenu.OnSpecificRecipeSlotSubmit.AddListener(RecipeSelectMenu_OnRecipeSelected);

            _uiStack.Register(_recipeSelectMenu);
            _uiStack.Register(_outputDetailedViewMenu);

            _uiStack.DenoteRoot(_recipeSelectMenu);

            _uiStack.OnAfterMoveNavigationalFocus.RemoveAllListeners();
            _uiStack.OnAfterMoveNavigationalFocus.AddListener((IUiIdentifier from, IUiIdentifier to) =>
            {
                if (from == null || to == null)
                {
                    return;
                }
                //레시피리스트 <-> 상세보기 카테고리 메뉴 이동. 왜냐하면 레시피 슬롯에서 선택된 슬롯 하이라이트 비주얼을 복구시껴줘야 해서
                if (from.UiIdentifier.Equals(_recipeSelectMenu.UiIdentifier) && to.UiIdentifier.Equals(_outputDetailedViewMenu.UiIdentifier))
                {
                    RecipeSlot recipeSlot = _recipeSelectMenu.LastSelection.GetComponent<RecipeSlot>();
                    if (recipeSlot != null)
                        recipeSlot.SetHighlightVisibility(true);
                }
            });
            
            _recipeSelectMenu.OnRecipeSlotSelect.AddListener((slot) =>
            {
                if (_previousSelectedSlot != null && _previousSelectedSlot != slot)
                {
                    _onMoveCursor.Invoke();
                }

                _previousSelectedSlot = slot;
            });

            // Both menus start inactive; OpenInternal later activates this object and opens the
            // recipe list.
            _recipeSelectMenu.gameObject.SetActive(false);
            _outputDetailedViewMenu.gameObject.SetActive(false);
        }

        /// <summary>
        /// The model and the detailed view each keep the crafter, so both are given the same one
        /// here.
        /// </summary>
        public void SetCrafter(Crafter crafter)
        {
            _manufactureModel.SetCrafter(crafter);
            _outputDetailedViewMenu.SetCrafter(crafter);
        }
        
        public bool IsOpened { get; protected set; }
        /// <summary>
        /// The IsOpened guard keeps a repeated open from pausing the game or switching action maps
        /// a second time.
        /// </summary>
        public void Open()
        {
            if (IsOpened)
                return;
            
            OpenInternal();
            IsOpened = true;
            GameInputManager.SwitchCurrentActionMapWithBinding("UI.Manufacture");
            PauseController.Pause(PauseType.GameTime, new PauseResumeExecuteInfo(this));
            HUDVisibilityController.Hide(HUDType.All);
            _onOpen.Invoke();
        }

        public virtual void OpenInternal()
        {
            // Recipes are reloaded from the model on every open, so a crafter set since the last
            // open is reflected.
            _recipeSelectMenu.UpdateUnlockThemeState();
            UpdateUI();
            gameObject.SetActive(true);
            _recipeSelectMenu.Open();
        }

        /// <summary>
        /// Closes both menus before deactivating this object, then restores the previous action
        /// map, game time and HUD, reversing Open.
        /// </summary>
        public void Close()
        {
            if (!IsOpened)
                return;

            _outputDetailedViewMenu.Close();
            _recipeSelectMenu.Close();
            gameObject.SetActive(false); 
            IsOpened = false;
            GameInputManager.SwitchCurrentActionMapToPreviousActionMap();
            PauseController.Resume(PauseType.GameTime, new PauseResumeExecuteInfo(this));
            HUDVisibilityController.Show(HUDType.All);
            _previousSelectedSlot = null;
            _onClose.Invoke();
        }

        protected void UpdateUI()
        {
            _recipeSelectMenu.UpdateUnlockThemeState();
            _recipeSelectMenu.UpdateMenu(_manufactureModel.GetRecipes().ToArray(), _lockChecker);
        }
        
        private void RecipeSelectMenu_OnRecipeSelected(RecipeSlot recipeSlot)
        {
            // Locked recipes are ignored, and the check raises no notification.
            if (!recipeSlot.IsRecipeUnLocked(withOutNotify: true))
                return;
            
            GameInputManager.PlayerInput.actions["UI.Manufacture/Start"].Reset();
            
            _outputDetailedViewMenu.ReSetup(new ManufactureUICraftRecipeDataModel(recipeSlot.Recipe, _lockChecker));

            // The incubator state is read from IncubatorUI.IncubatorStateInfo, which the incubator
            // controller sets during its open step.
            IncubatorUI incubatorUI = this as IncubatorUI;
            if (incubatorUI != null)
            {
                IncubatorOutputDetailedViewMenu incubatorMenu = _outputDetailedViewMenu as IncubatorOutputDetailedViewMenu;
                if (incubatorMenu != null)
                {
                    incubatorMenu.SetIncubatorStateInfo(incubatorUI.IncubatorStateInfo);
                }
            }

            ManufactureOutputDetailedViewMenu manufactureMenu = _outputDetailedViewMenu as ManufactureOutputDetailedViewMenu;
            if (manufactureMenu != null)
            {
                // UIData is assigned by the controller before Open, so it is already set by the
                // time a recipe can be submitted.
                manufactureMenu.SetMaxQuantity(UIData.MaxCraftingQuantity);
            }

            // The view is filled with the recipe first and refreshed before it opens on top of the
            // recipe list.
            _outputDetailedViewMenu.UpdateView();
            _outputDetailedViewMenu.Open();
            _onSelect.Invoke();
        }
    }
}
