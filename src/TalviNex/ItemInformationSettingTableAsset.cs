/*
 * Content table asset mapping string keys to information settings, each pairing an inventory item
 * category with an InformationContent kind. Keys and Values expose the serialized dictionary's
 * collections read-only.
 */
using NaughtyAttributes;
using TalviNex.Core.ContentDatabase;
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Serialization;
using UnityEngine.UIElements;

namespace TalviNex
{
    [CreateAssetMenu(fileName = "InformationSettings", menuName = "TalviNex/Information Settings")]
    public class ItemInformationSettingTableAsset : ContentTableBase, IUniqueKeyTable<ItemInformationSettingTableAsset.InformationSetting>
    {
        [SerializeField] private SerializableDictionary<string, InformationSetting> _itemInformationSettings;

        public IReadOnlyCollection<string>          Keys   => _itemInformationSettings.Keys;
        public IReadOnlyCollection<InformationSetting> Values => _itemInformationSettings.Values;

        #region Custom Types
        [Serializable]
        public class InformationSetting
        {
            /// <summary>
            /// Shown read-only in the inspector.
            /// </summary>
            [ReadOnly] public Opsive.UltimateInventorySystem.Core.ItemCategory ItemCategory;
            public InformationContent InformationContent;
        }

        public enum InformationContent
        {
            BasicDescription,
            ManufactureMachineDetail,
            StorageDetail,
        }
        #endregion
    }
}
