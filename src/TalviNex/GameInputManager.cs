using System;
using System.Collections.Generic;
using System.Linq;
using GameplayIngredients;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.InputSystem;
using UnityEngine.InputSystem.UI;
using UnityEngine.InputSystem.Utilities;

namespace TalviNex
{
    /// <summary>
    /// Owns the player's PlayerInput, the EventSystem and the UI input module. Switches action maps
    /// (binding the UI module to the new map's Move/Submit/Cancel), remembers the maps it left,
    /// blocks and unblocks actions and raises a one-shot any-button event.
    /// </summary>
    [ManagerDefaultPrefab("GameInputManager")]
    public class GameInputManager : Manager
    {
        [SerializeField]
        private InputActionAsset _inputActions;

        private UnityEngine.InputSystem.PlayerInput _playerInput;
        private InputSystemUIInputModule _uiInputModule;
        private readonly List<string> _previousActionMapContainer = new List<string>();
        private readonly List<InputAction> _blockedActions = new List<InputAction>();
        private IDisposable _anyButtonPressListener;

        public static event Action<InputControl> OnAnyButtonPress;

        private static GameInputManager Instance => Manager.Get<GameInputManager>();

        public static UnityEngine.InputSystem.PlayerInput PlayerInput => Instance._playerInput;

        public static IEnumerable<string> PreviousActionMapContainer => Instance._previousActionMapContainer;

        public InputSystemUIInputModule UIInputModule => _uiInputModule;

        private void Awake()
        {
            _playerInput = GetComponent<UnityEngine.InputSystem.PlayerInput>() ?? gameObject.AddComponent<UnityEngine.InputSystem.PlayerInput>();
            if (_playerInput.actions == null && _inputActions != null)
            {
                _playerInput.actions = _inputActions;
            }
            if (GetComponent<EventSystem>() == null)
            {
                gameObject.AddComponent<EventSystem>();
            }
            _uiInputModule = GetComponent<InputSystemUIInputModule>() ?? gameObject.AddComponent<InputSystemUIInputModule>();
            _uiInputModule.actionsAsset = _playerInput.actions;
            _playerInput.uiInputModule = _uiInputModule;
        }

        public static void ActivatePlayerInput()
        {
            PlayerInput.ActivateInput();
        }

        public static void DeactivatePlayerInput()
        {
            PlayerInput.DeactivateInput();
        }

        /// <summary>
        /// Switches to <paramref name="actionMap"/>. With <paramref name="remember"/> the map left is
        /// kept so SwitchCurrentActionMapToPreviousActionMap can return to it; without
        /// <paramref name="forceChange"/> nothing happens when the map is already current.
        /// </summary>
        public static void SwitchCurrentActionMapWithBinding(string actionMap, bool remember = true, bool forceChange = true)
        {
            var instance = Instance;
            var current = instance._playerInput.currentActionMap;
            if (!forceChange && current != null && current.name == actionMap)
            {
                return;
            }

            if (remember && current != null)
            {
                instance._previousActionMapContainer.Add(current.name);
            }

            instance.SwitchActionMap(actionMap);
        }

        /// <summary>
        /// Returns to the map remembered last and forgets it.
        /// </summary>
        public static void SwitchCurrentActionMapToPreviousActionMap()
        {
            var container = Instance._previousActionMapContainer;
            if (container.Count == 0)
            {
                Debug.LogWarning("[GameInputManager] No previous action map to return to.");
                return;
            }

            var previous = container[container.Count - 1];
            container.RemoveAt(container.Count - 1);
            Instance.SwitchActionMap(previous);
        }

        /// <summary>
        /// Returns to the newest remembered map that differs from the current one, forgetting it and
        /// every entry after it.
        /// </summary>
        public static void SwitchCurrentActionMapToPreviousActionMapInContainer()
        {
            var instance = Instance;
            var container = instance._previousActionMapContainer;
            var current = instance._playerInput.currentActionMap?.name;
            while (container.Count > 0)
            {
                var previous = container[container.Count - 1];
                container.RemoveAt(container.Count - 1);
                if (previous != current)
                {
                    instance.SwitchActionMap(previous);
                    return;
                }
            }
        }

        /// <summary>
        /// Disables every action of the current map except the exceptions, matched by action name,
        /// "map/action" path or id.
        /// </summary>
        public static void BlockInputActionMap(params string[] exceptions)
        {
            Instance.Block(action => exceptions != null && exceptions.Any(e =>
                e == action.name || e == action.id.ToString() || e == $"{action.actionMap?.name}/{action.name}"));
        }

        public static void BlockInputActionMap(InputAction[] exceptions)
        {
            Instance.Block(action => exceptions != null && exceptions.Any(e => e != null && e.id == action.id));
        }

        public static void BlockInputActionMap(InputActionReference[] exceptions)
        {
            BlockInputActionMap(exceptions?.Where(e => e != null && e.action != null).Select(e => e.action).ToArray());
        }

        public static void UnblockInputActionMap()
        {
            var instance = Instance;
            foreach (var action in instance._blockedActions)
            {
                if (action.actionMap == null || action.actionMap.enabled || action.actionMap == instance._playerInput.currentActionMap)
                {
                    action.Enable();
                }
            }
            instance._blockedActions.Clear();
        }

        public static void BindInputAction(string actionName, Action<InputAction.CallbackContext> callback)
        {
            var action = PlayerInput.actions[actionName];
            action.started += callback;
            action.performed += callback;
            action.canceled += callback;
        }

        public static void UnbindInputAction(string actionName, Action<InputAction.CallbackContext> callback)
        {
            var action = PlayerInput.actions.FindAction(actionName);
            if (action == null)
            {
                return;
            }
            action.started -= callback;
            action.performed -= callback;
            action.canceled -= callback;
        }

        /// <summary>
        /// Arms the any-button event for the next press only; arming again before a press does not
        /// raise it twice.
        /// </summary>
        public static void EnableAnyButtonPressEventForOnce()
        {
            var instance = Instance;
            if (instance._anyButtonPressListener != null)
            {
                return;
            }

            instance._anyButtonPressListener = InputSystem.onAnyButtonPress.CallOnce(control =>
            {
                instance._anyButtonPressListener = null;
                OnAnyButtonPress?.Invoke(control);
            });
        }

        /// <summary>
        /// Only a keyboard or a gamepad decides the control scheme shown to the player; anything
        /// else (none, mouse, touch) is rejected.
        /// </summary>
        public static bool PredicateRejectDevice(InputDevice device)
        {
            return !(device is Keyboard || device is Gamepad);
        }

        private void SwitchActionMap(string actionMap)
        {
            _playerInput.SwitchCurrentActionMap(actionMap);
            var map = _playerInput.currentActionMap;
            if (map == null || _uiInputModule == null)
            {
                return;
            }

            var move = map.FindAction("Move");
            var submit = map.FindAction("Submit");
            var cancel = map.FindAction("Cancel");
            if (move != null) _uiInputModule.move = InputActionReference.Create(move);
            if (submit != null) _uiInputModule.submit = InputActionReference.Create(submit);
            if (cancel != null) _uiInputModule.cancel = InputActionReference.Create(cancel);
        }

        private void Block(Func<InputAction, bool> isException)
        {
            var map = _playerInput.currentActionMap;
            if (map == null)
            {
                return;
            }

            foreach (var action in map.actions)
            {
                if (!action.enabled || isException(action))
                {
                    continue;
                }
                action.Disable();
                _blockedActions.Add(action);
            }
        }
    }
}
