/*
 * Keeps a list of the action-callback pairs it subscribed. Bind resolves each path in
 * GameInputManager.PlayerInput's actions and subscribes the callback to all three phases. Unbind
 * removes exactly the recorded pairs. Binding the same pair twice subscribes and records it twice,
 * and Unbind removes both.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.InputSystem;

namespace TalviNex
{
    /// <summary>
    /// Hooks callbacks to the player's input actions by "Map/Action" path (started, performed and
    /// canceled alike) and unhooks them all at once.
    /// </summary>
    public class InputActionBinder
    {
        private readonly List<(InputAction action, Action<InputAction.CallbackContext> callback)> _bindings =
            new List<(InputAction action, Action<InputAction.CallbackContext> callback)>();

        public void Bind(params (string actionPath, Action<InputAction.CallbackContext> callback)[] bindings)
        {
            var actions = GameInputManager.PlayerInput.actions;
            foreach (var (actionPath, callback) in bindings)
            {
                // Retries without the "@" after a slash, e.g. "Player/@Jump" is looked up again as
                // "Player/Jump".
                var action = actions.FindAction(actionPath) ?? actions.FindAction(actionPath.Replace("/@", "/"));
                if (action == null)
                {
                    // A path that cannot be found is logged and skipped, and the remaining
                    // bindings are still made.
                    Debug.LogWarning($"[InputActionBinder] There is no input action '{actionPath}'.");
                    continue;
                }

                action.started += callback;
                action.performed += callback;
                action.canceled += callback;
                _bindings.Add((action, callback));
            }
        }

        public void Unbind()
        {
            foreach (var (action, callback) in _bindings)
            {
                action.started -= callback;
                action.performed -= callback;
                action.canceled -= callback;
            }
            // Cleared so a second Unbind does nothing and the binder can be bound again.
            _bindings.Clear();
        }
    }
}
