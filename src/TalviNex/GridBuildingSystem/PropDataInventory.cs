/*
 * Tracks how many of each decoration prop the player owns and how many are in use, keyed by prop
 * id. A serialized list carries the data through Unity serialization and saves, while a dictionary
 * built from it serves lookups. OnBeforeSerialize and OnAfterDeserialize copy between the two, so
 * the dictionary is empty until OnAfterDeserialize has run. Add, Remove, Use and Return change
 * counts on an Item. ErrorRecovery lowers in-use counts that exceed what the saved grid spaces
 * actually hold.
 */
using System.Collections.Generic;
using System.Linq;
using NaughtyAttributes;
using TalviNex.Save;
using UnityEngine;

namespace TalviNex.GridBuildingSystem
{
    [System.Serializable]
    public class PropDataInventory : ISerializationCallbackReceiver
    {
        /// <summary>
        /// Serialized copy of the inventory. It is refreshed from the dictionary only in
        /// OnBeforeSerialize, so it can lag behind live changes.
        /// </summary>
        [SerializeField]
        private List<Item> _itemCollection = new();
        /// <summary>
        /// Live lookup by id, rebuilt from the list in OnAfterDeserialize; it holds at most one
        /// Item per id.
        /// </summary>
        internal Dictionary<string, Item> _itemDictionary = new();
        public IReadOnlyCollection<Item> ItemCollection => _itemDictionary.Values;
        #region ISerializationCallbackReceiver
        public void OnBeforeSerialize()
        {
            // Rewrites the list only when its items or their order differ from the dictionary
            // values, for example after a new Item was added.
            if (!_itemCollection.SequenceEqual(ItemCollection))
            {
                _itemCollection.Clear();
                _itemCollection.AddRange(_itemDictionary.Values);
            }
        }
        public void OnAfterDeserialize()
        {
            // When the list holds duplicate ids, the first entry wins and later ones are left out
            // of the dictionary.
            _itemDictionary.Clear();
            foreach (var item in _itemCollection)
            {
                if (!_itemDictionary.ContainsKey(item._id))
                    _itemDictionary.Add(item._id, item);
            }
        }
        #endregion ISerializationCallbackReceiver
        /// <summary>
        /// Counts every prop, floor and wallpaper id placed across all save keys containing
        /// "_gridBuildingSystem". It then lowers an item's in-use count to that total when the
        /// count is higher. A key whose loading or counting throws is deleted. Example:
        /// AmountOfUses 5 with 3 placements found gives delta 2, so the count becomes 3.
        /// </summary>
        internal void ErrorRecovery()
        {
            var gridSpaceSaveKeys = ES3.GetKeys(ES3SettingsCache.Default).Where(x => x.Contains("_gridBuildingSystem"));
            // Every owned id starts at zero placements; ids found in saves but not owned are
            // ignored.
            var dict = _itemDictionary.ToDictionary(x => x.Key, x => 0);
            foreach (var key in gridSpaceSaveKeys)
            {
                try
                {
                    // Keys that fail to load without throwing are skipped, not deleted.
                    if (!SaveFunction.Load(key, out GridSpaceSaver.SaveData data)) continue;
                    if (data.Props != null)
                    {
                        foreach (var item in data.Props)
                        {
                            if (!string.IsNullOrEmpty(item.PropID) && dict.ContainsKey(item.PropID))
                                dict[item.PropID]++;
                        }
                    }
                    if (!string.IsNullOrEmpty(data.FloorID) && dict.ContainsKey(data.FloorID))
                        dict[data.FloorID]++;
                    if (!string.IsNullOrEmpty(data.WallpaperID) && dict.ContainsKey(data.WallpaperID))
                        dict[data.WallpaperID]++;
                }
                catch
                {
                    SaveFunction.DeleteSaveData(key);
                }
            }
            const string DebugMessage = "[PropDataInventory] 플레이어가 보유한 꾸미기 아이템 '{}' 개수에 오류가 있어 복구되었습니다.";
            // Pairs each item with its counted placements and keeps only items used more often
            // than placed; counts at or below the placement total are left alone.
            var difference = _itemDictionary.Join(dict,
                outer => outer.Key, inner => inner.Key, (outer, inner) => (inner.Key, item: outer.Value.AmountOfUses, count: inner.Value))
                .Where(x => x.item > x.count).Select(x => (x.Key, delta: x.item - x.count));
            foreach (var (id, delta) in difference)
            {
                if (_itemDictionary.ContainsKey(id))
                {
                    var amount = Mathf.Max(_itemDictionary[id]._amountOfUses - delta, 0);
                    _itemDictionary[id]._amountOfUses = amount;
                    Debug.LogWarning(DebugMessage.Replace("{}", id));
                }
            }
        }
        public void Add(Item item, int amount = 1)
        {
            Add(item._id, amount);
        }
        /// <summary>
        /// An id not in PropDatabase is logged and ignored. A known id either raises the existing
        /// total or creates a new Item with amount as its total and zero uses.
        /// </summary>
        public void Add(string id, int amount = 1)
        {
            if (!PropDatabase.Contains(id))
            {
                Debug.LogWarning($"[PropDataInventory] '{id}'는 없는 id 입니다.");
                return;
            }
            if (_itemDictionary.TryGetValue(id, out var item))
            {
                item.AddAmount(amount);
            }
            else
            {
                _itemDictionary.Add(id, new Item(id, amount));
            }
        }
        public bool Remove(Item item, int amount = 1)
        {
            return Remove(item._id, amount);
        }
        /// <summary>
        /// Returns false when the id is missing or the removal would drop the total below the
        /// in-use count. An item whose total reaches zero or less is dropped from the dictionary.
        /// </summary>
        public bool Remove(string id, int amount = 1)
        {
            var item = GetItem(id);
            var result = item?.RemoveAmount(amount) ?? false;
            if (result && item._totalAmount <= 0)
                _itemDictionary.Remove(id);
            return result;
        }
        /// <summary>
        /// Marks one more copy as in use; returns false when the id is missing or every copy is
        /// already in use.
        /// </summary>
        public bool Use(string id)
        {
            return GetItem(id)?.Use() ?? false;
        }
        /// <summary>
        /// Frees one in-use copy. With none in use, the total grows instead, and an id not in the
        /// inventory is added with one copy.
        /// </summary>
        public void Return(string id)
        {
            var item = GetItem(id);
            item?.Return();
            if (item == null)
                Add(id);
        }
        /// <summary>
        /// While the dictionary is empty, for example before OnAfterDeserialize has run, searches
        /// the serialized list instead.
        /// </summary>
        public bool TryGetItem(string id, out Item ret)
        {
            if (_itemDictionary.Count <= 0)
            {
                ret = _itemCollection.Find(x => x._id == id);
                return ret != null;
            }
            return _itemDictionary.TryGetValue(id, out ret);
        }
        /// <summary>
        /// Unlike TryGetItem, checks only the dictionary, and logs a warning on a miss unless
        /// showDebugLog is false.
        /// </summary>
        public Item GetItem(string id, bool showDebugLog = true)
        {
            if (_itemDictionary.TryGetValue(id, out var ret))
                return ret;
            if (showDebugLog)
                Debug.LogWarning("[PropDataInventory] PropDataInventory에 일치하는 id의 IGridBuildingAsset가 없습니다.");
            return null;
        }
        /// <summary>
        /// Counts for one prop id: _totalAmount copies owned and _amountOfUses copies currently in
        /// use.
        /// </summary>
        [System.Serializable]
        public class Item
        {
            [SerializeField, GridBuildingAssetSelector]
            internal string _id;
            [SerializeField]
            internal int _totalAmount;
            [SerializeField]
            internal int _amountOfUses;
            /// <summary>
            /// Looked up from PropDatabase on each access; null when the id is not registered
            /// there.
            /// </summary>
            public GridBuildingAsset GridBuildingAsset
                => PropDatabase.TryGet(_id, out GridBuildingAsset ret) ? ret : null;
            public int TotalAmount => _totalAmount;
            public int AmountOfUses => _amountOfUses;
            internal Item(string id, int totalAmount)
            {
                _id = id;
                _totalAmount = totalAmount;
            }
            internal void AddAmount(int amount)
            {
                _totalAmount += amount;
            }
            /// <summary>
            /// Refuses when the new total would fall below the in-use count. Example: total 5 and
            /// uses 3, removing 3 gives 2, which is less than 3, so nothing changes and false is
            /// returned.
            /// </summary>
            internal bool RemoveAmount(int amount)
            {
                var delta = _totalAmount - amount;
                if (delta < _amountOfUses)
                    return false;
                _totalAmount = delta;
                return true;
            }
            /// <summary>
            /// Example: total 2 with 2 in use returns false and leaves the count unchanged.
            /// </summary>
            internal bool Use()
            {
                if (_amountOfUses + 1 <= _totalAmount)
                {
                    _amountOfUses++;
                    return true;
                }
                return false;
            }
            /// <summary>
            /// With no copies in use, adds a copy to the total instead of going below zero.
            /// </summary>
            internal void Return()
            {
                if (_amountOfUses - 1 >= 0)
                {
                    _amountOfUses--;
                    return;
                }
                _totalAmount++;
            }
        }
    }
}
