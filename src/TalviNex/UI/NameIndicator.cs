/*
 * Shows a name label above the currently selected UI object when that object has an available
 * INameProvider, and hides the label otherwise. On each selection change the label reparents
 * itself under the selected object and places itself above that object's center by half its height
 * plus _yOffset. It then shifts its anchored position so its corners stay inside the
 * ViewportBorder's border rect. It subscribes in Awake and unsubscribes only in OnDestroy, so it
 * keeps listening while deactivated.
 */
using TMPro;
using UnityEngine;
using UnityEngine.Events;

namespace TalviNex.UI
{
    public class NameIndicator : MonoBehaviour
    {
        public interface INameProvider
        {
            bool IsAvailable { get; }
            string Name { get; }
        }

        [SerializeField] private EventSystemSelectedObjectTracker _selectedObjectTracker;
        [SerializeField] private TextMeshProUGUI _nameTextComponent;
        [SerializeField] private float _yOffset = 2f;

        private ViewportBorder _cachedViewportBorder;
        /// <summary>
        /// Reusable four-corner buffer. GetWorldCorners fills it bottom-left, top-left, top-right,
        /// bottom-right, so indices 0 and 2 are the extreme corners.
        /// </summary>
        private Vector3[] _cachedWorldCorners = new Vector3[4];

        private void Awake()
        {
            
            _cachedViewportBorder = GetComponentInParent<ViewportBorder>();
            gameObject.SetActive(false);
            
            _selectedObjectTracker.OnSelectedGameObjectChanged += OnSelectedObjectChanged;
        }

        private void OnDestroy()
        {
            _selectedObjectTracker.OnSelectedGameObjectChanged -= OnSelectedObjectChanged;
        }

        public void OnSelectedObjectChanged(GameObject selectedObject)
        {
            if (selectedObject && selectedObject.TryGetComponent(out INameProvider nameProvider) && nameProvider.IsAvailable)
            {
                gameObject.SetActive(true);

                _nameTextComponent.text = nameProvider.Name;

                // The selected object is cast to RectTransform. With a height of 40 and an offset
                // of 2, the label sits at local y 22.
                var height = ((RectTransform)selectedObject.transform).sizeDelta.y;
                transform.SetParent(selectedObject.transform, false);
                transform.localPosition = Vector2.up * (height * 0.5f + _yOffset);

                ClampRectTransformInsideCanvas(transform as RectTransform, _cachedViewportBorder.BorderTransform);
            }
            else
            {
                gameObject.SetActive(false);
            }
        }
        
        private void ClampRectTransformInsideCanvas(RectTransform rectTransform, RectTransform canvasRectTransform)
        {
            rectTransform.GetWorldCorners(_cachedWorldCorners);

            Rect canvasRect = canvasRectTransform.rect;

            for (int i = 0; i < 4; i++)
            {
                Vector2 localPoint;
                // With a null camera, each world corner is converted as a screen point into the
                // border's local space, and the converted point replaces the corner in the buffer.
                RectTransformUtility.ScreenPointToLocalPointInRectangle(
                    canvasRectTransform, _cachedWorldCorners[i], null, out localPoint);
                _cachedWorldCorners[i] = localPoint;
            }

            Vector2 adjustment = Vector2.zero;

            // Each axis moves only by the overhang, so a left edge at -520 against an xMin of -500
            // adds 20 to x. When both sides overflow, the max side wins because it is checked
            // second.
            if (_cachedWorldCorners[0].x < canvasRect.xMin)
            {
                adjustment.x = canvasRect.xMin - _cachedWorldCorners[0].x;
            }

            if (_cachedWorldCorners[2].x > canvasRect.xMax)
            {
                adjustment.x = canvasRect.xMax - _cachedWorldCorners[2].x;
            }
        
            if (_cachedWorldCorners[0].y < canvasRect.yMin)
            {
                adjustment.y = canvasRect.yMin - _cachedWorldCorners[0].y;
            }

            if (_cachedWorldCorners[2].y > canvasRect.yMax)
            {
                adjustment.y = canvasRect.yMax - _cachedWorldCorners[2].y;
            }

            rectTransform.anchoredPosition += adjustment;
        }
    }
}
