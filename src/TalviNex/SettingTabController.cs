/*
 * Runs a tabbed settings menu. Tabs and pages are collected once from two parent objects, and each
 * page is wired to report horizontal moves and cancels back here. SelectTab then selects one tab
 * and shows the page at the same index, hiding the page shown before. Tabs and pages are matched
 * only by their position in child order, so both parents need the same count and order. Initialize
 * must run before any selection call.
 */
#nullable disable warnings
using UnityEngine;
using UnityEngine.Events;

namespace TalviNex {
    public class SettingTabController : MonoBehaviour
    {
        [SerializeField]
        GameObject _tabParent;
        [SerializeField]
        GameObject _pageParent;
        [SerializeField]
        UnityEvent _onCancelEvent;

        SettingTab[] _settingTabs;
        SettingPage[] _settingPages;
        /// <summary>
        /// -1 means nothing has been selected yet, so the first SelectTab has no old page to hide.
        /// </summary>
        int _currentIndex = -1;

        bool _isInitialized;

        /// <summary>
        /// Throws before the first SelectTab, because the index is still -1.
        /// </summary>
        public SettingPage CurrentPage => _settingPages[_currentIndex];
        
        public void Initialize(System.Action<bool> targetEventCallback) {
            // Guards against a second call wiring every page again.
            if (_isInitialized) return;

            _settingTabs = _tabParent.GetComponentsInChildren<SettingTab>();
            _settingPages = _pageParent.GetComponentsInChildren<SettingPage>();
            
            foreach(var settingPage in _settingPages)
                settingPage.Initialize(OnMoveTab, _onCancelEvent.Invoke, targetEventCallback);
            _isInitialized = true;
        }

        public void SelectTab(int index) {
            var oldIndex = _currentIndex;

            // Out-of-range indexes wrap around: with 3 tabs, -1 becomes 2 and 3 becomes 0. This is
            // what lets the next and previous calls cycle.
            if (index < 0) index = _settingTabs.Length - 1;
            else if (index > _settingTabs.Length - 1) index = 0;

            _currentIndex = index;

            foreach(var tab in _settingTabs)
                tab.Deselect();
            _settingTabs[_currentIndex].Select();

            //Hide old page
            if (oldIndex >= 0)
                _settingPages[oldIndex].Hide();
            
            //Show new page
            _settingPages[_currentIndex].Show();
        }

        public void SelectNextTab() {
            SelectTab(_currentIndex + 1);
        }

        public void SelectPreviousTab() {
            SelectTab(_currentIndex - 1);
        }

        /// <summary>
        /// A left or right move clears the current page's selection before switching tab; up and
        /// down are ignored here.
        /// </summary>
        private void OnMoveTab(UnityEngine.EventSystems.AxisEventData aed) {
            switch (aed.moveDir) {
                case UnityEngine.EventSystems.MoveDirection.Left:
                    CurrentPage.ForceDeselect();
                    SelectPreviousTab();
                    break;

                case UnityEngine.EventSystems.MoveDirection.Right:
                    CurrentPage.ForceDeselect();
                    SelectNextTab();
                    break;
            }
        }
    }
}
