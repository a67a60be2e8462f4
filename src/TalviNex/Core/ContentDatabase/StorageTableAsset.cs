/*
 * Holds storage entries in a string-keyed serializable dictionary next to a storage item category
 * and per-size unlock level settings, and exposes the entries to IUniqueKeyTable as read-only key
 * and value collections.
 */
using System.Collections.Generic;
using UnityEngine;
using TalviNex.Core.ContentDatabase.Localization;
using Opsive.UltimateInventorySystem.Core;
using TalviNex.Core.DataAsset;


namespace TalviNex.Core.ContentDatabase
{
    [CreateAssetMenu(menuName = "TalviNex/StorageTableAsset")]
    public class StorageTableAsset : ContentTableBase, IUniqueKeyTable<StorageInformation>
    {
        [field: SerializeField]
        public ItemCategory StorageItemCategory { get; private set; }


        [SerializeField] private bool _editUnLockLevel;

        [SerializeField] private int _unLockLevelForXLSize;
        [SerializeField] private int _unLockLevelForLSize;
        [SerializeField] private int _unLockLevelForMSize;

        [SerializeField] private int _unLockLevelForSSize;
        [SerializeField] private int _unLockLevelForXSSize;


        /// <summary>
        /// Shared by StorageObjectDictionary, Keys and Values; the latter two read it through a
        /// cast to Dictionary.
        /// </summary>
        [SerializeField] private SerializableDictionary<string, StorageInformation> _storageDictionary;

        public SerializableDictionary<string, StorageInformation> StorageObjectDictionary => _storageDictionary;

        public IReadOnlyCollection<string> Keys => ((Dictionary<string, StorageInformation>)_storageDictionary).Keys;
        public IReadOnlyCollection<StorageInformation> Values => ((Dictionary<string, StorageInformation>)_storageDictionary).Values;
    }
}
