/*
 * Heated-pot interrupter for the fire-control phase. Start tints the cursor and gauge reddish and
 * the section labels white over one second. Once the tint finishes, it adds the phase's cursor
 * sensitivity to the processor's cursor speed and shakes the gauge in an endless loop. Update adds
 * up elapsed time, and IsFinished turns true once that total reaches HeatedPot_Duration. End kills
 * the tweens, zeroes the extra speed and fades the colors back. Cleanup resets the state and
 * colors instantly. Weight and InvincibleTime fall back to 0 when the difficulty table has no
 * entry.
 */
using System.Collections;
using DG.Tweening;
using NaughtyAttributes;
using TalviNex.Core.ContentDatabase.Brewing.Data;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace TalviNex.NewBrewing
{
    internal class FireControl_HeatedPot : BrewingInterrupter<FireControlPhaseProcessor, Core.ContentDatabase.Brewing.Data.BrewingPhase.FireControlPhaseData, Core.ContentDatabase.Brewing.Data.GoalData.FireControlPhaseGoalData>
    {
        private const float HEATING_ANIMATION_TIME = 1f;
        
        public override float Weight
        {
            get
            {
                return _phaseData.DifficultyDependent.TryGetValue(_difficulty, out var data)
                    ? data.HeatedPot_InterrupterWeight
                    : 0;
            }
        }

        public override float InvincibleTime
        {
            get
            {
                return _phaseData.DifficultyDependent.TryGetValue(_difficulty, out var data)
                    ? data.HeatedPot_InvincibleTime
                    : 0;
            }
        }

        private float _time;
        
        private static readonly Color HEATED_COLOR = new Color(1, 0.7122642f, 0.7122642f);
        private static readonly Color NORMAL_COLOR = new Color(1, 1, 1);

        private Color _originalSectionNumberColor;
        
        public FireControl_HeatedPot(BrewingPhaseProcessor processor) : base(processor)
        {
        }

        public override IEnumerator Start()
        {
            Sequence sequence = DOTween.Sequence();
            
            sequence.Append(_flowHandler.FireControl_CursorUIView.DOColor(HEATED_COLOR, HEATING_ANIMATION_TIME));
            sequence.Join(_flowHandler.FireControl_GaugeUIView.DOColor(HEATED_COLOR, HEATING_ANIMATION_TIME));

            // The first label's color is saved before tinting and used to restore every label in
            // End and Cleanup. Labels that started with different colors therefore all return to
            // the first one's color.
            _originalSectionNumberColor = _flowHandler.FireControl_SectionNumberLabels[0].color;
            foreach (var label in _flowHandler.FireControl_SectionNumberLabels)
            {
                sequence.Join(label.DOColor(Color.white, HEATING_ANIMATION_TIME));
            }
            
            yield return sequence.WaitForCompletion();
            
            // The speed change waits until the tint sequence has completed, so the cursor only
            // becomes harder to control once the pot looks heated.
            _processor.AdditionalCursorSpeed = _phaseData.HeatedPot_CursorSensitivity;

            // Shake arguments are duration 1, strength 1, vibrato 32, randomness 90, snapping on
            // and fade-out off. SetLoops(-1) repeats it until it is killed. SetTarget on the gauge
            // view lets DOKill on that view stop it, even though the tween moves the view's
            // transform.
            _flowHandler.FireControl_GaugeUIView.transform
                .DOShakePosition(1, 1, 32, 90, true, false).SetLoops(-1)
                .SetTarget(_flowHandler.FireControl_GaugeUIView);
        }

        public override void Update()
        {
            _time += UnityEngine.Time.deltaTime;
        }

        public override IEnumerator End()
        {
            // Kills the looping shake and any color tweens on these views before the fade-back
            // sequence starts, so no older tween overrides the new colors.
            _flowHandler.FireControl_GaugeUIView.DOKill(false);
            _flowHandler.FireControl_CursorUIView.DOKill(false);
            _processor.AdditionalCursorSpeed = 0f;
            
            Sequence sequence = DOTween.Sequence();
            
            sequence.Append(_flowHandler.FireControl_CursorUIView.DOColor(Color.white, HEATING_ANIMATION_TIME));
            sequence.Join(_flowHandler.FireControl_GaugeUIView.DOColor(NORMAL_COLOR, HEATING_ANIMATION_TIME));
            
            foreach (var label in _flowHandler.FireControl_SectionNumberLabels)
            {
                sequence.Join(label.DOColor(_originalSectionNumberColor, HEATING_ANIMATION_TIME));
            }
            
            yield return sequence.WaitForCompletion();
        }

        public override void Cleanup()
        {
            _flowHandler.FireControl_GaugeUIView.DOKill(false);
            _processor.AdditionalCursorSpeed = 0f;
            
            // Colors are set directly rather than tweened, so the views are back to normal the
            // moment Cleanup returns.
            _flowHandler.FireControl_CursorUIView.color = NORMAL_COLOR;
            _flowHandler.FireControl_GaugeUIView.color = NORMAL_COLOR;
            foreach (var label in _flowHandler.FireControl_SectionNumberLabels)
            {
                label.color = _originalSectionNumberColor;
            }
        }

        public override bool IsFinished() => _time >= _phaseData.HeatedPot_Duration;
    }
}
