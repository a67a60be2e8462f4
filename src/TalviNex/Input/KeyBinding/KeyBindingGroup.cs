/*
 * A serializable group of key binding entries shown under one localized name, with a flag marking
 * the group as common. The properties only read the serialized fields.
 */
using UnityEngine;
using UnityEngine.Localization;

namespace TalviNex.Input.KeyBinding
{
    [System.Serializable]
    public class KeyBindingGroup
    {
        [SerializeField] private bool _isCommon = false;
        [SerializeField] private LocalizedString _displayName = null!;
        
        /// <summary>
        /// Data saved under the former field name still loads into this field.
        /// </summary>
        [UnityEngine.Serialization.FormerlySerializedAs("_customKeyBindingInfos")]
        [SerializeField] private KeyBindingInfo[] _keyBindingInfos = null!;
        
        public bool IsCommon => _isCommon;
        public LocalizedString DisplayName => _displayName;
        public KeyBindingInfo[] KeyBindingInfos => _keyBindingInfos;
    }
}
