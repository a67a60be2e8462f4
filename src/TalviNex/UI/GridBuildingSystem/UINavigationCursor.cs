/*
 * Draws an Image cursor that follows whichever GameObject the EventSystemSelectedObjectTracker
 * reports as selected. A selection change stores the target transform and its optional
 * CursorTarget. Update hides the image while nothing is selected. On the first frame the image
 * becomes visible it snaps to the target, and after that it eases toward the target with
 * SmoothDamp over _animationTime.
 */
using UnityEngine;
using UnityEngine.InputSystem;
using UnityEngine.UI;

namespace TalviNex.UI.GridBuildingSystem
{
    /// <summary>
    /// 선택 Object를 추적하는 Cursor
    /// </summary>
    [RequireComponent(typeof(Image))]
    public class UINavigationCursor : MonoBehaviour
    {
        [SerializeField]
        private float _animationTime = 0.12f;
        [SerializeField] private EventSystemSelectedObjectTracker _selectedObjectTracker;
        
        private Image _image;
        private bool _isSelectedNull = true;
        private Transform _targetedTransform;
        private CursorTarget _cursorTarget;

        private Vector2 _currentVelocity;

        /// <summary>
        /// Hiding the image makes the next Update snap straight to the target instead of gliding
        /// from the old spot.
        /// </summary>
        public void TeleportCursor()
        {
            _image.enabled = false;
        }

        private void Awake()
        {
            _image = GetComponent<Image>();
            _image.enabled = false;
        }

        private void OnEnable()
        {
            _selectedObjectTracker.OnSelectedGameObjectChanged += OnSelectedChanged;
        }

        private void OnDisable()
        {
            _selectedObjectTracker.OnSelectedGameObjectChanged -= OnSelectedChanged;
        }
        
        private void OnSelectedChanged(GameObject changedGameObject)
        {
            _isSelectedNull = changedGameObject == null;
            _targetedTransform = _isSelectedNull ? null : changedGameObject.transform;
            
            if (!_isSelectedNull)
            {
                // When there is no CursorTarget, TryGetComponent sets the field to null, so
                // GetCursorPosition falls back to the selected transform's position.
                changedGameObject.TryGetComponent(out _cursorTarget);
            }
        }

        private void Update()
        {
            if (_isSelectedNull == false)
            {
                if (_image.enabled == false)
                {
                    _image.enabled = true;
                    _image.rectTransform.position = GetCursorPosition();
                    return;
                }

                // _currentVelocity persists across frames as SmoothDamp's running velocity and
                // must not be reset between calls.
                _image.rectTransform.position = Vector2.SmoothDamp(_image.rectTransform.position, GetCursorPosition(), ref _currentVelocity, _animationTime);
            }
            else
            {
                _image.enabled = false;
            }
        }

        private Vector2 GetCursorPosition()
        {
            return _cursorTarget?.Position ?? _targetedTransform.position;
        }
    }
}
