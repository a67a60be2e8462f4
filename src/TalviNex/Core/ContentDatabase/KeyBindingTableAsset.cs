/*
 * Content table holding the allowed input control paths and the key binding groups. Its static
 * Table accessor fetches the asset by name on each read. In the editor, OnValidate logs an error
 * unless exactly one group is marked common.
 */
using System.Linq;
using TalviNex.Input.KeyBinding;
using UnityEngine;
using UnityEngine.InputSystem.Layouts;
using UnityEngine.Serialization;

namespace TalviNex.Core.ContentDatabase
{
    [ContentTableAsset("")]
    public class KeyBindingTableAsset : ContentTableBase
    {
        /// <summary>
        /// InputControl lets the inspector pick these strings as Input System control paths.
        /// </summary>
        [InputControl]
        [SerializeField] private string[] _allowedControls;

        [FormerlySerializedAs("_customKeyBindingGroups")] [SerializeField]
        private KeyBindingGroup[] _keyBindingGroups;

        /// <summary>
        /// For example, zero or two common groups log the count. The asset is passed as context so
        /// the log entry points to it.
        /// </summary>
        private void OnValidate()
        {
            var commonKeyBindingCount = _keyBindingGroups.Count(x => x.IsCommon);
            
            if (commonKeyBindingCount != 1)
            {
                Debug.LogError($"[{nameof(KeyBindingTableAsset)}] 공통 그룹이 1개 있어야 합니다. 현재 공통 그룹이 {commonKeyBindingCount}개입니다.", this);
            }
        }

        /// <summary>
        /// Returns the serialized array itself, so changes made by callers alter the table's data.
        /// </summary>
        public string[] AllowedControls => _allowedControls;

        public KeyBindingGroup[] KeyBindingGroups => _keyBindingGroups;

        public static KeyBindingTableAsset Table =>
            ContentDatabaseHandler.GetTable<KeyBindingTableAsset>("KeyBindingTableAsset");
    }
}
