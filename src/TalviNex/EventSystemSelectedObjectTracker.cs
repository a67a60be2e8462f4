/*
 * Watches the EventSystem's current selection and invokes a serialized UnityEvent with the newly
 * selected GameObject whenever it differs from the one last reported. A dirty flag limits the
 * check to once per frame. A call made earlier in the frame makes the LateUpdate check skip, and
 * LateUpdate clears the flag afterwards.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace TalviNex
{
    /// <summary>
    /// 제공된 UnityEventSystem의 currentSelectedObject 변경사항을
    /// 매 LateUpdate마다 체크해, 해당 이벤트를 넘어온 이벤트 파라미터를 전달하여호출해주는 유틸리티 클래스
    /// </summary>
    public class EventSystemSelectedObjectTracker : MonoBehaviour
    {
        [SerializeField] private UnityEvent<GameObject> _onSelectedGameObjectChanged;
        public event UnityAction<GameObject> OnSelectedGameObjectChanged
        {
            add => _onSelectedGameObjectChanged.AddListener(value);
            remove => _onSelectedGameObjectChanged.RemoveListener(value);
        }
        GameObject _lastSelectedGameObject;
        bool _dirty = false;
        
        void LateUpdate()
        {
            RaiseSelectedGameObjectChangedEvent();
            _dirty = false;
        }

        public void RaiseSelectedGameObjectChangedEvent(bool force = false)
        {
            // Returns early once a check has run this frame, so force only has an effect while the
            // flag is clear.
            if (_dirty) return;
            var currentlySelected = EventSystem.current.currentSelectedGameObject;

            if (force || currentlySelected != _lastSelectedGameObject)
            {
                _onSelectedGameObjectChanged.Invoke(currentlySelected);
                _lastSelectedGameObject = EventSystem.current.currentSelectedGameObject;
            }
            _dirty = true;
        }
    }
}
