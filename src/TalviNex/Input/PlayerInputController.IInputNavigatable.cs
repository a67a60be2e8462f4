/*
 * Holds the single binder that OnEnable fills and OnDisable empties.
 */
using UnityEngine.InputSystem;

namespace TalviNex.Input
{
    public partial class PlayerInputController
    {
        private readonly InputActionBinder _inputActionBinder = new();
    }
}
