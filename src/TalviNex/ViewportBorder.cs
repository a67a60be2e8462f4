/*
 * Keeps a masked border RectTransform fitted to the camera viewport and moves this object's other
 * children into it, so they are clipped there. OnEnable finds the parent canvas, ensures the
 * border exists, reparents the children, applies padding and subscribes to CameraManager
 * resolution changes. Each resolution change sets the canvas scale and the border's anchors. Size
 * changes of this RectTransform reapply the same layout a few frames later, and OnDisable
 * unsubscribes.
 */
using System;
using System.Collections;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

namespace TalviNex
{
    public class ViewportBorder : MonoBehaviour
    {
        [SerializeField] private RectTransform _borderTransform;

        [SerializeField]
        private Vector4 _padding = Vector4.zero;

        private bool _isInstancedBorder;

        private RectMask2D _mask;
        private Canvas _canvas;
        private CanvasScaler _canvasScaler;
        private Coroutine _updateBorderCoroutine;

        private static readonly Vector4 _paddingMagicNumbers = Vector4.one * -0.3f;
        private static readonly WaitForEndOfFrame _waitForEndOfFrame = new WaitForEndOfFrame();

        public RectTransform BorderTransform => _borderTransform;

        public Vector4 Padding
        {
            get => _padding;
            // Equal values return early; the mask is updated only if one was found or created.
            set
            {
                if (_padding == value)
                {
                    return;
                }

                _padding = value;
                if (_mask)
                {
                    _mask.padding = value + _paddingMagicNumbers;
                }
            }
        }

        private void OnEnable()
        {
            InitializeCanvas();
            CreateRoot();
            UpdateBorderTransform();
            UpdateAllChildren();
            if (_mask)
            {
                _mask.padding = _padding + _paddingMagicNumbers;
            }

            CameraManager.OnResolutionChanged += OnResolutionChanged;
            OnResolutionChanged(
                CameraManager.CurrentViewPortRect,
                CameraManager.CurrentResolution,
                CameraManager.ReferenceResolution
            );
        }

        private void InitializeCanvas()
        {
            if (!_canvas)
            {
                _canvas = GetComponentInParent<Canvas>();
            }

            // Only a screen-space overlay canvas gets its scaler switched to constant pixel size,
            // since OnResolutionChanged then drives scaleFactor itself. Any other case leaves no
            // scaler, so resolution changes are ignored.
            if (_canvas && _canvas.renderMode == RenderMode.ScreenSpaceOverlay)
            {
                if (_canvas.TryGetComponent(out _canvasScaler))
                {
                    _canvasScaler.uiScaleMode = CanvasScaler.ScaleMode.ConstantPixelSize;
                }
            }
            else
            {
                _canvasScaler = null;
            }
        }

        private void OnDisable()
        {
            CameraManager.OnResolutionChanged -= OnResolutionChanged;
        }

        /// <summary>
        /// An assigned border is kept, and its RectMask2D, if it has one, is taken as the mask.
        /// Otherwise a new border with a mask is created under this transform. Repeated calls
        /// return early once the border exists.
        /// </summary>
        public void CreateRoot()
        {
            if (_borderTransform)
            {
                _mask = _borderTransform.GetComponent<RectMask2D>();
                return;
            }

            Debug.LogWarning($"[ViewportBorder] '{gameObject.name}'(클릭하여 대상 보기)에 뷰 포트 보더가 없어 새로 만듭니다, " +
                             $"의도적인 경우가 아니라면 최적의 성능을 위해 해당 캔버스나 UI 요소에 현재 플레이 테스트 상황에서 만들어진 구조와 동일하게 뷰 포트 보더를 만들어 " +
                             $"ViewportBorder인스펙터에 할당해주세요.", gameObject);
            GameObject root = new GameObject("ViewportBorder");
            _borderTransform = root.AddComponent<RectTransform>();
            root.transform.SetParent(transform);
            _mask = root.AddComponent<RectMask2D>();
            _isInstancedBorder = true;
        }

        private void OnRectTransformDimensionsChange()
        {
            UpdateBorderTransform();
        }

        private void UpdateBorderTransform()
        {
            if (!_borderTransform)
            {
                return;
            }

            // A pending update is stopped so only the latest one runs.
            if (_updateBorderCoroutine != null)
            {
                StopCoroutine(_updateBorderCoroutine);
            }

            if (!gameObject.activeInHierarchy) // 꺼진 상태에서 강제로 Border를 업데이트 하려고하면 에러가 침 -> 처리
            {
                return;
            }
            _updateBorderCoroutine = StartCoroutine(OnUpdateBorderTransform());
        }

        /// <summary>
        /// Waits five end-of-frame points before reapplying the current viewport, then clears the
        /// handle so a later update does not try to stop a finished coroutine.
        /// </summary>
        private IEnumerator OnUpdateBorderTransform()
        {
            var delayFrameCount = 5;
            while (delayFrameCount > 0) //창이 열려있는 상태에서 버텍스가 바뀌는 이슈가 발생해서 이런 방식으로 코드 수정
            {
                delayFrameCount--;
                yield return _waitForEndOfFrame;
                //rect 크기 변경 조건: Component 활성/비활성 시, GameObject 활성/비활성, 부모 변경 등
            }

            OnResolutionChanged(
                CameraManager.CurrentViewPortRect,
                CameraManager.CurrentResolution,
                CameraManager.ReferenceResolution
            );
            _updateBorderCoroutine = null;
        }

        /// <summary>
        /// Children are taken in reverse and each is placed first under the border, which keeps
        /// their order: with children A, B and the border, B is moved and then A, leaving A before
        /// B. Reverse buffers the list, so reparenting during the loop does not disturb the
        /// iteration. Every child must have a RectTransform for the cast.
        /// </summary>
        public void UpdateAllChildren()
        {
            foreach (RectTransform rectTransform in transform.Cast<RectTransform>().Reverse())
            {
                if (rectTransform == _borderTransform)
                {
                    continue;
                }

                UpdateChildren(rectTransform);
            }
        }

        public void UpdateChildren(RectTransform childTransform)
        {
            // worldPositionStays false keeps the child's local layout values relative to the
            // border rather than its world placement.
            childTransform.SetParent(_borderTransform, false);
            childTransform.SetAsFirstSibling();
        }

        private void OnResolutionChanged(Rect viewportRect, Vector2Int currentResolution,
            Vector2Int referenceResolution)
        {
            if (!_canvasScaler)
            {
                return;
            }

            // Scale follows width only: a 2560-wide screen against a 1920 reference gives 2560 /
            // 1920, about 1.333.
            _canvasScaler.scaleFactor = (float)currentResolution.x / referenceResolution.x;

            _borderTransform.anchoredPosition = Vector2.zero;
            // Zero offsets make the border span exactly its anchor region, which is then set to
            // the viewport rect's min and max.
            _borderTransform.offsetMin = Vector2.zero;
            _borderTransform.offsetMax = Vector2.zero;
            _borderTransform.anchorMin = viewportRect.min;
            _borderTransform.anchorMax = viewportRect.max;
        }
    }
}
