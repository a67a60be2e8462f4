/*
 * Base for a controller that instantiates one UI per prefab under its own transform at Start and
 * picks among them by upgrade level; the list index equals the prefab's array index. Subclasses
 * set _currentUpgradeLevel and implement opening and closing, which the IUIController calls reach
 * through OpenInternal and CloseInternal. Show and Hide only toggle the canvas.
 */
using System.Collections.Generic;
using UnityEngine;

namespace TalviNex
{
    public abstract class UpgradableUIController<T> : MonoBehaviour, IUIController 
        where T : MonoBehaviour
    {
        [SerializeField] private Canvas _canvas;
        [SerializeField] private GameObject[] _uiPrefabs;
        
        private List<T> _upgradableUIs = new List<T>();
        /// <summary>
        /// -1 means no level has been chosen yet; _currentLevelUI then logs a warning and returns
        /// null.
        /// </summary>
        protected int _currentUpgradeLevel = -1;

        public abstract bool IsOpened { get; }

        protected T _currentLevelUI
        {
            get
            {
                if (_currentUpgradeLevel < 0)
                {
                    Debug.LogWarning("[가공] 업그레이드 레벨이 설정되지 않았습니다.");
                    return null;
                }
                
                return _upgradableUIs[_currentUpgradeLevel];
            }
        }
        
        protected virtual void Start() 
        {
            Initialize();
        }

        private void Initialize()
        {
            foreach (var ui in _uiPrefabs)
            {
                // GetComponent yields null when a prefab lacks T, and that null is still stored
                // and passed to InitializeUI.
                var representativeUI = Instantiate(ui, transform, false).GetComponent<T>();
                _upgradableUIs.Add(representativeUI);
                InitializeUI(representativeUI);
            }
        }
        
        protected virtual void InitializeUI(T ui) {}
        protected abstract void OpenInternal(IUIData data);
        protected abstract void CloseInternal();

        void IUIController.Open(IUIData data)
        {
            OpenInternal(data);
        }
        
        void IUIController.Close()
        {
            CloseInternal();
        }

        void IUIController.ReceiveExtraData(IUIData extraData) { }

        public void Show()
        {
            _canvas.enabled = true;
        }

        public void Hide()
        {
            _canvas.enabled = false;
        }
    }
}
