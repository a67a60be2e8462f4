/*
 * Maintains an ordered list of item GameObjects under this object, cloned from a template. Each
 * addition and removal is reported through UnityEvents carrying the object and its list index.
 * ListContainerUIViewModel listens to these events to fill or clear each item, so the index passed
 * is the position the item has, or had, in the list. SetItemCount grows or shrinks the list from
 * its end to reach a given count.
 */
using System;
using System.Collections.Generic;
using NaughtyAttributes;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace TalviNex.UI.Core.UVMP.Components
{
    [RequireComponent(typeof(LayoutGroup))]
    public class ListContainerUIView : UIView
    {
        [SerializeField, Label("아이템 프리펩")] private GameObject _listContainerItemTemplate;
        [SerializeField, Foldout(FOLDOUT_EVENTS), Label("아이템을 추가할 때")] private UnityEvent<GameObject, int> _onItemAdded;
        [SerializeField, Foldout(FOLDOUT_EVENTS), Label("아이템을 삭제할 때")] private UnityEvent<GameObject, int> _onItemRemoved;
        
        private const string FOLDOUT_EVENTS = "이벤트";
        
        private List<GameObject> _listContainerItems = new();
        /// <summary>
        /// ListContainerItem 으로 추가 할 Template 을 반환합니다.
        /// </summary>
        public GameObject ListContainerItemTemplate => _listContainerItemTemplate;
        public event UnityAction<GameObject, int> OnItemAdded
        {
            add => _onItemAdded.AddListener(value);
            remove => _onItemAdded.RemoveListener(value);
        }
        public event UnityAction<GameObject, int> OnItemRemoved
        {
            add => _onItemRemoved.AddListener(value);
            remove => _onItemRemoved.RemoveListener(value);
        }
        /// <summary>
        /// Without a template the component disables itself. The add methods that clone the
        /// template depend on it.
        /// </summary>
        private void OnEnable()
        {
            // Item Prefab Set
            if (!_listContainerItemTemplate)
            {
                Debug.LogError($"[{nameof(ListContainerUIView)}] 뷰가 할당되지 않았습니다.");
                enabled = false;
            }
        }
        #region Item Logic
        private bool IsOutOfRange(int index)
        {
            return index < 0 || index >= _listContainerItems.Count;
        }
        public GameObject GetItemAtIndex(int index)
        {
            if (IsOutOfRange(index))
            {
                Debug.LogError($"[{nameof(ListContainerUIView)}] 해당 index가 존재하지 않습니다.");
                return null;
            }
            return _listContainerItems[index];
        }
        public void SetItemCount(int count)
        {
            if (count < 0)
            {
                Debug.LogError($"[{nameof(ListContainerUIView)}] Item의 수는 0 미만이 될 수 없습니다.");
                return;
            }

            int viewCount = _listContainerItems.Count;

            if (count < viewCount)
            {
                // Removes from the end. Example: with 5 items and a count of 2, indices 4, 3 and 2
                // are removed in that order.
                for (int i = viewCount; i > count; i--)
                {
                    RemoveItem();
                }
            }
            else if (count > viewCount)
            {
                // Appends at the end, so each added item's event index runs upward from the old
                // count.
                for (int i = viewCount; i < count; i++)
                {
                    AddItem();
                }
            }
        }
        
        public void AddItem()
        {
            GameObject instance = Instantiate(_listContainerItemTemplate, transform);
            _listContainerItems.Add(instance);
            _onItemAdded?.Invoke(instance, _listContainerItems.Count - 1);
        }

        public void AddItemAtIndex(int index)
        {
            GameObject instance = Instantiate(_listContainerItemTemplate, transform);
            // Keeps the hierarchy order in step with the list. List.Insert throws when index is
            // below 0 or above the current count.
            instance.transform.SetSiblingIndex(index);
            _listContainerItems.Insert(index, instance);
            _onItemAdded?.Invoke(instance, index);
        }
        
        /// <summary>
        /// Tracks an existing object without cloning or re-parenting it. Removing it later still
        /// destroys it.
        /// </summary>
        public void AddItem(GameObject containerItem)
        {
            _listContainerItems.Add(containerItem);
            _onItemAdded?.Invoke(containerItem, _listContainerItems.Count - 1);
        }
        
        public void RemoveItem()
        {
            // On an empty list this passes -1, which logs an error and removes nothing.
            RemoveItemAtIndex(_listContainerItems.Count - 1);
        }
        
        public void RemoveItemAtIndex(int index)
        {
            if (IsOutOfRange(index))
            {
                Debug.LogError($"[{nameof(ListContainerUIView)}] 해당 index가 존재하지 않습니다.");
                return;
            }
            var item = _listContainerItems[index];
            // The item leaves the list before listeners run. Destroy is requested only after them,
            // so they can still read the object's components.
            _listContainerItems.RemoveAt(index);
            _onItemRemoved?.Invoke(item, index);
            Destroy(item);
        }

        public void RemoveItem(GameObject removeTarget)
        {
            // IndexOf returns -1 for an object this list does not track.
            var index = _listContainerItems.IndexOf(removeTarget);
            if (index == -1)
            {
                Debug.LogWarning($"[{nameof(ListContainerUIView)}] 해당 Index가 존재하지 않습니다.");
                return;
            }
            RemoveItemAtIndex(index);
        }

        public void RemoveAllItem()
        {
            // Unlike RemoveItemAtIndex, every item is still in the list while its listener runs,
            // and indices go from 0 upward. The list is emptied only after all events have fired.
            var index = 0;
            foreach (var e in _listContainerItems)
            {
                _onItemRemoved?.Invoke(e, index++);
                Destroy(e);
            }
            _listContainerItems?.Clear();
        }
        #endregion
    }

    public static class ListContainerUIViewBindExtension
    {
        /// <summary>
        /// UnityEvent에 Listener를 일괄 바인딩합니다. null인 Listener는 바인딩되지 않습니다.
        /// </summary>
        public static void BindEvents(this ListContainerUIView context,
            UnityAction<GameObject, int> onItemAdded = null,
            UnityAction<GameObject, int> onItemRemoved = null)
        {
            // A missing or destroyed view logs an error and binds nothing. Null listeners are
            // skipped one by one, so either event can be bound alone.
            if (!context)
            {
                Debug.LogError($"[{nameof(ListContainerUIView)}] 이벤트를 바인딩 할 대상이 없습니다.");
                return;
            }

            if (onItemAdded != null)
            {
                context.OnItemAdded += onItemAdded;
            }

            if (onItemRemoved != null)
            {
                context.OnItemRemoved += onItemRemoved;
            }
        }

        /// <summary>
        /// UnityEvent에 등록된 Listener를 일괄 언바인딩합니다.
        /// </summary>
        public static void UnbindEvents(this ListContainerUIView context,
            UnityAction<GameObject, int> onItemAdded = null,
            UnityAction<GameObject, int> onItemRemoved = null)
        {
            // Listeners must match the delegates passed to BindEvents for RemoveListener to find
            // them.
            if (!context)
            {
                Debug.LogError($"[{nameof(ListContainerUIView)}] 이벤트를 언바인딩 할 대상이 없습니다.");
                return;
            }

            if (onItemAdded != null)
            {
                context.OnItemAdded -= onItemAdded;
            }

            if (onItemRemoved != null)
            {
                context.OnItemRemoved -= onItemRemoved;
            }
        }
    }
}
