/*
 * Manages a set of tab views built from a list of ITabData and tracks one selected index. Views
 * are collected from the children, optionally reversed. UpdateItems replaces the data,
 * instantiates extra prefab copies when there are more items than views, and then gives every view
 * its item, or null for a surplus view. Selection moves by direction or explicit index, clamped or
 * wrapped against the item count. It calls OnDeselect on the previous view and OnSelect on the new
 * one, then raises _onTabChanged with the old and new indices.
 */
using System.Collections.Generic;
using System.Linq;
using NaughtyAttributes;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace TalviNex.UI
{
    /// <summary>
    /// <see cref="ITabView"/>들이 담겨있는 영역을 관리하는 클래스
    /// </summary>
    public class TabController : MonoBehaviour
    {
        private const string VALIDATE_FAIL_MESSAGE = "프리팹에 ITabView가 구현된 Component가 부착되어 있어야 합니다!";
        
        [SerializeField, Space]
        [ValidateInput(nameof(Editor_PrefabValidate), VALIDATE_FAIL_MESSAGE)] 
        private GameObject _tabPrefab;
        [SerializeField] private Transform _tabViewParent;
        [SerializeField] private bool _wrap;
        [SerializeField] private bool _reverseArrangement;
        
        [SerializeField] private UnityEvent<int, int> _onTabChanged;
        
        private readonly List<ITabView> _tabViews = new();
        private readonly List<ITabData> _items = new(capacity: 10);
        private int _selectedTabIndex;

        public Transform Content => _tabViewParent;
        public event UnityAction<int, int> OnTabChanged
        {
            add => _onTabChanged.AddListener(value);
            remove => _onTabChanged.RemoveListener(value);
        }

        public int ItemCount => _items.Count;
        public int SelectedIndex => _selectedTabIndex;

        private void Awake()
        {
            RefreshTabViews();
            RefreshLayout();
        }

        public void UpdateItems(IEnumerable<ITabData> items, int? resetTabIndex = 0, bool rebuildImmediately = false)
        {
            _items.Clear();
            _items.AddRange(items);
            RefreshLayout();

            if (rebuildImmediately)
            {
                LayoutRebuilder.ForceRebuildLayoutImmediate(_tabViewParent as RectTransform);
            }
            
            if (resetTabIndex is { } index)
            {
                // Resetting to -1 makes SetTabIndex treat the target as a change, and the
                // previous-index range check then skips OnDeselect. Listeners receive -1 as the
                // previous index.
                _selectedTabIndex = -1;
                SetTabIndex(index);
            }
        }
        
        private void RefreshTabViews()
        {
            // Includes inactive children and replaces the list contents, so tabs instantiated by
            // Expand are picked up here.
            GetComponentsInChildren(true, _tabViews);

            //한 번 뒤집어주어 아래 SetTabIndex()를 User가 선택한 Tab으로 시작시키기 위함.
            if (_reverseArrangement)
            {
                _tabViews.Reverse();
            }
        }

        private void RefreshLayout()
        {
            // Views are never destroyed. Surplus views stay in the list and receive SetUp(null)
            // through ElementAtOrDefault.
            if (_items.Count > _tabViews.Count) //탭 추가
            {
                Expand(_items.Count - _tabViews.Count);
            }
            
            for (var i = 0; i < _tabViews.Count; i++)
            {
                var tabView = _tabViews[i];
                var item = _items.ElementAtOrDefault(i);
                tabView.SetUp(item);
            }
            return;

            void Expand(int count)
            {
                for (var i = 0; i < count; i++)
                {
                    Instantiate(_tabPrefab, _tabViewParent, false);
                }

                RefreshTabViews();
            }
        }

        public void MoveTab(MoveDirection direction)
        {
            var newIndex = _selectedTabIndex;
            switch (direction)
            {
                case MoveDirection.Left:
                case MoveDirection.Up:
                    newIndex--;
                    break;
                case MoveDirection.Right:
                case MoveDirection.Down:
                    newIndex++;
                    break;
                default:
                    return;
            }
            SetTabIndex(newIndex);
        }

        /// <summary>
        /// 선택한 Tab을 강제로 바꿔줍니다.
        /// </summary>
        /// <param name="index"> 원하는 Tab </param>
        /// <param name="force"> 이미 선택된 Tab이어도 강제로 변경 </param>
        public void SetTabIndex(int index, bool force = false)
        {
            var previousIndex = _selectedTabIndex;
            // With 3 items, wrap maps -1 to 2 and 4 to 1, while without wrap they clamp to 0 and
            // 2. With no items, index 0 clamps to -1, so no view gets selected.
            _selectedTabIndex = GetIndexAdjust(index, _wrap);
            if (!force && previousIndex == _selectedTabIndex)
            {
                return;
            }

            if (previousIndex >= 0 && previousIndex < _tabViews.Count)
            {
                _tabViews[previousIndex].OnDeselect();
            }
            
            // Only the lower bound is checked here, which relies on RefreshLayout having created a
            // view for each item.
            if (_selectedTabIndex >= 0)
            {
                _tabViews[_selectedTabIndex].OnSelect();
            }
            _onTabChanged.Invoke(previousIndex, _selectedTabIndex);
        }

        private int GetIndexAdjust(int index, bool wrap)
        {
            var count = _items.Count;
            
            if (wrap && count > 0)
            {
                return ((index % count) + count) % count;
            }

            return Mathf.Clamp(index, 0, count - 1);
        }

        private bool Editor_PrefabValidate(GameObject prefab)
        {
            if (!prefab)
            {
                return true;
            }

            // An empty prefab field passes validation. Otherwise, the prefab's root object must
            // carry an ITabView component.
            return prefab.TryGetComponent(out ITabView _);
        }
    }
}
