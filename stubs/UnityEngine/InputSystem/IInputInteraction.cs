// Stand-in for UnityEngine.InputSystem.IInputInteraction (Input System): marker for the interaction objects handed to callbacks (their logic is in InputAction).
namespace UnityEngine.InputSystem
{
    public interface IInputInteraction
    {
        void Reset();
    }
}
