/*
 * A ScriptableObject with text style values that LocalizeTextSettingEvent copies onto a
 * TextMeshProUGUI. Each property stores its value in a serialized backing field. For that reason,
 * the ShowIf and DisableIf conditions name fields of the form <Name>k__BackingField rather than
 * the property names.
 */
namespace TalviNex
{
    using NaughtyAttributes;
    using UnityEngine;
    
    [CreateAssetMenu(menuName = "TalviNex/Etc/TextSettingAsset", order = -200)]
    public class TextSettingAsset : ScriptableObject
    {
        /// <summary>
        /// FontSize is greyed out while AutoSizing is on, because SetTextSetting copies only the
        /// min and max sizes then.
        /// </summary>
        [field: SerializeField, Header("Size Settings")] 
        [field: DisableIf("<AutoSizing>k__BackingField")]
        public float FontSize { get; private set; }
        
        [field: SerializeField]
        public bool AutoSizing { get; private set; }
        
        [field: SerializeField, ShowIf("<AutoSizing>k__BackingField")]
        public float MinFontSize { get; private set; }
        
        [field: SerializeField, ShowIf("<AutoSizing>k__BackingField")]
        public float MaxFontSize { get; private set; }
        
        [field: SerializeField, ShowIf("<AutoSizing>k__BackingField")]
        public float FontWD { get; private set; }
        
        [field: SerializeField, ShowIf("<AutoSizing>k__BackingField")]
        public float FontLine { get; private set; }
        
        [field: SerializeField, Header("Alignment Settings")]
        public bool UseAlignment { get; private set; }
        
        [field: SerializeField, ShowIf("<UseAlignment>k__BackingField")]
        public TMPro.TextAlignmentOptions Alignment { get; private set; }

        /// <summary>
        /// A new asset defaults to using a white font color, so applying it turns the text white
        /// until the color or this flag is changed.
        /// </summary>
        [field: SerializeField, Header("Color Settings")]
        public bool UseFontColor { get; private set; } = true;
        
        [field: SerializeField, ShowIf("<UseFontColor>k__BackingField")]
        public Color FontColor { get; private set; } = Color.white;
    }
}
