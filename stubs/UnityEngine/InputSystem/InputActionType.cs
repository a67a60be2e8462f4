// Stand-in for UnityEngine.InputSystem.InputActionType (Input System).
namespace UnityEngine.InputSystem
{
    public enum InputActionType { Value, Button, PassThrough }
}
