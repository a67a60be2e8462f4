using UnityEngine.InputSystem;

namespace TalviNex
{
    public static class InputActionReferenceExtension
    {
        // A reference points into the project's action asset; the player's input holds its own copy of the actions,
        // and that copy's action with the same id is the one that fires.
        public static InputAction ToGameInputManagerAction(this InputActionReference reference)
        {
            var action = reference.action;
            return action == null ? null : GameInputManager.PlayerInput.actions.FindAction(action.id) ?? action;
        }
    }
}
