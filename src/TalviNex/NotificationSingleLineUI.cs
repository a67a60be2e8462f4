/*
 * Drives one on-screen message line through a timeline of fade-in, hold and fade-out, setting a
 * CanvasGroup's alpha from the elapsed time. A presenter sets the text, calls Progress each tick
 * until it returns at least 1, and can jump along the timeline with ForceSetStep or ForeEnd.
 * ResetAll rewinds the line so it can be reused.
 */
using System;
using UnityEngine;
using UnityEngine.Events;
using TMPro;

namespace TalviNex
{
    public class NotificationSingleLineUI : MonoBehaviour
    {
        public enum ViewStep
        {
            FadeIn,
            FadeOut,
        }

        [SerializeField] [Header("알림이 뜰 때")] private UnityEvent _onShow = new UnityEvent();
        [SerializeField] [Header("효과음 재생 요청")] private UnityEvent<string> _onEmitSoundRequested = new UnityEvent<string>();

        [SerializeField] private TextMeshProUGUI _text;
        [SerializeField] private CanvasGroup _canvasGroup;

        [Header("메세지 연출 시간")]

        [Range(0f, 10f), SerializeField] private float _fadeInDuration;
        [Range(0f, 10f), SerializeField] private float _fadeOutDuration;

        /// <summary>
        /// The minimum of 0.01 keeps EndTime above zero, so the divisions by EndTime in Progress
        /// never divide by zero.
        /// </summary>
        [Header("메시지 유지 시간")]

        [Range(0.01f, 10f), SerializeField] private float _duration;

        /// <summary>
        /// Seconds since the line was shown; normally between 0 and EndTime.
        /// </summary>
        private float _elapse;

        public UnityEvent OnShow => _onShow;
        public UnityEvent<string> OnEmitSoundRequested => _onEmitSoundRequested;

        public bool ProhibitFadeIn => _fadeInDuration <= Mathf.Epsilon;
        public bool ProhibitFadeOut => _fadeOutDuration <= Mathf.Epsilon;
        public float FadeOutBeginTime => EndTime - _fadeOutDuration;
        public float FadeOutEndTime => EndTime;
        /// <summary>
        /// Example: a fade-in of 0.5, a hold of 2 and a fade-out of 1 give EndTime 3.5 and
        /// FadeOutBeginTime 2.5.
        /// </summary>
        public float EndTime => _fadeInDuration + _duration + _fadeOutDuration;

        public void ForceSetStep(ViewStep step)
        {
            switch (step)
            {
                // Fade-in can move time backward, to the end of the fade-in, or to 0 when there is
                // no fade-in.
                case ViewStep.FadeIn:

                    if (ProhibitFadeIn)
                    {
                        _elapse = 0f;
                    }
                    else
                    {
                        if (_elapse > _fadeInDuration)
                        {
                            _elapse = _fadeInDuration;
                        }
                    }
                    break;

                // Fade-out only moves time forward: with the example timings an elapse of 1 jumps
                // to 2.5 while 3 stays put, and with no fade-out it jumps straight to EndTime.
                case ViewStep.FadeOut:
                    if (ProhibitFadeOut)
                    {
                        _elapse = EndTime;
                    }
                    else
                    {
                        if (_elapse < FadeOutBeginTime)
                        {
                            _elapse = FadeOutBeginTime;
                        }
                    }
                    break;
            }
        }

        public void ForeEnd()
        {
            // Runs the rest of the timeline in a single Progress call; the alpha applied during
            // that call reflects the elapse before the step.
            float dt = EndTime - _elapse;
            if (dt > 0f)
            {
                Progress(dt);
            }
        }

        public void SetText(string text)
        {
            _text.richText = true;
            _text.text = text;
        }

        public float Progress(float deltaTime)
        {
            // Both the alpha and the returned fraction use the elapse from before this step, so a
            // caller sees 1 only on the tick after elapse reached EndTime.
            OnProgress(deltaTime);
            float progress = _elapse / EndTime;
            // Only the hold phase pauses while a screen transition runs; fading in and fading out
            // keep advancing.
            bool inShowMessage = progress >= _fadeInDuration / EndTime && progress <= FadeOutBeginTime / EndTime;
            if (!(ScreenTransition.IsTransitioning && inShowMessage))
            {
                _elapse += deltaTime;
            }
            return progress;
        }

        protected Color AdjustAlphaAlongElapseTime(Color color)
        {
            if (_elapse < _fadeInDuration)
            {
                color.a = LerpClamped(0f, 1f, _elapse / _fadeInDuration);
            }
            else
            if (_elapse >= FadeOutBeginTime)
            {
                color.a = LerpClamped(1f, 0f, (_elapse - FadeOutBeginTime) / (FadeOutEndTime - FadeOutBeginTime));
            }
            else
            if (_elapse <= Mathf.Epsilon)
            {
                // Reached only at time zero with no fade-in, because a fade-in of 0 makes the
                // first test false and FadeOutBeginTime is at least 0.01, so such a line starts
                // invisible.
                color.a = 0f;
            }
            else
            {
                color.a = 1f;
            }

            return color;
        }

        protected float AdjustAlphaAlongElapseTime(float alpha)
        {
            if (_elapse < _fadeInDuration)
            {
                alpha = LerpClamped(0f, 1f, _elapse / _fadeInDuration);
            }
            else
            if (_elapse >= FadeOutBeginTime)
            {
                alpha = LerpClamped(1f, 0f, (_elapse - FadeOutBeginTime) / (FadeOutEndTime - FadeOutBeginTime));
            }
            else
            if (_elapse <= Mathf.Epsilon)
            {
                alpha = 0f;
            }
            else
            {
                alpha = 1f;
            }

            return alpha;
        }

        protected virtual void OnProgress(float deltaTime)
        {
            _canvasGroup.alpha = AdjustAlphaAlongElapseTime(_canvasGroup.alpha);
        }

        public virtual void ResetAll()
        {
            // Progress(0) reapplies alpha at time zero, which gives 0 in every branch, so a pooled
            // line starts hidden.
            _elapse = 0f;
            Progress(0f);
        }

        /// <summary>
        /// Clamping t to 0..1 makes an elapse past the end of a phase hold that phase's end value.
        /// </summary>
        private float LerpClamped(float a, float b, float t) => a + (b - a) * Mathf.Clamp01(t);

    }
}
