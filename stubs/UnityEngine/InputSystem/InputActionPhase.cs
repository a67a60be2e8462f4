// Stand-in for UnityEngine.InputSystem.InputActionPhase (Input System).
namespace UnityEngine.InputSystem
{
    public enum InputActionPhase { Disabled, Waiting, Started, Performed, Canceled }
}
