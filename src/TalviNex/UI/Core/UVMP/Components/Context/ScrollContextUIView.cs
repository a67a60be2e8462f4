/*
 * Keeps the selected child of a scrollable context in view by moving this view's own transform so
 * that the child's position lands on the center of a viewport rectangle. Selection records the
 * child, recenters at once and, when a cursor prefab is set, moves a cursor instance onto it.
 * Dimension changes of this RectTransform recenter again, optionally only when the viewport's
 * world size really changed. Enabling can schedule a forced recenter one frame later.
 */
using System.Collections;
using TalviNex.UI.Core.UVMP.Helpers;
using TalviNex.Utility;
using UnityEngine;

namespace TalviNex.UI.Core.UVMP.Components.Context
{
    public class ScrollContextUIView : ContextUIView
    {
        [SerializeField] private RectTransform _viewPortTransform;
        [SerializeField] private GameObject _cursorObject;

        /// <summary>
        /// When true, dimension changes recenter only if the viewport's world size differs from the
        /// last size stored.
        /// </summary>
        [SerializeField] private bool _resolveOnlyWhenSizeActuallyChanged;
        [SerializeField] private bool _resolvePositionOnEnabled;

        private ContextableUIView _lastSelectedChildren;
        private GameObject _createdCursor;
        private Vector2 _lastViewportSize;

        void OnEnable()
        {
            if (!_resolvePositionOnEnabled)
            {
                return;
            }

            // NOTE: 뷰포트 계산이 정상적으로 되지 않는 문제 해결을 위해 -> Activate 되는 프레임-1 에서 한번 이동시켜주기만 하면 됨.
            StartCoroutine(Co_Wait());
        }

        protected override void OnSelect(ContextableUIView sender, bool isAlreadySelected)
        {
            base.OnSelect(sender, isAlreadySelected);

            _lastSelectedChildren = sender;

            ResolvePosition(true);

            if (_cursorObject != null)
            {
                SetCursorBySelector();
            }
        }

        void OnRectTransformDimensionsChange()
        {
            ResolvePosition(!_resolveOnlyWhenSizeActuallyChanged);
        }

        /// <summary>
        /// With viewport corners (0,0) and (200,100), the center is (100,50). A child at (140,20)
        /// then gives a delta of (-40,30), which shifts this transform and carries the child onto
        /// the center. Forced calls skip the size check and leave the stored size unchanged.
        /// </summary>
        private void ResolvePosition(bool force = false)
        {
            if (!_lastSelectedChildren)
            {
                return;
            }

            (Vector2 worldMin, Vector2 worldMax) = RectTransformHelper.GetWorldDimension(_viewPortTransform);
            Vector2 worldViewportSize = worldMax - worldMin;

            if (!force)
            {
                if (_lastViewportSize.Approximately(worldViewportSize))
                {
                    return;
                }

                _lastViewportSize = worldViewportSize;
            }

            RectTransform rt = (RectTransform)_lastSelectedChildren.transform;

            Vector3 worldCenter = (worldMax + worldMin) / 2f;

            Vector3 delta = worldCenter - rt.position;

            transform.position += delta;
        }

        private void SetCursorBySelector()
        {
            Transform selectTransform = _lastSelectedChildren.transform;

            // The cursor is instantiated once per enable and reparented on later selections;
            // OnDisable destroys it, so the next selection creates a new one.
            if (_createdCursor == null)
            {
                _createdCursor = Instantiate(_cursorObject, selectTransform);
            }
            else
            {
                _createdCursor.transform.SetParent(selectTransform);
            }

            ((RectTransform)_createdCursor.transform).sizeDelta = new Vector2(2f, 2f);
            _createdCursor.transform.position = selectTransform.position;
        }

        private void OnDisable()
        {
            if (_createdCursor != null)
            {
                Destroy(_createdCursor);
                _createdCursor = null;
            }
        }

        private IEnumerator Co_Wait()
        {
            yield return null;
            ResolvePosition(true);
        }
    }
}
