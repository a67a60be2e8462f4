/*
 * A collapsible panel whose height animates between zero and its layout group's minHeight using
 * DOTween. Show and Hide go through PlayAnimation. PlayAnimation turns off child height control on
 * this panel's layout group and on the optional parent group, so the RectTransform height can be
 * driven by hand. It then sets interactability, fires the start event, and tweens sizeDelta.y
 * while marking the layout for rebuild each frame; the completion event fires when the tween ends.
 * ShowImmediately instead kills any tween and hands height back to the layout groups. The
 * extension class adds or removes any subset of the four listeners in one call.
 */
using NaughtyAttributes;
using DG.Tweening;
using TalviNex.UI.Core.UVMP;
using TalviNex.UI.Core.UVMP.Helpers;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.Serialization;
using UnityEngine.UI;

namespace TalviNex.UI.Quest.Views
{
    [RequireComponent(typeof(RectMask2D))]
    [RequireComponent(typeof(VerticalLayoutGroup))]
    [RequireComponent(typeof(CanvasGroup))]
    public class AccordionUIView : UIView
    {
        private const string FOLDOUT_EVENTS = "이벤트";

        /// <summary>
        /// The open height is the layout group's minHeight, which comes from the children's
        /// LayoutElement minimum heights. Without those, Show opens to zero.
        /// </summary>
        [FormerlySerializedAs("_rectTransform")]
        [InfoBox(
            "자식 UI에는 Min Height가 설정된 LayoutElement가 붙어야 합니다.",
            EInfoBoxType.Normal
        )]
        [SerializeField]
        private RectTransform _targetRectTransform;

        [SerializeField]
        private CanvasGroup _canvasGroup;

        [SerializeField]
        private VerticalLayoutGroup _verticalLayoutGroup;

        /// <summary>
        /// This field is optional. When it is set, the same height-control switching is applied to
        /// it, so siblings reflow as the panel resizes.
        /// </summary>
        [SerializeField]
        private VerticalLayoutGroup _parentVerticalLayoutGroup;

        [SerializeField, Foldout(FOLDOUT_EVENTS)]
        private UnityEvent _onShow;

        [SerializeField, Foldout(FOLDOUT_EVENTS)]
        private UnityEvent _onHide;

        [SerializeField, Foldout(FOLDOUT_EVENTS)]
        private UnityEvent _onShowCompleted;

        [SerializeField, Foldout(FOLDOUT_EVENTS)]
        private UnityEvent _onHideCompleted;

        /// <summary>
        /// These events wrap the serialized UnityEvents, so listeners added in code and in the
        /// inspector share one invocation list.
        /// </summary>
        public event UnityAction OnShow
        {
            add => _onShow.AddListener(value);
            remove => _onShow.RemoveListener(value);
        }

        public event UnityAction OnHide
        {
            add => _onHide.AddListener(value);
            remove => _onHide.RemoveListener(value);
        }

        public event UnityAction OnShowCompleted
        {
            add => _onShowCompleted.AddListener(value);
            remove => _onShowCompleted.RemoveListener(value);
        }

        public event UnityAction OnHideCompleted
        {
            add => _onHideCompleted.AddListener(value);
            remove => _onHideCompleted.RemoveListener(value);
        }

        /// <summary>
        /// Runs when the component is added or reset in the editor. It fills the references, makes
        /// the panel non-interactable and configures the layout groups. The object must have a
        /// parent, because transform.parent is read directly.
        /// </summary>
        private void Reset()
        {
            _targetRectTransform = (RectTransform)transform;

            _canvasGroup = GetComponent<CanvasGroup>();
            _canvasGroup.interactable = false;

            _verticalLayoutGroup = GetComponent<VerticalLayoutGroup>();
            InitVerticalLayoutGroup(_verticalLayoutGroup);

            if (transform.parent.TryGetComponent(out _parentVerticalLayoutGroup))
            {
                InitVerticalLayoutGroup(_parentVerticalLayoutGroup);
            }

            void InitVerticalLayoutGroup(VerticalLayoutGroup verticalLayoutGroup)
            {
                // Height is not controlled by the layout group, so the animated sizeDelta.y is not
                // overwritten; width is controlled and expanded to fill.
                verticalLayoutGroup.childControlHeight = verticalLayoutGroup.childForceExpandHeight = false;
                verticalLayoutGroup.childScaleWidth = verticalLayoutGroup.childForceExpandWidth = true;
                verticalLayoutGroup.childScaleHeight = verticalLayoutGroup.childControlWidth = true;
            }
        }

        private void OnValidate()
        {
            // Any inspector change collapses the panel to zero height, so it is saved in its
            // closed state.
            _targetRectTransform.sizeDelta = GetSizeDeltaFromHeight(0);
        }

        private void OnDisable()
        {
            // Kills any running tween so no size updates or completion callbacks run while the
            // object is disabled.
            _targetRectTransform.DOKill();
        }

        public void Show(float duration, Ease ease)
        {
            PlayAnimation(duration, ease, _verticalLayoutGroup.minHeight, true);
        }

        public void Hide(float duration, Ease ease)
        {
            PlayAnimation(duration, ease, 0, false);
        }

        /// <summary>
        /// Fires no show events. The panel sizes itself to its content through the layout groups
        /// instead of to minHeight.
        /// </summary>
        public void ShowImmediately()
        {
            // 내용물이 확실히 보여지도록 Interactable을 True로.
            _canvasGroup.interactable = true;
            _targetRectTransform.DOKill();
            SetVerticalLayoutGroupChildControlHeight(true);
        }

        private void PlayAnimation(float duration, Ease ease, float targetHeight, bool isShow)
        {
            // Child height control must be turned off before tweening, otherwise the layout groups
            // would reset the height every rebuild.
            SetVerticalLayoutGroupChildControlHeight(false);
            _targetRectTransform.DOKill();

            _canvasGroup.interactable = isShow;
            
            if (isShow)
            {
                _onShow?.Invoke();
            }
            else
            {
                _onHide?.Invoke();
            }

            // For a zero duration, the completion event fires before the new size is applied and
            // the layout is marked.
            if (duration == 0)
            {
                if (isShow)
                {
                    _onShowCompleted?.Invoke();
                }
                else
                {
                    _onHideCompleted?.Invoke();
                }

                _targetRectTransform.sizeDelta = GetSizeDeltaFromHeight(targetHeight);
                LayoutRebuilder.MarkLayoutForRebuild(_targetRectTransform);
                return;
            }

            // The duration is scaled by the distance left to travel, so reversing partway through
            // takes proportionally less time. For example, with minHeight 200, current height 50
            // and duration 0.4, a Show takes |200 - 50| / 200 * 0.4 = 0.3 seconds.
            float remainingDuration = GetRemainingDuration(duration, targetHeight);
            // The sequence is targeted at the RectTransform, so the DOKill calls on it stop this
            // sequence too.
            DOTween.Sequence(_targetRectTransform)
                .Append(_targetRectTransform.DOSizeDelta(GetSizeDeltaFromHeight(targetHeight), remainingDuration))
                .OnUpdate(
                    () => { LayoutRebuilder.MarkLayoutForRebuild(_targetRectTransform); })
                .OnComplete(() =>
                {
                    if (isShow)
                    {
                        _onShowCompleted?.Invoke();
                    }
                    else
                    {
                        _onHideCompleted?.Invoke();
                    }
                })
                .SetEase(ease);
        }

        private Vector2 GetSizeDeltaFromHeight(float height)
        {
            // Only the height changes; the current width is kept.
            return new Vector2(_targetRectTransform.sizeDelta.x, height);
        }

        private float GetRemainingDuration(float duration, float target)
        {
            return Mathf.Abs(target - _targetRectTransform.rect.height) /
                   _verticalLayoutGroup.minHeight * duration;
        }

        private void SetVerticalLayoutGroupChildControlHeight(bool childControlHeight)
        {
            if (_parentVerticalLayoutGroup)
            {
                _parentVerticalLayoutGroup.childControlHeight = childControlHeight;
                _parentVerticalLayoutGroup.RefreshLayout();
            }

            _verticalLayoutGroup.childControlHeight = childControlHeight;
            _verticalLayoutGroup.RefreshLayout();
        }
    }

    public static class AccordionUIViewBindExtension
    {
        /// <summary>
        /// A destroyed or missing context only logs an error and binds nothing. Null handlers are
        /// skipped, so callers can pass only the events they need.
        /// </summary>
        public static void BindEvents(this AccordionUIView context,
            UnityAction onShow = null,
            UnityAction onHide = null,
            UnityAction onShowCompleted = null,
            UnityAction onHideCompleted = null)
        {
            if (!context)
            {
                Debug.LogError($"[{nameof(AccordionUIView)}] 이벤트를 바인딩 할 대상이 없습니다.");
                return;
            }

            if (onShow != null) context.OnShow += onShow;
            if (onHide != null) context.OnHide += onHide;
            if (onShowCompleted != null) context.OnShowCompleted += onShowCompleted;
            if (onHideCompleted != null) context.OnHideCompleted += onHideCompleted;
        }

        /// <summary>
        /// Mirrors BindEvents. Only the handlers passed in are removed, so other listeners stay
        /// attached.
        /// </summary>
        public static void UnbindEvents(this AccordionUIView context,
            UnityAction onShow = null,
            UnityAction onHide = null,
            UnityAction onShowCompleted = null,
            UnityAction onHideCompleted = null)
        {
            if (!context)
            {
                Debug.LogError($"[{nameof(AccordionUIView)}] 이벤트를 언바인딩 할 대상이 없습니다.");
                return;
            }

            if (onShow != null) context.OnShow -= onShow;
            if (onHide != null) context.OnHide -= onHide;
            if (onShowCompleted != null) context.OnShowCompleted -= onShowCompleted;
            if (onHideCompleted != null) context.OnHideCompleted -= onHideCompleted;
        }
    }
}
