/*
 * Shows the key or button icons bound to one input action for the device the player is using.
 * Refresh, the input-user change callback and SetInputReference all take the player's first device
 * and pass it to one device handler. That handler looks up the action in the player's own action
 * set and passes its bound controls to one of two icon fillers, chosen by the legacy flag. Both
 * fillers turn control paths into keys and fetch sprites from the shared key icon table by control
 * scheme.
 */
using System.Linq;
using TalviNex.UI.Core.UVMP.Helpers;
using TalviNex.UI.Core.UVMP.Shared;
using UnityEngine;
using UnityEngine.InputSystem;
using UnityEngine.InputSystem.Users;
using UnityEngine.InputSystem.Utilities;
using UnityEngine.Localization;
using UnityEngine.Localization.Components;
using UnityEngine.UI;

namespace TalviNex.UI.Core.UVMP.Components.Prompt
{
    public class InputPromptUIView : UIView, IInputPromptPresenter
    {
        [SerializeField] private bool _useLegacyMode = true;

        /// <summary>
        /// Icon slots are filled in order, and any slot with no control to show is deactivated.
        /// </summary>
        [SerializeField] private Image[]              _iconViews;
        [SerializeField] private LocalizeStringEvent  _localizeStringEventView;

        [SerializeField] private InputActionReference _input;
        [SerializeField] private bool _showFirstInputOnly;
        /// <summary>
        /// The start index and count are read only by the non-legacy filler, and the show-first
        /// flag only by the legacy one.
        /// </summary>
        [SerializeField] private int _displayBindingStartIndex;
        [SerializeField, Min(1)] private int _displayBindingCount = 1;

        private const string LEGACY_SCHEME_NAME_KEYBOARD = "/Keyboard";
        private const string LEGACY_SCHEME_NAME_GAMEPAD = "/Gamepad";
        private const string LEGACY_SCHEME_NAME_DS4 = "/DualShockGamepad";

        public InputActionReference Input
        {
            get => this._input;
            set { this._input = value; this.Refresh(); }
        }


        public LocalizedString LabelString
        {
            get => this._localizeStringEventView.StringReference;
            set => this._localizeStringEventView.StringReference = value;
        }



        private void OnEnable()
        {
            this.Refresh();
            // Refreshing before subscribing shows the right icons at once. OnDisable removes the
            // same handler.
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
            // The device passed to the callback is replaced by the player's first device, and only
            // ControlsChanged changes are handled.
            device = GameInputManager.PlayerInput.devices.FirstOrDefault();
            if (change != InputUserChange.ControlsChanged || GameInputManager.PredicateRejectDevice(device)) return;
            this.OnDeviceChanged(device);
        }

        private void OnDeviceChanged(InputDevice device)
        {
            var pi = GameInputManager.PlayerInput;
            if (!pi || !this._input || GameInputManager.PredicateRejectDevice(device)) return;

            // The lookup is by name on the player's runtime actions. Passing false makes a missing
            // name return null instead of throwing.
            var action = pi.actions.FindAction(this._input.name, false);
            if (action == null) return;

            var controls = action.controls;
            var controlScheme = KeyIconData.GetControlScheme(device);

            // With no bound controls, the icons are left as they were.
            if (controls.Count == 0) return;

            if (this._useLegacyMode)
            {
                this.UpdateContentLegacy(device, controls, controlScheme);
            }
            else
            {
                this.UpdateContent(device, controls, controlScheme);
            }
        }

        public void SetInputReference(InputActionReference reference)
        {
            if(!reference) return;
            this._input = reference;
            var device = GameInputManager.PlayerInput.devices.FirstOrDefault();
            this.OnDeviceChanged(device);
        }

        private void UpdateContent(InputDevice device, ReadOnlyArray<InputControl> controls, string controlScheme)
        {
            // Example: start 1, count 2, four controls and three slots put control 1 in slot 0 and
            // control 2 in slot 1. The count then runs out, and slot 2 is hidden by the loop
            // below.
            var startIndex = Mathf.Clamp(this._displayBindingStartIndex, 0, controls.Count);
            var countLeft = this._displayBindingCount;

            var i = 0;
            for(var j = startIndex; j < controls.Count; j++)
            {
                if(i >= this._iconViews.Length) break;
                if(countLeft-- <= 0) break;

                var icon = this._iconViews[i];
                var path = controls[j].path;
                var length = device.path.Length + 1;
                // Strips the device path and its slash: control "/Keyboard/space" on device
                // "/Keyboard" gives the key "space".
                var key  = path.Substring(length, path.Length - length);

                icon.gameObject.SetActive(true);
                // A missing scheme entry or a missing key gives a null sprite.
                icon.sprite = KeyIconData.Instance.KeyDataList.Find(x => x.ControlScheme == controlScheme)?.KeyIconPairs
                                         .Find(x => x.Key == key)?.Icon;
                ImageHelper.SetPixelNativeSize(icon, 16f);
                i++;
            }

            for(; i < this._iconViews.Length; i++)
            {
                this._iconViews[i].gameObject.SetActive(false);
            }
        }

        private void UpdateContentLegacy(InputDevice device, ReadOnlyArray<InputControl> controls, string controlScheme)
        {
            for (var i = 0; i < this._iconViews.Length; i++)
            {
                var icon = this._iconViews[i];

                // Slot i shows control i. With the show-first flag set, every slot after the first
                // is hidden.
                if (i >= controls.Count || (this._showFirstInputOnly && i >= 1))
                {
                    icon.gameObject.SetActive(false);
                    continue;
                }

                var path   = controls[i].path;
                var length = device.path.Length + 1;
                var key    = path.Substring(length, path.Length - length);

                icon.gameObject.SetActive(true);
                icon.sprite = KeyIconData.Instance.KeyDataList.Find(x => x.ControlScheme == controlScheme)?.KeyIconPairs
                                         .Find(x => x.Key == key)?.Icon;
                ImageHelper.SetPixelNativeSize(icon, 16f);
            }
        }
    }
}
