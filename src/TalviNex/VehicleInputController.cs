/*
 * Maps broomstick input to a VehicleDriver. Mount is bound in the Playing map, and dismount and
 * movement in the Playing.Broomstick map, only while the component is enabled. Every handler
 * returns early while input is paused.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.InputSystem;

namespace TalviNex
{
    public class VehicleInputController : MonoBehaviour
    {
        [SerializeField]
        private VehicleDriver _driver;
        
        [SerializeField]
        private UnityEvent _onMovementStart = new();
        
        private readonly InputActionBinder _inputActionBinder = new();

        private void OnEnable()
        {
            _inputActionBinder.Bind(
                ("Playing/Ride Broomstick",     OnVehicleMount),
                ("Playing.Broomstick/Get Off Broomstick", OnVehicleDismount),
                ("Playing.Broomstick/Movement", OnVehicleMove)
            );
        }

        private void OnDisable()
        {
            _inputActionBinder.Unbind();
        }

        private void OnVehicleMount(InputAction.CallbackContext value)
        {
            if (PauseController.IsInputPaused)
                return;
            
            // Mounting also requires the Submit HUD to be showing, and otherwise the press is
            // ignored.
            if (!HUDVisibilityController.IsShowed(HUDType.Submit))
                return;
            
            if (value.performed)
                _driver.RequestMount();
        }
        
        private void OnVehicleMove(InputAction.CallbackContext value)
        {
            if (PauseController.IsInputPaused)
                return;
            
            // This reacts to started rather than performed, so the callbacks fire once when
            // movement input begins instead of on later value updates.
            if (value.started)
                _onMovementStart.Invoke();
        }
        
        private void OnVehicleDismount(InputAction.CallbackContext value)
        {
            if (PauseController.IsInputPaused)
                return;
            
            if (value.performed)
                _driver.RequestDismount(false);
        }
    }
}
