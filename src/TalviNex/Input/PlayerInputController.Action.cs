/*
 * Routes Input System callbacks into this controller's state flags and C# events, and into the
 * tool and quick-slot controllers. OnEnable registers each handler against a "Map/Action" path
 * through the shared binder, and OnDisable releases them, so handlers only fire while the
 * component is enabled. Most handlers ignore presses while PauseController reports input paused,
 * but release branches still clear their flags, so a hold interrupted by a pause does not stay on.
 * Update reads the current map's Movement action every frame instead of using a callback. Tool and
 * potion inputs are also gated by HUD visibility and controller readiness.
 */
using System;
using UnityEngine;
using UnityEngine.InputSystem;

namespace TalviNex.Input
{
    public partial class PlayerInputController
    {
        /// <summary>
        /// OpenToolSelectorPerformed carries 0 for an open-selector press or the digit pressed for
        /// a digit change; ToolControllerNavigatePerformed carries the tool index reached by a
        /// scroll change.
        /// </summary>
        public static event Action<int> OpenToolSelectorPerformed;
        public static event Action<int> ToolControllerNavigatePerformed;

        [SerializeField] private ToolController _toolController;

        private void Awake()
        {
            // Awake runs before OnEnable, so this fallback is resolved before any handler that
            // dereferences _toolController is bound.
            if (_toolController == null)
            {
                _toolController = GetComponentInChildren<ToolController>();
            }
        }

        private void OnEnable()
        {
            // Some handlers are bound in several maps (QuestToggle in Playing and
            // Playing.Broomstick), so they respond whichever map is active. The explicit delegate
            // casts in the first entries give the array a delegate element type, and the bare
            // method groups below convert to that type.
            _inputActionBinder.Bind(
                new[]
                {
                    ("Playing/Enable Walk", new Action<InputAction.CallbackContext>(OnEnableWalk)),
                    ("Playing/Enable Sprint", new Action<InputAction.CallbackContext>(OnEnableSprint)),
                    ("Playing/Action", OnAction),
                    ("Playing/SpecialAction", OnAction),
                    ("Playing/Use QuickSlot", OnUseQuickSlot),
                    ("Playing/Open ToolSelector", OnOpenToolSelector),
                    ("Playing/Change Tool Digit", OnChangeToolByDigit),
                    ("Playing/Change Tool", OnToolChange),
                    ("Playing/Open PotionSelector", OnOpenPotionSelector),
                    ("Playing/QuestToggle", OnOpenQuestView),
                    ("Playing/Cancel_", OnCancel),
                    
                    ("Playing.ItemHold/Enable Walk", new Action<InputAction.CallbackContext>(OnEnableWalk)),
                    ("Playing.ItemHold/Enable Sprint", new Action<InputAction.CallbackContext>(OnEnableSprint)),
                    ("Playing.ItemHold/Change Tool Digit", OnChangeToolByDigit),
                    
                    ("UI.QuestView/QuestToggle", OnCloseQuestView),
                    
                    ("Playing.Broomstick/QuestToggle", OnOpenQuestView),
                    ("Playing.Broomstick/Change Tool", OnToolChange),
                    
                    
                    ("UI.ToolSelector/Change Tool Digit", OnChangeToolByDigit),

                    ("Playing/Open WishList", OnOpenWishList),
                    ("Playing.Broomstick/Open WishList", OnOpenWishList),
                });
        }

        private void OnDisable()
        {
            _inputActionBinder.Unbind();
        }

        public void OnEnableWalk(InputAction.CallbackContext value)
        {
            // Any callback that is not performed clears the flag, and this happens even while
            // input is paused.
            if (value.performed)
            {
                if (PauseController.IsInputPaused)
                    return;

                IsEnableWalk = true;
            }
            else
            {
                IsEnableWalk = false;
            }
        }

        public void OnEnableSprint(InputAction.CallbackContext value)
        {
            if (value.performed)
            {
                if (PauseController.IsInputPaused)
                    return;

                IsEnableSprint = true;
                // Sprint raises an event only on press; release just clears the flag.
                OnPressSprint();
            }
            else
            {
                IsEnableSprint = false;
            }
        }

        private void Update()
        {
            // If the active map has no Movement action, the stored movement is zeroed so the
            // character does not keep moving on its last input.
            if (PauseController.IsInputPaused || GameInputManager.PlayerInput.currentActionMap.FindAction("Movement") == null)
            {
                MovementInputAmount = Vector2.zero;
                return;
            }

            Vector2 movementValue = GameInputManager.PlayerInput
                .currentActionMap
                .FindAction("Movement")
                .ReadValue<Vector2>();

            // OnTryMovement fires only when the input changes to a non-zero value: holding (1,0)
            // for many frames fires it once, and releasing to zero does not fire it.
            if (MovementInputAmount != movementValue && movementValue != Vector2.zero)
                OnTryMovement.Invoke();

            MovementInputAmount = GameInputManager.PlayerInput
                .currentActionMap
                .FindAction("Movement")
                .ReadValue<Vector2>();
        }

        public void OnAction(InputAction.CallbackContext value)
        {
            if (value.performed)
            {
                if (PauseController.IsInputPaused)
                    return;

                // Both Action and SpecialAction are bound here, and the action name picks the
                // flag; any name other than "Action" counts as special.
                if (value.action.name.Equals("Action"))
                    IsEnableAction = true;
                else
                    IsEnableSpecialAction = true;

                OnPressAction.Invoke(value.action);
                // The event fires before the current tool receives the press.
                _toolController.ButtonPressCurrentTool();
            }
            else
            {
                // The release path has no pause check, so listeners and the tool always receive
                // the release that matches an earlier press.
                if (value.action.name.Equals("Action"))
                    IsEnableAction = false;
                else
                    IsEnableSpecialAction = false;
                
                OnReleaseAction.Invoke(value.action);
                _toolController.ButtonReleaseCurrentTool();
            }
        }

        public void OnCancel(InputAction.CallbackContext value)
        {
            if (value.performed)
            {
                if (PauseController.IsInputPaused)
                    return;

                IsPressingCancel = true;
                OnPressCancel.Invoke();
            }
            else
            {
                IsPressingCancel = false;
                OnReleaseCancel.Invoke();
            }
        }

        /// <summary>
        /// Evaluated on every read, so it reflects the current pause, HUD and tool state when each
        /// callback arrives.
        /// </summary>
        private bool _canPerformToolInput =>
            !PauseController.IsInputPaused &&
            HUDVisibilityController.IsShowed(HUDType.Tool) &&
            _toolController.isActiveAndEnabled &&
            _toolController.CanChangeTool;

        public void OnToolChange(InputAction.CallbackContext value)
        {
            // 툴 조작부가 레거시 ToolController에 역참조되어 있어, value 처리 전에 disable로 분기 차단.
            if (_toolController.DisableLegacyControls)
                return;

            if (!_canPerformToolInput)
                return;

            if (!value.performed)
                return;

            // 값을 읽어서 좌우 스크롤 방향을 확인한다.
            float scrollValue = value.ReadValue<float>();
            
            // 스크롤이 충분히 강하지 않으면 무시
            if (Mathf.Abs(scrollValue) < 0.4f)
                return;

            // With the 0.4 dead zone, a value of 0.3 is ignored, 1 equips the next tool and -1 the
            // previous one.
            if (scrollValue > 0)
            {
                // 위로 스크롤 (다음 툴로 변경)
                _toolController.EquipNextTool();
            }
            else if (scrollValue < 0)
            {
                // 아래로 스크롤 (이전 툴로 변경)
                _toolController.EquipPreviousTool();
            }
            
            // Raised after either branch with whatever index the tool controller reports after the
            // change.
            ToolControllerNavigatePerformed?.Invoke(_toolController.CurrentToolIndex);
        }

        public void OnOpenToolSelector(InputAction.CallbackContext context)
        {
            if (!_canPerformToolInput)
                return;

            if (!context.performed)
                return;

            // A performed callback whose value does not count as pressed is filtered out here.
            if (context.ReadValueAsButton())
            {
                OpenToolSelectorPerformed?.Invoke(0);
            }
        }

        public void OnChangeToolByDigit(InputAction.CallbackContext context)
        {
            if (!_canPerformToolInput)
                return;

            if (!context.performed)
                return;

            // The float value is truncated to an int, so 3.0 becomes 3. A value of 0 is dropped
            // because 0 is what an open-selector press sends, and the two would be
            // indistinguishable.
            int index = (int)context.ReadValue<float>();
            if (index == 0) return;

            OpenToolSelectorPerformed?.Invoke(index);
        }
        
        [SerializeField] private QuickSlotController _quickSlotController;

        /// <summary>
        /// Unlike tool change, there is no dead zone, so the sign of any non-zero scroll picks the
        /// direction.
        /// </summary>
        public void OnChangeQuickSlot(InputAction.CallbackContext value)
        {
            if (_quickSlotController.DisableLegacyControls)
                return;

            if (PauseController.IsInputPaused)
                return;

            if (!HUDVisibilityController.IsShowed(HUDType.QuickSlot))
                return;

            if (!CanChangeQuickSlot)
                return;
        
            if (value.performed){
                float scrollValue = value.ReadValue<float>();

                if (scrollValue > 0) 
                {
                    _quickSlotController.MoveNextSlot();
                }
                
                if (scrollValue < 0)
                {
                    _quickSlotController.MovePreviousSlot();
                }
            }
        }
        
       public void OnUseQuickSlot(InputAction.CallbackContext value)
        {
            if (_quickSlotController.DisableLegacyControls)
                return;

            if (PauseController.IsInputPaused)
                return;
            
            if (!HUDVisibilityController.IsShowed(HUDType.QuickSlot))
                return;
            
           // Only the performed phase uses the slot, so holding the button uses it once.
           if (value.performed)
           {
               _quickSlotController.UseQuickSlot();
           }
        }

        public static event Action OpenPotionSelectorPerformed;
        
        /// <summary>
        /// Potion input needs both the quick slot's own readiness and the externally set
        /// CanChangeQuickSlot flag.
        /// </summary>
        private bool _canPerformPotionInput =>
            !PauseController.IsInputPaused &&
            HUDVisibilityController.IsShowed(HUDType.QuickSlot) &&
            _quickSlotController.CanUseQuickSlot &&
            CanChangeQuickSlot;

        public void OnOpenPotionSelector(InputAction.CallbackContext context)
        {
            if (!_canPerformPotionInput)
                return;
            
            if (!context.performed)
                return;
            
            if (context.ReadValueAsButton())
            {
                OpenPotionSelectorPerformed?.Invoke();
            }
        }

        public void OnOpenQuestView(InputAction.CallbackContext value)
        {
            if (PauseController.IsInputPaused)
                return;
            
            if (!HUDVisibilityController.IsShowed(HUDType.Quest))
                return;

            if (value.performed)
            {
                OnPressOpenQuestView.Invoke();
                
                // Forwards the open to the UI observer under the "HUD/Quest" key; OnCloseQuestView
                // sends the matching close.
                UIInputControlForwardingObserver.NotifyOpen("HUD/Quest");
            }
        }

        public void OnCloseQuestView(InputAction.CallbackContext value)
        {
            // Bound only in the UI.QuestView map and has no pause or HUD check, so the view can
            // always be closed.
            if (value.performed)
            {
                OnPressCloseQuestView.Invoke();
                UIInputControlForwardingObserver.NotifyClose("HUD/Quest");
            }
        }

        private void OnOpenMap(InputAction.CallbackContext value)
        {
            if (PauseController.IsInputPaused)
                return;
            
            if (value.performed && value.ReadValueAsButton())
            {
                // The unlock flag is checked only after a real press, so a locked map swallows the
                // press silently.
                if(!GlobalVariable.Get<bool>(_minimapUnlockGlobalVariableID))
                    return;
                
                OnPressOpenMap.Invoke();

            }
        }


        private void OnOpenWishList(InputAction.CallbackContext value)
        {
            if (PauseController.IsInputPaused)
                return;
            
            // The wish list is gated on the Quest HUD, not on a HUD type of its own.
            if (!HUDVisibilityController.IsShowed(HUDType.Quest))
                return;

            if (value.performed)
            {
                UIInputControlForwardingObserver.NotifyOpen("HUD/WishList");
            }
        }
    }
}
