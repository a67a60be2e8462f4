/*
 * A serializable description of one key binding entry, holding its kind, a localized label and the
 * InputControlInfo asset it refers to.
 */
using UnityEngine;
using UnityEngine.Localization;

namespace TalviNex.Input.KeyBinding
{
    [System.Serializable]
    public class KeyBindingInfo
    {
        public enum InfoType
        {
            [InspectorName("설정")]
            Rebind, 
            
            [InspectorName("읽기 전용")]
            ReadOnly,
            
            [InspectorName("리셋")]
            Reset, 
            
            [InspectorName("입력 프리셋")]
            InputPreset
        }

        /// <summary>
        /// Only Reset and InputPreset count as setting types, so Rebind and ReadOnly return false.
        /// </summary>
        public static bool IsSettingType(InfoType infoType)
        {
            return infoType == InfoType.Reset || infoType == InfoType.InputPreset;
        }
        
        [SerializeField] private InfoType _type;
        [SerializeField] private LocalizedString _displayName = null!;
        
        /// <summary>
        /// Values saved under the earlier field name keep loading into this field.
        /// </summary>
        [UnityEngine.Serialization.FormerlySerializedAs("_inputControlBinding")]
        [SerializeField] private InputControlInfo _inputControlInfo = null!;
        
        public InfoType Type => _type;
        public LocalizedString DisplayName => _displayName;
        public InputControlInfo InputControlInfo => _inputControlInfo;
    }
}
