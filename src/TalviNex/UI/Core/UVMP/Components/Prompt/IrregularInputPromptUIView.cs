using System.Linq;
using TalviNex.UI.Core.UVMP.Helpers;
using TalviNex.UI.Core.UVMP.Shared;
using UnityEngine;
using UnityEngine.InputSystem;
using UnityEngine.InputSystem.Users;
using UnityEngine.Localization;
using UnityEngine.Localization.Components;
using UnityEngine.UI;

namespace TalviNex.UI.Core.UVMP.Components.Prompt
{
    /// <summary>
    /// 비정형 입력을 처리하는 InputPrompt <br/>
    /// 키보드/패드를 가리지 않음 <br/>
    /// ex) 이동(Move) 입력 등
    /// </summary>
    /// <remarks>
    /// 모든 Device에 대한 대응은 하지 못함. 예: 마우스<br/>
    /// 키보드: Keyboard와 Mouse에 대한 대응을 모두 하는 형태로 입력부를 구성해야 함.
    /// </remarks>
    public class IrregularInputPromptUIView : UIView, IInputPromptPresenter
    {
        [SerializeField] private Image                        _iconView;
        [SerializeField] private LocalizeStringEvent          _localizeStringEventView;
        [SerializeField] private IrregularKeyIconData         _keyIconData;

        private IrregularKeyIconData _keyboardOverrideKeyIconData;

        private InputDevice _currentDevice;

        /// <summary>
        /// The keyboard override applies only while the current device is a keyboard and an
        /// override is set; otherwise the serialized data is used.
        /// </summary>
        private IrregularKeyIconData _effectiveKeyIconData =>
            this._currentDevice is Keyboard && this._keyboardOverrideKeyIconData
                ? this._keyboardOverrideKeyIconData
                : this._keyIconData;

        public LocalizedString LabelString
        {
            get => this._localizeStringEventView.StringReference;
            set => this._localizeStringEventView.StringReference = value;
        }

        public IrregularKeyIconData KeyIconData
        {
            get => this._effectiveKeyIconData;
            set
            {
                this._keyIconData = value;
                // Redrawn with the last known device; before any device is known this just hides
                // the icon.
                this.UpdateContent(this._currentDevice);
            }
        }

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
            // Ignores the event's device and uses the player's first one, like the other prompt
            // views.
            device = GameInputManager.PlayerInput.devices.FirstOrDefault();
            if(change != InputUserChange.ControlsChanged || GameInputManager.PredicateRejectDevice(device)) return;
            this.OnDeviceChanged(device);
        }

        private void OnDeviceChanged(InputDevice device)
        {
            if(GameInputManager.PredicateRejectDevice(device)) return;
            this.UpdateContent(device);
        }

        /// <summary>
        /// 이 InputPrompt의 Keyboard IconData를 덮어씌움 <br/>
        /// <c>null</c> 을 보내면 그대로 기본 Gamepad Layout IconData로 설정 <br/>
        /// 수식키 Icon 등 Gamepad Layout으로 대체 불가능한 아이콘을 사용할 때 사용.
        /// </summary>
        public void OverrideKeyboardIconData(IrregularKeyIconData data)
        {
            this._keyboardOverrideKeyIconData = data;
            // Applies at once if a keyboard is the current device; for other devices the override
            // stays inactive until a keyboard takes over.
            this.UpdateContent(this._currentDevice);
        }

        private void UpdateContent(InputDevice device)
        {
            // Stored before the checks below so that later overrides and data changes redraw with
            // this device.
            this._currentDevice = device;

            // With no device or no icon data the image is disabled, not cleared, so its old sprite
            // remains until it is shown again.
            if(device == null || !this._effectiveKeyIconData)
            {
                this._iconView.enabled = false;
                return;
            }

            this._iconView.enabled = true;
            this._iconView.sprite = this._effectiveKeyIconData.GetIcon(device);
            ImageHelper.SetPixelNativeSize(this._iconView, 16f);
        }
    }
}
