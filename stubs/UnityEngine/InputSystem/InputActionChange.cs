// Stand-in for UnityEngine.InputSystem.InputActionChange (Input System).
namespace UnityEngine.InputSystem
{
    public enum InputActionChange { ActionEnabled, ActionDisabled, ActionMapEnabled, ActionMapDisabled, ActionStarted, ActionPerformed, ActionCanceled, BoundControlsAboutToChange, BoundControlsChanged }
}
