/*
 * Drives the quill indicator for one Drawable target. SetupDrawable binds the target and its
 * direct child "Undrawable" Interactable, subscribing to their target/untarget events, the drawing
 * events and TimeManager.OnTimeChanged. Each handler updates the IsTargeting or
 * IsUndrawableTargeting flag or the progress fill, then UpdateIndicators picks at most one view by
 * priority: drawing progress, undrawable, then drawable or cooldown. Cooldown text comes from a
 * blinking coroutine that reads _remainTime, which UpdateCoolTimeView refreshes on each time
 * change. ReleaseDrawable undoes every subscription and runs before rebinding and on destroy.
 */
using TriInspector;
using UnityEngine;
using UnityEngine.UI;
using TalviNex.UI.Core.UVMP;
using System.Collections;
using TalviNex.Creature;
using TalviNex.Interaction;
using TalviNex.Time;
using TMPro;
using static TalviNex.StatusEffect;
using System;
using System.Collections.Generic;

namespace TalviNex.UI.EntityIndication.ViewModels.Indicators
{
    public class QuillIndicatorUIViewModel : UIViewModel
    {
        // 드로잉 대상 인디케이터
        [field: Required][field: SerializeField] public GameObject NormalIndicatorView { get; private set; }

        // 고유 생물 인디케이터
        [field: Required][field: SerializeField] public GameObject UniqueIndicatorView { get; private set; }

        // 드로잉 쿨타임 뷰
        [field: Required][field: SerializeField] public GameObject CoolTimeView { get; private set; }
        [field: Required][field: SerializeField] public TextMeshProUGUI CoolTimeLabelView { get; private set; }

        // 드로잉 불가 인디케이터
        [field: Required][field: SerializeField] public GameObject UndrawableIndicatorView { get; private set; }

        // 드로잉 진행도 표시
        [field: Required][field: SerializeField] public GameObject DrawingProgressContainerView { get; private set; }
        [field: Required][field: SerializeField] public Image DrawingProgressView { get; private set; }


        /// <summary>
        /// Last cooldown read by UpdateCoolTimeView; the blink coroutine formats its Hours and
        /// Minutes on each step.
        /// </summary>
        TalviNex.Time.GameTime _remainTime;          // 쿨타임 정보

        /// <summary>
        /// Non-null while the blink runs; UpdateCoolTimeView uses it to start at most one coroutine
        /// and to stop it.
        /// </summary>
        Coroutine _coolTimeBlinkCoroutine;              // 쿨타임 구분자 점멸 코루틴


        /// <summary>
        /// Set only after SetupDrawable finds the "Undrawable" child; otherwise it stays null and
        /// nothing is subscribed.
        /// </summary>
        public Drawable Drawable { get; private set; }

        public Interactable Undrawable { get; private set; }

        /// <summary>
        /// Reads the live drawing state from the target rather than a cached flag; false when
        /// nothing is bound.
        /// </summary>
        public bool IsDrawing => Drawable && Drawable.IsDrawing;
        public bool IsTargeting { get; private set; }
        public bool IsUndrawableTargeting { get; private set; }


        protected override void BindViews() { }
        protected override void UnbindViews() { }


        protected override void OnEnable()
        {
            base.OnEnable();

            // UpdateCoolTimeView ignores calls while inactive, so enabling re-reads the cooldown
            // to catch up.
            UpdateCoolTimeView();
        }

        protected override void OnDisable()
        {
            base.OnDisable();

            // Clearing the handle lets the next UpdateCoolTimeView, such as the one in OnEnable,
            // start a fresh coroutine instead of treating an old one as running.
            _coolTimeBlinkCoroutine = null;
        }


        internal void SetupDrawable(Drawable drawable)
        {
            // Releasing first removes the previous target's handlers, so a rebind never leaves
            // stale subscriptions; a null or unusable argument then leaves the view unbound.
            if (Drawable)
            {
                ReleaseDrawable();
            }

            if (!drawable)
            {
                return;
            }

            // Without an "Undrawable" child the method returns before Drawable is assigned, so the
            // target is ignored.
            Undrawable = drawable.transform.Find("Undrawable")?.GetComponent<Interactable>();
            if (!Undrawable)
            {
                return;
            }

            Drawable = drawable;

            // 드로잉 이벤트 연결
            TimeManager.OnTimeChanged += UpdateCoolTimeView;

            // Each subscription here has a matching removal in ReleaseDrawable; a new one needs
            // its removal there too.
            Drawable.TargetEvent.AddListener(Drawable_Targeted);
            Drawable.UntargetEvent.AddListener(Drawable_Untargeted);

            Drawable.DrawingStartEvent += OnDrawingStart;
            Drawable.DrawingEvent += OnDrawing;
            // Cancel and complete both end in OnDrawingEnd; completion also clears IsTargeting
            // first.
            Drawable.DrawingCancelEvent += OnDrawingEnd;
            Drawable.DrawingCompleteEvent += OnDrawingComplete;

            Undrawable.TargetEvent.AddListener(Undrawable_Targeted);
            Undrawable.UntargetEvent.AddListener(Undrawable_Untargeted);
        }

        // 쿨타임 업데이트
        void UpdateCoolTimeView()
        {
            // Skipped while inactive or unbound; OnEnable and each UpdateIndicators call bring it
            // up to date.
            if (!isActiveAndEnabled || !Drawable)
                return;

            var targetID = Drawable.ID;

            // A value means the target is still cooling down; no value means it can be drawn
            // again, which stops the blink.
            var remainTime = QuillCoolTimeController.Instance.GetRemainCoolTimeValueByCoolTimeInfo(targetID);
            if (remainTime.HasValue)
            {
                _remainTime = remainTime.Value;

                // Only the first tick starts the coroutine; later ticks just replace _remainTime,
                // which the running loop shows on its next half-second step.
                if (_coolTimeBlinkCoroutine == null)
                {
                    _coolTimeBlinkCoroutine = StartCoroutine(BlinkCoolTimeDivider());
                }
            }
            else
            {
                if (_coolTimeBlinkCoroutine != null)
                {
                    StopCoroutine(_coolTimeBlinkCoroutine);
                    _coolTimeBlinkCoroutine = null;
                }
            }
        }

        // 쿨타임을 표시하는 레이블을 초당 한 번씩 점멸하게 만드는 코루틴
        IEnumerator BlinkCoolTimeDivider()
        {
            // One wait object is reused for every step rather than allocated each loop.
            var halfSecondWait = new WaitForSeconds(0.5f);
            bool isDividerVisible = false;

            while (true)
            {
                // Toggling every 0.5 s shows the colon for half a second and hides it for half,
                // one blink per second; 1 h 5 min gives "01:05" then the same text with a hidden
                // colon.
                isDividerVisible = !isDividerVisible;
                if (isDividerVisible)
                {
                    CoolTimeLabelView.text = $"{_remainTime.Hours:D2}:{_remainTime.Minutes:D2}";
                }
                else
                {
                    // The colon stays in the text but is drawn fully transparent, so the digits
                    // keep their positions while it is hidden.
                    CoolTimeLabelView.text = $"{_remainTime.Hours:D2}<color=#00000000>:</color>{_remainTime.Minutes:D2}";
                }

                yield return halfSecondWait;
            }
        }


        // 드로잉 시작
        void OnDrawingStart(IDrawable target)
        {
            // Sets the fill, then re-picks the visible view for the new drawing state.
            UpdateProgress(target.Progress);
            UpdateIndicators();
        }

        // 드로잉 진행
        void OnDrawing(IDrawable target)
        {
            // During drawing only the fill changes; the view choice is left as it is.
            UpdateProgress(target.Progress);
        }

        // 드로잉 취소
        void OnDrawingEnd(string targetID)
        {
            // Empties the fill so the next drawing starts from zero.
            UpdateProgress(0f);

            UpdateIndicators();
        }

        // 드로잉 완료됨
        void OnDrawingComplete(string targetID)
        {
            // Cleared before OnDrawingEnd so its UpdateIndicators shows neither the drawable nor
            // the cooldown view until the target is targeted again.
            IsTargeting = false;

            OnDrawingEnd(targetID);
        }

        // 드로잉 진행도 갱신
        void UpdateProgress(float progress)
        {
            if (DrawingProgressView)
            {
                DrawingProgressView.fillAmount = progress;
            }
        }


        // 퀼에 의해 드로잉 대상이 충분히 가까워졌을 때
        void Drawable_Targeted(GameObject sender)
        {
            IsTargeting = true;
            UpdateIndicators();
        }

        // 퀼에 의해 드로잉 대상이 너무 멀어졌을 때
        void Drawable_Untargeted()
        {
            IsTargeting = false;
            UpdateIndicators();
        }

        // 퀼에 의해 드로잉 불가 판정이 된 대상이 충분히 가까워졌을 때
        void Undrawable_Targeted(GameObject sender)
        {
            IsUndrawableTargeting = true;
            UpdateIndicators();
        }

        // 퀼에 의해 드로잉 불가 판정이 된 대상이 너무 멀어졌을 때
        void Undrawable_Untargeted()
        {
            IsUndrawableTargeting = false;
            UpdateIndicators();
        }

        // 인디케이터 표시
        void UpdateIndicators()
        {
            // Every view is hidden first and at most one is turned back on, so no earlier state
            // lingers.
            NormalIndicatorView.SetActive(false);
            UniqueIndicatorView.SetActive(false);
            CoolTimeView.SetActive(false);
            UndrawableIndicatorView.SetActive(false);
            DrawingProgressContainerView.SetActive(false);

            // Drawing outranks undrawable targeting, which outranks normal targeting; with no flag
            // set all views stay hidden.
            if (IsDrawing)
            {
                DrawingProgressContainerView.SetActive(true);
            }
            else if (IsUndrawableTargeting)
            {
                UndrawableIndicatorView.SetActive(true);
            }
            else if (IsTargeting)
            {
                var targetID = Drawable.ID;
                // Unique only when an EntityKindIdentifier exists with Unique rarity; a missing
                // identifier counts as normal.
                var isTargetUniqueCreature = Drawable.EntityKindIdentifier && Drawable.EntityKindIdentifier.RarityType == EntityRarityType.Unique;
                // The controller decides drawability using the uniqueness flag; the out cooldown
                // is not used here, since the label is written by the blink coroutine.
                if (QuillCoolTimeController.Instance.CheckCreatureDrawable(targetID, out var cooltime, isTargetUniqueCreature))
                {
                    if (isTargetUniqueCreature)
                    {
                        UniqueIndicatorView.SetActive(true);
                    }
                    else
                    {
                        NormalIndicatorView.SetActive(true);
                    }
                }
                else
                {
                    CoolTimeView.SetActive(true);
                }
            }

            // Also starts or stops the blink so it follows the current cooldown.
            UpdateCoolTimeView();
        }


        internal bool ShouldVisible()
        {
            // True in exactly the cases where UpdateIndicators turns on a view, so callers can
            // hide the whole indicator otherwise.
            return IsTargeting || IsUndrawableTargeting || (Drawable && Drawable.IsDrawing);
        }


        void OnDestroy()
        {
            ReleaseDrawable();
        }

        internal void ReleaseDrawable()
        {
            // Removed unconditionally; removing a handler that was never added leaves a C# event
            // unchanged.
            TimeManager.OnTimeChanged -= UpdateCoolTimeView;

            if (Drawable)
            {
                Drawable.TargetEvent.RemoveListener(Drawable_Targeted);
                Drawable.UntargetEvent.RemoveListener(Drawable_Untargeted);
                Drawable.DrawingStartEvent -= OnDrawingStart;
                Drawable.DrawingEvent -= OnDrawing;
                Drawable.DrawingCancelEvent -= OnDrawingEnd;
                Drawable.DrawingCompleteEvent -= OnDrawingComplete;
            }
            if (Undrawable)
            {
                Undrawable.TargetEvent.RemoveListener(Undrawable_Targeted);
                Undrawable.UntargetEvent.RemoveListener(Undrawable_Untargeted);
            }

            // With target and flags cleared, ShouldVisible returns false until the next
            // SetupDrawable.
            Drawable = null;
            Undrawable = null;
            IsTargeting = false;
            IsUndrawableTargeting = false;

            // Stops the blink so it no longer writes the label for a released target.
            if (_coolTimeBlinkCoroutine != null)
            {
                StopCoroutine(_coolTimeBlinkCoroutine);
                _coolTimeBlinkCoroutine = null;
            }
        }
    }
}
