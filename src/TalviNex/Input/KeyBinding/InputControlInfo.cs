/*
 * Resolves one control path to the input actions it drives. It either scans every action map of
 * the player input for a binding with that exact path, ignoring case, or takes the action
 * references assigned in the asset. The list is built once, on first access, and then reused.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.InputSystem;
using UnityEngine.InputSystem.Layouts;

namespace TalviNex.Input.KeyBinding
{
    public class InputControlInfo : ScriptableObject
    {
        [SerializeField] private string _id = null!;

        /// <summary>
        /// "<Keyboard>/a" 형태로 InputAction.AddBinding()함수에 사용가능한 형태입니다.
        /// </summary>
        [SerializeField] [InputControl] private string _inputControl;

        /// <summary>
        /// _inputControl과 일치하는 모든 액션을 찾아서 사용합니다. 예를 들어 "<Keyboard>/a"일 때 a키를 사용하는 모든 액션을 찾아서 사용함
        /// </summary>
        [SerializeField] private bool _useAllActionsFromControl = false;

        [SerializeField] private InputActionReference[] _inputActionReferences = null!;

        /// <summary>
        /// This cache is not serialized, so it starts empty whenever the object is loaded. It is
        /// never cleared here, so later edits to the action maps are not picked up.
        /// </summary>
        [System.NonSerialized] private InputAction[]? _cachedInputActions = null;
        public string ID => _id;
        public string InputControl => _inputControl;
        /// <summary>
        /// The array is built only while the cache is null. An empty result is cached too, so a
        /// control with no matching actions is not scanned again.
        /// </summary>
        public InputAction[] InputActions => _cachedInputActions ??= EnumerateActions().ToArray();

        private IEnumerable<InputAction> EnumerateActions()
        {
            if (_useAllActionsFromControl)
            {
                foreach (var map in GameInputManager.PlayerInput.actions.actionMaps)
                {
                    foreach (var action in map.actions)
                    {
                        // Matching compares the whole path text ignoring case, so "<keyboard>/A"
                        // matches "<Keyboard>/a".
                        if (action.bindings.Any(x => string.Equals(x.path, _inputControl, System.StringComparison.InvariantCultureIgnoreCase)))
                        {
                            yield return action;
                        }
                    }
                }
            }
            else
            {
                foreach (var actionRef in _inputActionReferences)
                {
                    // An unassigned or destroyed reference fails this check and is skipped with an
                    // error naming the ID. The resulting array can then be shorter than the
                    // reference list.
                    if (actionRef)
                    {
                        yield return actionRef.action;
                    }
                    else
                    {
                        Debug.LogError("[InputControlInfo] 액션이 비어있습니다. " + _id, this);
                    }
                }
            }
        }
    }
}
