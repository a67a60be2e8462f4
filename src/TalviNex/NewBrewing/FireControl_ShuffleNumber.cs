/*
 * Shuffle-number interrupter for the fire-control phase. BeforeStart tints the section labels dark
 * red and shakes them and the gauge, waiting only for the color tween. Start kills those shakes
 * and replaces the handler's section values with a random arrangement in which no value sits at
 * its own 1-based position. Update adds up elapsed time, and IsFinished turns true once it reaches
 * InvincibleTime. End fades the labels back. Cleanup renumbers them 1..n and restores their color.
 */
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using TalviNex.Core.ContentDatabase.Brewing.Data;
using UnityEngine;

namespace TalviNex.NewBrewing
{
    internal class FireControl_ShuffleNumber : BrewingInterrupter<FireControlPhaseProcessor, Core.ContentDatabase.Brewing.Data.BrewingPhase.FireControlPhaseData, Core.ContentDatabase.Brewing.Data.GoalData.FireControlPhaseGoalData>
    {
        private static readonly Color HEATED_COLOR = new Color(160 / 255f, 60 / 255f, 58 / 255f);
        
        public override float Weight
        {
            get
            {
                return _phaseData.DifficultyDependent.TryGetValue(_difficulty, out var data)
                    ? data.ChangeNumber_InterrupterWeight
                    : 0;
            }
        }

        public override float InvincibleTime
        {
            get
            {
                return _phaseData.DifficultyDependent.TryGetValue(_difficulty, out var data)
                    ? data.ChangeNumber_InvincibleTime
                    : 0;
            }
        }

        /// <summary>
        /// The length comes from the phase-wide ChangeNumber_Duration. The difficulty lookup only
        /// decides between that value and 0.
        /// </summary>
        private float _beforeStartEffectDuration
        {
            get
            {
                if (_phaseData.DifficultyDependent.TryGetValue(_difficulty, out var data))
                {
                    return _phaseData.ChangeNumber_Duration;
                }
                else
                {
                    return 0;
                }
            }
        }
        
        private Color _originalSectionNumberColor;
        private float _time;
        
        private readonly List<int> _completePermutationList = new ();
        
        public FireControl_ShuffleNumber(BrewingPhaseProcessor processor) : base(processor)
        {
        }

        public override IEnumerator BeforeStart()
        {
            Sequence sequence = DOTween.Sequence();

            _originalSectionNumberColor = _flowHandler.FireControl_SectionNumberLabels[0].color;
            foreach (var number in _flowHandler.FireControl_SectionNumberLabels)
            {
                sequence.Join(number.DOColor(HEATED_COLOR, _beforeStartEffectDuration));
                
                // The position is captured per label, so each completion callback restores its own
                // label's starting spot.
                var currentPosition = number.transform.position;
                
                // Each label shake is targeted at the gauge view rather than the label. The single
                // DOKill(false) on the gauge view in Start therefore stops every label shake
                // together with the gauge shake.
                number.transform.DOShakePosition(_beforeStartEffectDuration, 1, 32, 90, true, false)
                    .SetLoops(-1)
                    .SetTarget(_flowHandler.FireControl_GaugeUIView)
                    .SetEase(Ease.InQuint)
                    .OnComplete(() => number.transform.position = currentPosition);
            }

            _flowHandler.FireControl_GaugeUIView.transform
                .DOShakePosition(_beforeStartEffectDuration, 1, 32, 90, true, false)
                .SetLoops(-1)
                .SetTarget(_flowHandler.FireControl_GaugeUIView)
                .SetEase(Ease.InQuint);
            
            // Only the color sequence is awaited; the endless shakes keep running until Start
            // kills them.
            yield return sequence.WaitForCompletion();
        }

        public override IEnumerator Start()
        {
            _flowHandler.FireControl_GaugeUIView.DOKill(false);
            // The handler receives the reused _completePermutationList field itself, so a later
            // call to GetCompletePermutation clears and refills the list it holds.
            _flowHandler.FireControl_SectionNumberValues = GetCompletePermutation(_flowHandler.FireControl_SectionNumberValues);
            
            yield break;
        }

        public override void Update()
        {
            _time += UnityEngine.Time.deltaTime;
        }

        public override IEnumerator End()
        {
            Sequence sequence = DOTween.Sequence();
            
            foreach (var label in _flowHandler.FireControl_SectionNumberLabels)
            {
                sequence.Join(label.DOColor(_originalSectionNumberColor, 0.5f));
            }
            
            yield return sequence.WaitForCompletion();
        }

        public override void Cleanup()
        {
            _flowHandler.FireControl_GaugeUIView.DOKill(false);
            _processor.AdditionalCursorSpeed = 0f;
            
            var index = 1;
            foreach (var label in _flowHandler.FireControl_SectionNumberLabels)
            {
                // Labels are renumbered 1..n in list order, whatever the shuffled values were.
                label.text = index.ToString();
                label.color = _originalSectionNumberColor;
                index++;
            }
        }

        /// <summary>
        /// InvincibleTime doubles as the effect's length. If the difficulty has no table entry it
        /// is 0, and the interrupter reports finished on its first check.
        /// </summary>
        public override bool IsFinished() => _time >= InvincibleTime;

        /// <summary>
        /// Builds the list position by position. For index i it picks a random value that is not i
        /// + 1 and not already used; if no value qualifies, it starts over. Example with [1,2,3]:
        /// it picks 2 for index 0 and 1 for index 1, then index 2 only has 3 left, which equals its
        /// position, so it restarts. Results that finish are [2,3,1] or [3,1,2].
        /// </summary>
        private List<int> GetCompletePermutation(List<int> sectionValueList)
        {
            _completePermutationList.Clear();
            
            for (int i = 0; i < sectionValueList.Count; i++)
            {
                if (GetRandomValueExceptSelfIndexValueAndCompletedValue(i, out var value))
                {
                    _completePermutationList.Add(value);
                }
                else
                {
                    _completePermutationList.Clear();
                    // Setting i to -1 makes the loop's i++ restart at index 0 with an empty list.
                    i = -1;
                }
            }
            
            return _completePermutationList;

            bool GetRandomValueExceptSelfIndexValueAndCompletedValue(int index, out int value)
            {
                var exceptList = sectionValueList.FindAll(x => x != index + 1 && !_completePermutationList.Contains(x));
                if (exceptList.Count > 0)
                {
                    value = exceptList.RandomElement();
                    return true;
                }

                value = 0;
                return false;
            }
        }
    }
}
