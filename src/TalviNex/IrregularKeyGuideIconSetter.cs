using NaughtyAttributes;
using TalviNex.Utility;
using UnityEngine;
using UnityEngine.InputSystem;
using UnityEngine.UI;

namespace TalviNex
{
    public class IrregularKeyGuideIconSetter : ControlSchemeChangedEvent
    {
        [SerializeField]
        private IrregularKeyIconData _keyData;

        [SerializeField]
        private Image _icon;

        // 정규 디바이스가 아닌 추가적인 추가 디바이스가 연결될 때, 덮어쓰기 하기 위한 아이콘 데이터.
        private IrregularKeyIconData _keyboardOverrideKeyIconData;

        private InputDevice _currentDevice;

        /// <summary>
        /// Keyboard devices use the override when one is set; every other device, and a keyboard
        /// with no override, uses _keyData.
        /// </summary>
        [ShowNativeProperty]
        private IrregularKeyIconData _effectiveKeyIconData
        {
            get
            {
                // 키보드 디바이스인 경우 오버라이드된 아이콘을 사용합니다.
                if (_currentDevice is not Keyboard)
                {
                    return _keyData;
                }
                // 외부에서 오버라이드한 키 아이콘 데이터가 Null일 경우 키보드도 기존값 사용
                return _keyboardOverrideKeyIconData ? _keyboardOverrideKeyIconData : _keyData;
            }
        }

        /// <summary>
        /// 특별히 키보드의 아이콘을 오버라이드 합니다.
        /// </summary>
        public void OverrideKeyboardIconData(IrregularKeyIconData data)
        {
            _keyboardOverrideKeyIconData = data;
            // Refreshes at once with the last device, which is null before the first scheme
            // change.
            UpdateContent(_currentDevice);
        }

        protected override void OnControlSchemeChanged(InputDevice device)
        {
            UpdateContent(device);
        }

        private void UpdateContent(InputDevice device)
        {
            _currentDevice = device;

            // With no icon data assigned, the current sprite is left as it is.
            if (_effectiveKeyIconData)
            {
                _icon.sprite = _effectiveKeyIconData.GetIcon(device);
                // Sized at a fixed 16 pixels per unit so icons of different source sizes line up.
                _icon.SetNativeSizeWithFixedReferencePixelPerUnits(16f);
            }
        }
    }
}
