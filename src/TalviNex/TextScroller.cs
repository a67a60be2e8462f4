/*
 * Scrolls a TextMeshPro text that overflows a restricting rect along one axis, marquee style: it
 * waits, moves at a fixed speed to the end, waits again, then jumps back to the start and repeats.
 * The overflow distance is recomputed on enable, during layout passes and when the text's
 * preferred size changes. When the text fits, it is parked at an aligned offset instead of
 * scrolling. Only one scrolling coroutine runs at a time; its handle gates StartScroll and is
 * cleared by StopScroll or when the object is deactivated.
 */
using System;
using System.Collections;
using NaughtyAttributes;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace TalviNex
{
    public class TextScroller : MonoBehaviour, ILayoutSelfController
    {
        /// <summary>
        /// Speed is in layout units per second. Delays are in seconds, counted in scaled or
        /// unscaled time depending on _useUnscaleTime.
        /// </summary>
        [SerializeField] private float _speed = 16f;
        [SerializeField] private float _startDelay = 2f;
        [SerializeField] private float _endDelay = 2f;
        [SerializeField] private bool _useUnscaleTime;
        [SerializeField] private RectTransform _restriction;
        [SerializeField] private TextMeshProUGUI _text;
        [Space]
        [SerializeField] private bool _scrollOnStart;
        [SerializeField] private Alignment _alignment;
        [SerializeField] private ScrollDirection _scrollDirection;
        
        private enum ScrollDirection
        {
            Horizontal,
            Vertical
        }
        
        private enum Alignment
        {
            // 정렬 기준
            Center,
            // 가로
            Left,   
            Right,
            // 세로
            Up,     
            Down    
        }

        private float _moveDistance;
        private Coroutine _movementCoroutine;
        private Vector2 _previousPreferredSize;

        /// <summary>
        /// This is the fraction of the negative overflow applied when the text fits. With an
        /// overflow of -40, Center gives -20 and Right gives -40, which SetTextPosition turns into
        /// x = 20 or 40.
        /// </summary>
        private float _alignmentValue => _alignment switch
        {
            Alignment.Center => 0.5f,
            Alignment.Left => 0f,
            Alignment.Up => 0f,
            Alignment.Right => 1f,
            Alignment.Down => 1f,
            _ => 0.5f
        };

        /// <summary>
        /// With _scrollOnStart set, StartScroll already runs Initialize before starting the
        /// coroutine.
        /// </summary>
        private void Start()
        {
            if (_scrollOnStart)
            {
                StartScroll();
                return;
            }
            Initialize();
        }

        private void OnEnable()
        {
            Initialize();
        }

        private void OnDisable()
        {
            // Deactivating the object stops its coroutines, so the scroll's handle is cleared
            // then; disabling only the component leaves the scroll running.
            if (!gameObject.activeInHierarchy)
            {
                _movementCoroutine = null;
            }
        }

        [Button]
        public void StartScroll()
        {
            Initialize();
            // Coroutines can't be started on an inactive object, and a scroll that is already
            // running is not restarted.
            if (!isActiveAndEnabled)
            {
                return;
            }
            if (_movementCoroutine != null)
            {
                return;
            }

            _movementCoroutine = StartCoroutine(Scrolling());
        }

        [Button]
        public void StopScroll()
        {
            if (_movementCoroutine != null)
            {
                StopCoroutine(_movementCoroutine);
                _movementCoroutine = null;
                // Returns the text to its rest position: the aligned offset when it fits,
                // otherwise the start.
                SetTextPosition(_moveDistance <= 0f ? _moveDistance * _alignmentValue : 0f);
            }
        }

        private IEnumerator Scrolling()
        {
            float scrollPosition;
            
            float GetDeltaTime() => _useUnscaleTime ? UnityEngine.Time.unscaledDeltaTime : UnityEngine.Time.deltaTime;
            bool IsScrolling() => _moveDistance > 0f;
            
            while (true)
            {
                //NOTE: 이동 거리가 0 이하면, 즉 모든 내용이 표시되고 있으면 정렬 위치에 두고 대기
                if (_moveDistance <= 0f)
                {
                    SetTextPosition(_moveDistance * _alignmentValue);
                    yield return null;
                    continue;
                }
                
                //NOTE: 스크롤 시작 딜레이
                scrollPosition = 0f;
                // Each cycle resets the position to 0, and DelayTimer keeps applying it, so the
                // text jumps back to the start before the wait.
                yield return DelayTimer(_startDelay);

                // IsScrolling is rechecked every frame, so if a resize makes the text fit, this
                // loop ends early and the outer loop parks the text. For example, an overflow of
                // 120 at speed 16 takes 7.5 seconds.
                while (IsScrolling() && scrollPosition < _moveDistance)
                {
                    scrollPosition += _speed * GetDeltaTime();
                    SetTextPosition(scrollPosition);
                    yield return null;
                }

                //NOTE: 스크롤 끝 딜레이
                scrollPosition = _moveDistance;
                // The final step can overshoot the end. scrollPosition was just reset to the exact
                // distance, and the end delay re-applies it every frame.
                yield return DelayTimer(_endDelay);
            }
            
            IEnumerator DelayTimer(float seconds)
            {
                // Re-applying the position each frame holds the text in place for the whole wait.
                // The wait ends early once the text fits.
                while (IsScrolling() && seconds > 0f)
                {
                    SetTextPosition(scrollPosition);
                    seconds -= GetDeltaTime();
                    yield return null;
                }
            }
        }

        private void LateUpdate()
        {
            //NOTE: 화면 회전 혹은 글자 크기가 변경될 경우 스크롤 길이를 다시 계산해야 함
            if (_text)
            {
                var newSize = _text.GetPreferredValues();
                if (_previousPreferredSize != newSize)
                {
                    _moveDistance = CalculateMoveDistance();
                }
            }
        }

        public void Initialize()
        {
            if (!_text)
            {
                Debug.LogError($"[TextScroller] 텍스트 컴포넌트가 지정되지 않았습니다!", gameObject);
                return;
            }
            // Regenerates the text mesh so that textBounds reflects the current text before
            // measuring.
            _text.ForceMeshUpdate();
            _moveDistance = CalculateMoveDistance();
            SetTextPosition(_moveDistance <= 0f ? _moveDistance * _alignmentValue : 0f);
        }

        void ILayoutController.SetLayoutHorizontal()
        {
            _text.ForceMeshUpdate(); //BaseCell.cs에서 텍스트 관리를 안하고, 안에서 강제로 멈춰버리는 문제가 있습니다.그 해결방법으로 이거 넣었는데 별 영향은 없습니다.
            _moveDistance = CalculateMoveDistance();
            // During a layout pass only a text that fits is repositioned; an overflowing text is
            // left to the running coroutine.
            if (_moveDistance <= 0f)
            {
                SetTextPosition(_moveDistance * _alignmentValue);
            }
        }
        
        void ILayoutController.SetLayoutVertical()
        {
            _text.ForceMeshUpdate(); //BaseCell.cs에서 텍스트 관리를 안하고, 안에서 강제로 멈춰버리는 문제가 있습니다.그 해결방법으로 이거 넣었는데 별 영향은 없습니다.
            _moveDistance = CalculateMoveDistance();
            if (_moveDistance <= 0f)
            {
                SetTextPosition(_moveDistance * _alignmentValue);
            }
        }

        /// <returns>스크롤 범위. 0보다 작거나 같을 경우 패딩을 포함한 텍스트 크기가 이동 범위에 수용 가능함</returns>
        private float CalculateMoveDistance()
        {
            //NOTE: 이 오브젝트의 텍스트 범위
            var textBoundsHeight = _text.textBounds;
            // TextMeshPro margins are left, top, right and bottom in x, y, z and w. For example, a
            // bounds width of 300, a restriction width of 200 and margins of 10 and 10 give 300 -
            // 180 = 120 units of overflow.
            var margin = _text.margin;
            
            return _scrollDirection switch
            {
                ScrollDirection.Horizontal => textBoundsHeight.size.x - (_restriction.rect.width - (margin.x + margin.z)),
                ScrollDirection.Vertical => textBoundsHeight.size.y - (_restriction.rect.height - (margin.y + margin.w)),
                _ => throw new ArgumentOutOfRangeException()
            };
        }

        private void SetTextPosition(float value)
        {
            var textPosition = _text.rectTransform.anchoredPosition;
            switch (_scrollDirection)
            {
                case ScrollDirection.Horizontal:
                    // A horizontal scroll shifts the text left as the value grows; a vertical
                    // scroll shifts it up.
                    textPosition.x = -value;
                    break;
                case ScrollDirection.Vertical:
                    textPosition.y = value;
                    break;
                default:
                    throw new ArgumentOutOfRangeException();
            }
            _text.rectTransform.anchoredPosition = textPosition;
        }

        private void AddTextPosition(float value)
        {
            var textPosition = _text.rectTransform.anchoredPosition;
            switch (_scrollDirection)
            {
                case ScrollDirection.Horizontal:
                    textPosition.x += -value;
                    break;
                case ScrollDirection.Vertical:
                    textPosition.y += value;
                    break;
                default:
                    throw new ArgumentOutOfRangeException();
            }
            _text.rectTransform.anchoredPosition = textPosition;
        }
    }
}
