/*
 * Keeps two serialized value lists, theme-dependent and subcategory-dependent settings. Their key
 * lists are not serialized; they are regenerated from each value's Key both before saving and
 * after loading. After loading, the keys and values are zipped by index into two dictionaries. The
 * TryGet methods read those dictionaries, while the IsRegistered methods scan the key lists.
 */
using System.Collections.Generic;
using UnityEngine;

namespace TalviNex.Core.ContentDatabase
{
    /// <summary>
    /// Ingredient selection settings, keyed by theme GUID and by subcategory GUID. Keys are derived
    /// from values on save and again on load to build the dictionaries.
    /// </summary>
    public class GridBuildingPropCraftingRecipeIngredientSelectionSettingsDataTableAsset : ContentTableBase, ISerializationCallbackReceiver
    {
        [SerializeField]
        private List<ThemeDependentSettingsData> _themeDependentDataValues = new();

        [SerializeField]
        private List<SubCategoryDependentSettingsData> _subCategoryDependentDataValues = new();

        /// <summary>
        /// These lists have no SerializeField, so Unity does not store them, and they exist only as
        /// regenerated caches.
        /// </summary>
        internal List<string> _themeDependentDataKeys = new();
        internal List<string> _subCategoryDependentDataKeys = new();
        private Dictionary<string, ThemeDependentSettingsData> _themeDependentDataLookupTable = new();
        private Dictionary<string, SubCategoryDependentSettingsData> _subCategoryDependentDataLookupTable = new();
        
        /// <summary>
        /// Scans the key list linearly. It also returns true for a key whose value was dropped as a
        /// duplicate, and for the empty key whenever any entry is null.
        /// </summary>
        public bool IsRegisteredTheme(string themeGUID) => _themeDependentDataKeys.Contains(themeGUID);
        public bool IsRegisteredSubCategory(string subCategoryGUID) => _subCategoryDependentDataKeys.Contains(subCategoryGUID);

        public bool TryGetThemeDependentSettingsData(string themeGUID, out ThemeDependentSettingsData data)
        {
            return _themeDependentDataLookupTable.TryGetValue(themeGUID, out data);
        }
        
        public bool TryGetSubCategoryDependentSettingsData(string subCategoryGUID, out SubCategoryDependentSettingsData data)
        {
            return _subCategoryDependentDataLookupTable.TryGetValue(subCategoryGUID, out data);
        }

        public void OnBeforeSerialize()
        {
            UpdateKeysByValueKeys();
        }

        public void OnAfterDeserialize()
        {
            // Keys must be regenerated before the dictionaries are built, because the builders
            // read keys and values by index.
            UpdateKeysByValueKeys();
            UpdateLookupTablesByKeysAndValues();
        }

        private void UpdateKeysByValueKeys()
        {
            UpdateKeysByValueKey(ref _themeDependentDataKeys, _themeDependentDataValues);
            UpdateKeysByValueKey(ref _subCategoryDependentDataKeys, _subCategoryDependentDataValues);
        }

        /// <summary>
        /// Passing by ref lets a null list be replaced. The List of a derived settings type is
        /// accepted through IEnumerable covariance.
        /// </summary>
        private void UpdateKeysByValueKey(ref List<string> keys, IEnumerable<CollectiblesCraftingRecipeIngredientSettingsData> values)
        {
            keys ??= new List<string>();
            keys.Clear();

            if (values == null)
            {
                return;
            }

            foreach (var value in values)
            {
                if (value == null)
                {
                    // The empty placeholder keeps each key at the same index as its value.
                    keys.Add(string.Empty);
                    continue;
                }
            
                keys.Add(value.Key);
            }
        }

        private void UpdateLookupTablesByKeysAndValues()
        {
            UpdateThemeDependentDataLookupTable();
            UpdateSubCategoryDependentDataDependentDataLookupTable();
        }

        private void UpdateThemeDependentDataLookupTable()
        {
            _themeDependentDataLookupTable ??= new();
            _themeDependentDataLookupTable.Clear();

            if (_themeDependentDataValues == null)
            {
                return;
            }
            
            // The loop stops at the shorter list, and the first value for a repeated key wins.
            // Unlike the recipe table, null values are not skipped, so the first null entry is
            // stored under the empty key.
            for (var i = 0; i < _themeDependentDataKeys.Count && i < _themeDependentDataValues.Count; i++)
            {
                if (!_themeDependentDataLookupTable.ContainsKey(_themeDependentDataKeys[i]))
                {
                    var value = _themeDependentDataValues[i];
                    _themeDependentDataLookupTable.TryAdd(_themeDependentDataKeys[i], value);
                }
            }
        }

        private void UpdateSubCategoryDependentDataDependentDataLookupTable()
        {
            _subCategoryDependentDataLookupTable ??= new();
            _subCategoryDependentDataLookupTable.Clear();

            if (_subCategoryDependentDataValues == null)
            {
                return;
            }
            
            // Behaves like the theme loop: it stops at the shorter list and keeps the first value
            // for each key.
            var loopCount = Mathf.Min(_subCategoryDependentDataKeys.Count, _subCategoryDependentDataValues.Count);
            
            for (var i = 0; i < loopCount; i++)
            {
                if (!_subCategoryDependentDataLookupTable.ContainsKey(_subCategoryDependentDataKeys[i]))
                {
                    var value = _subCategoryDependentDataValues[i];
                    _subCategoryDependentDataLookupTable.TryAdd(_subCategoryDependentDataKeys[i], value);
                }
            }
        }
    }
}
