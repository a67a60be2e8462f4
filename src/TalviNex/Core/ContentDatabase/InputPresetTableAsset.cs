/*
 * Content table holding the input presets as a read-only collection. The static Table property
 * asks ContentDatabaseHandler for the asset named InputPresetTableAsset each time it is read.
 */
using System.Collections.Generic;
using TalviNex.Input.KeyBinding;
using UnityEngine;
using UnityEngine.Serialization;

namespace TalviNex.Core.ContentDatabase
{
    [ContentTableAsset("")]
    public class InputPresetTableAsset : ContentTableBase
    {
        [FormerlySerializedAs("_inputPresetList")] [SerializeField] private List<InputPreset> _inputPresets;

        public IReadOnlyCollection<InputPreset> InputPresets => _inputPresets;

        public static InputPresetTableAsset Table =>
            ContentDatabaseHandler.GetTable<InputPresetTableAsset>("InputPresetTableAsset");
        
    }
}
