/*
 * Owns one layer of UI screens. On Awake it registers itself with UIManager under its id,
 * instantiates each template prefab under the viewport border, and indexes the IUIController found
 * in each by its template id. Open closes the UI last opened through Open before opening another,
 * so at most one is tracked as current; Show and Hide act on a screen without touching that
 * tracking. The negative execution order runs this Awake before the Awake of default-order
 * scripts.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.Events;

namespace TalviNex
{
    [DefaultExecutionOrder(-1)]
    public class RootUI : MonoBehaviour
    {
        [SerializeField] private string _id;
        [SerializeField] private List<UITemplate> _uiTemplates = new List<UITemplate>();
        [SerializeField] private ViewportBorder _viewportBorder;

        private readonly Dictionary<string, IUIController> _uiDictionary = new Dictionary<string, IUIController>();

        private IUIController _currentOpenedUI = null;
        public string ID => _id;
        public bool NoActivatedUI => _currentOpenedUI == null;

        private void Awake()
        {
            UIManager.Register(_id, this);
            Initialize();
        }

        private void OnDestroy()
        {
            UIManager.Unregister(_id);
        }

        private void Initialize()
        {
            // Without an assigned border one is added, and CreateRoot runs before the loop so
            // BorderTransform exists as the prefabs' parent.
            if (!_viewportBorder)
            {
                _viewportBorder = gameObject.AddComponent<ViewportBorder>();
                Debug.LogWarning($"[RootUI] {gameObject.name} -> ViewportBorder가 없어 추가했습니다.", gameObject);
            }

            _viewportBorder.CreateRoot();

            foreach (var template in _uiTemplates)
            {
                if (template.Prefab)
                {
                    var controller = Instantiate(template.Prefab, _viewportBorder.BorderTransform, false).GetComponentInChildren<IUIController>();
                    if (controller != null)
                    {
                        // A repeated template id makes Add throw, which stops the rest of the
                        // loop; entries with no prefab are skipped.
                        _uiDictionary.Add(template.Id, controller);
                    }
                    else
                    {
                        Debug.LogWarning($"[UI] '{template.Prefab.name}' 오브젝트에 IUIController가 없습니다!");
                    }
                }
            }
        }

        public bool IsOpened(string id)
        {
            if (_uiDictionary.TryGetValue(id, out var controller))
            {
                return controller.IsOpened;
            }

            return false;
        }

        /// <summary>
        /// Returns the first opened id in dictionary enumeration order, or an empty string when
        /// none is open.
        /// </summary>
        public string GetOpenedUI()
        {
            foreach (var pair in _uiDictionary)
            {
                if (pair.Value.IsOpened)
                {
                    return pair.Key;
                }
            }

            return string.Empty;
        }

        public bool CheckIfUIIsOpened(string uiID)
        {
            return _uiDictionary.ContainsKey(uiID) && _uiDictionary[uiID].IsOpened;
        }

        /// <summary>
        /// An unknown id logs an error and yields a null controller, so the Open call on it throws
        /// after the previous UI has already been closed.
        /// </summary>
        public void Open(string id, IUIData data = null)
        {
            Close();
            var controller = GetUIController(id);
            controller.Open(data);
            _currentOpenedUI = controller;
        }

        public void Open<T>(IUIData data = null) where T : class, IUIController
        {
            Close();
            var controller = GetUIController<T>();
            controller.Open(data);
            _currentOpenedUI = controller;
        }

        /// <summary>
        /// Dropped when nothing is current.
        /// </summary>
        public void DispatchExtraData(IUIData extraData)
        {
            _currentOpenedUI?.ReceiveExtraData(extraData);
        }

        /// <summary>
        /// Clears the current reference even when nothing was open, so NoActivatedUI becomes true.
        /// </summary>
        public void Close()
        {
            _currentOpenedUI?.Close();
            _currentOpenedUI = null;
        }

        public void Show(string id)
        {
            GetUIController(id).Show();
        }

        public void Hide(string id)
        {
            GetUIController(id).Hide();
        }

        private IUIController GetUIController(string id)
        {
            if (_uiDictionary.TryGetValue(id, out var controller))
            {
                return controller;
            }

            Debug.LogError($"[UI] '{id}'를 가진 UI가 없습니다!", gameObject);
            return null;
        }

        /// <summary>
        /// Matches the exact runtime type only; with no match, FirstOrDefault gives a default pair
        /// whose null Value makes this return null.
        /// </summary>
        public T GetUIController<T>() where T : class, IUIController
        {
            return _uiDictionary.FirstOrDefault(x => x.Value.GetType() == typeof(T)).Value as T;
        }

        public T[] GetUIControllers<T>(bool includeSubClass = false) where T : class, IUIController
        {
            if (!includeSubClass)
            {
                return _uiDictionary.Where(x => x.Value.GetType() == typeof(T)).Select(x => x.Value as T).ToArray();
            }

            // Adds controllers of types derived from T to the exact matches.
            return _uiDictionary.Where(x => x.Value.GetType().IsSubclassOf(typeof(T)) || x.Value.GetType() == typeof(T))
                .Select(x => x.Value as T)
                .ToArray();
        }

        [Serializable]
        private struct UITemplate
        {
            public string Id;
            public GameObject Prefab;
        }
    }
}
