// Stand-in for UnityEngine.InputSystem.IInputActionCollection/IInputActionCollection2 (Input System), in one file.
using System.Collections.Generic;
using UnityEngine.InputSystem.Utilities;

namespace UnityEngine.InputSystem
{
    public interface IInputActionCollection : IEnumerable<InputAction>
    {
        InputBinding? bindingMask { get; set; }
        ReadOnlyArray<InputDevice>? devices { get; set; }
        ReadOnlyArray<InputControlScheme> controlSchemes { get; }
        bool Contains(InputAction action);
        void Enable();
        void Disable();
    }

    public interface IInputActionCollection2 : IInputActionCollection
    {
        IEnumerable<InputBinding> bindings { get; }
        /// <summary>
        /// The Input System's IInputActionCollection2 also declares FindBinding, which this stub
        /// does not declare.
        /// </summary>
        InputAction FindAction(string actionNameOrId, bool throwIfNotFound = false);
    }
}
