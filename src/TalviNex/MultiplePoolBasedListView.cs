/*
 * Base for list views backed by a GameObject pool, whose objects are parented under the serialized
 * transform once in Awake. Refresh is empty here so subclasses can override it, and RequestRefresh
 * either runs it at once or marks the view dirty.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace TalviNex
{
    public abstract class MultiplePoolBasedListView<T, TData> : MonoBehaviour
    {
        [SerializeField] protected GameObjectPool<T> _pageViewPool;
        [SerializeField] private Transform _listViewElementParent;
        
        public int SelectedIndex { get; set; } = 0;
        public IList<TData> Items;
        
        private bool _refreshViewDirty = false;

        private void Awake()
        {
            _pageViewPool.Initialize(_listViewElementParent);
        }
        
        private void LateUpdate()
        {
            // Many deferred requests in one frame collapse into a single Refresh here, after every
            // Update call of that frame.
            if (_refreshViewDirty)
            {
                Refresh();
                _refreshViewDirty = false;
            }
        }
        
        protected virtual void Refresh()
        {
        }

        public void RequestRefresh(bool immediately = false)
        {
            if (immediately == false)
            {
                _refreshViewDirty = true;
            }
            else
            {
                Refresh();
            }
        }
    }
}
