/*
 * Shows one item collection of an inventory at a time, chosen through a row of tabs, one tab per
 * collection. SetUp sets up and locks the tabs and finds the last reachable collection, then
 * resets the selection to the first tab. The Select methods move between collections by clamping
 * or wrapping within that reachable range and swap the tab highlight.
 */
using Opsive.UltimateInventorySystem.Core.DataStructures;
using Opsive.UltimateInventorySystem.Core.InventoryCollections;
using System;
using System.Linq;

using UnityEngine;
using UnityEngine.UI;

namespace TalviNex
{
    public class MultipleItemCollectionInventoryView : InventoryViewBase
    {
        [SerializeField] private GameObject _tabParent;
        [SerializeField] private bool _isTabClamped = true;

        private int _currentItemCollectionIndex;
        private MultipleItemCollectionInventoryTabView[] _tabViews;
        /// <summary>
        /// Highest collection index that can be selected. It stops just before the first locked
        /// collection.
        /// </summary>
        private int _lastItemCollectionIndex;


        /// <summary>
        /// Switching the index changes what the base class shows on its next refresh.
        /// </summary>
        public override FixedSizeItemCollection SelectedItemCollection => (FixedSizeItemCollection)_inventory.GetItemCollection(_currentItemCollectionIndex);

        private void Awake()
        {
            _tabViews = _tabParent.GetComponentsInChildren<MultipleItemCollectionInventoryTabView>();
        }

        public override void SetUp(Opsive.UltimateInventorySystem.Core.InventoryCollections.Inventory inventory, Func<Opsive.UltimateInventorySystem.Core.Item, bool> disableFilter)
        {
            base.SetUp(inventory, disableFilter);

            var collectionCount = inventory.GetItemCollectionCount();
            var lockUpdate = true;
            // Defaults to the last collection when none is locked.
            _lastItemCollectionIndex = collectionCount - 1;

            for (var i = 0; i < _tabViews.Length; i++)
            {
                if (i < collectionCount)
                {
                    _tabViews[i].SetUp(i);

                    var isLocked = MultipleItemCollectionUtility.IsItemCollectionLocked(inventory, i);
                    // Only the first locked collection sets the limit: with 4 collections and
                    // collection 2 locked, the limit is 1, even if collection 3 is unlocked.
                    if (isLocked && lockUpdate)
                    {
                        _lastItemCollectionIndex = i - 1;
                        lockUpdate = false;
                    }
                    _tabViews[i].SetLock(isLocked);
                }

                // Tabs beyond the collection count are hidden; all tabs are set up first.
                _tabViews[i].gameObject.SetActive(i < collectionCount);
            }

            // Always marks the first tab selected and resets the current collection index.
            _tabViews[_currentItemCollectionIndex].Deselect();
            _currentItemCollectionIndex = 0;
            _tabViews.First()?.Select();
        }

        public bool SelectNextItemCollection()
        {
            return SelectItemCollectionAtIndex(_currentItemCollectionIndex + 1);
        }
        public bool SelectPreviousItemCollection()
        {
            return SelectItemCollectionAtIndex(_currentItemCollectionIndex - 1);
        }

        public bool SelectItemCollectionAtIndex(int index)
        {
            // Wraps around the range: with a limit of 2, index 3 becomes 0 and index -1 becomes 2.
            int Wrap(int x, int min, int max)
            {
                if (x > max) return min;
                else if (x < min) return max;

                return x;
            }

            var lastIndex = _currentItemCollectionIndex;
            _currentItemCollectionIndex = _isTabClamped ? Mathf.Clamp(index, 0, _lastItemCollectionIndex) : Wrap(index, 0, _lastItemCollectionIndex);

            // Returns false when the index did not change, such as when clamped at an end, so
            // callers can skip refreshing.
            if (_currentItemCollectionIndex == lastIndex) return false;

            _tabViews[lastIndex].Deselect();
            _tabViews[_currentItemCollectionIndex].Select();

            return true;
        }
    }
}
