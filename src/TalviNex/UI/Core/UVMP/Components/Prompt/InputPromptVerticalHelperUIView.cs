/*
 * Switches a grid layout between two spacing setups depending on whether the player's first device
 * is a keyboard. The check runs again on enable and whenever the player's controls change.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.InputSystem;
using UnityEngine.InputSystem.Users;
using UnityEngine.UI;

namespace TalviNex.UI.Core.UVMP.Components.Prompt
{
    public class InputPromptVerticalHelperUIView : UIView
    {
        [SerializeField] private int _axisSpace = 8;
        [SerializeField] private int _stickingSpace = 2;
        [SerializeField] private GridLayoutGroup _layoutGroupView;

        private void OnEnable()
        {
            this.Refresh();
            InputUser.onChange += this.OnDeviceChanged;
        }

        private void OnDisable()
        {
            InputUser.onChange -= this.OnDeviceChanged;
        }

        public void Refresh()
        {
            var device = GameInputManager.PlayerInput.devices.FirstOrDefault();
            this.OnDeviceChanged(device);
        }

        private void OnDeviceChanged(InputUser user, InputUserChange change, InputDevice device)
        {
            // The passed device is ignored in favour of the player's first device, and only
            // ControlsChanged changes are handled.
            device = GameInputManager.PlayerInput.devices.FirstOrDefault();
            if (change != InputUserChange.ControlsChanged || GameInputManager.PredicateRejectDevice(device)) return;
            this.OnDeviceChanged(device);
        }

        private void OnDeviceChanged(InputDevice device)
        {
            if(GameInputManager.PredicateRejectDevice(device)) return;

            if(device is Keyboard)
            {
                // Keyboard uses a fixed row count, with x spacing from the axis space and y
                // spacing from the sticking space, (8, 2) with the defaults. The row count itself
                // is not set here.
                this._layoutGroupView.constraint = GridLayoutGroup.Constraint.FixedRowCount;
                this._layoutGroupView.spacing = new Vector2(this._axisSpace, this._stickingSpace);
            }
            else
            {
                // Any other accepted device gets a flexible grid spaced only horizontally, (2, 0)
                // with the defaults.
                this._layoutGroupView.constraint = GridLayoutGroup.Constraint.Flexible;
                this._layoutGroupView.spacing = Vector2.right * this._stickingSpace;
            }
        }
    }
}
