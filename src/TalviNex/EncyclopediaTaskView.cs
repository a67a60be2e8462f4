/*
 * Draws one encyclopedia task row: name, score over goal, tier character, an update marker and a
 * two-layer progress gauge whose width and color follow progress. SetUp first paints the gauge at
 * the value saved in the encyclopedia data on the last showing. It then either queues a
 * GaugeAnimation on the shared SequentialActionPlayer or, when nothing grew or all pages are
 * forced visible, snaps to the new value through OnSkip. Finally it writes the new progress back,
 * so the next SetUp starts from it.
 */
using System.Collections;
using System.Collections.Generic;
using Coffee.UIExtensions;
using Coffee.UIEffects;
using DG.Tweening.Plugins.Options;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;
using TMPro;

namespace TalviNex
{
    public class EncyclopediaTaskView: MonoBehaviour
    {
        /// <summary>
        /// When true, the shown score never exceeds the goal; e.g. score 130 with goal 100 reads
        /// 100 over 100.
        /// </summary>
        [SerializeField] bool _isClampingCurrentTaskScore = true;
        [SerializeField] string _taskNameFormat = "{0}";

        [SerializeField, Header("References")]
        TextMeshProUGUI _taskNameText;
        [SerializeField]
        RectTransform _gaugeArea;
        [SerializeField]
        Image _scoreGaugeImage;
        [SerializeField]
        Image _scoreInnerGaugeImage;
        [SerializeField]
        BothLabelWithSeparator _scoreText;
        [SerializeField]
        TextMeshProUGUI _taskTierText;
        [SerializeField]
        GameObject _updateIndicator;
        [SerializeField]
        UIParticle _particle;
        [SerializeField]
        UIShiny _gaugeShiny;

        [SerializeField, Header("Animation Settings")]
        float _time = 0.64f;
        [SerializeField]
        float _delay;
        [SerializeField]
        Ease _innerGaugeEase = Ease.OutExpo;
        [SerializeField]
        Ease _gaugeEase = Ease.InExpo;

        /// <summary>
        /// GetColor indexes these arrays with 0 to 4, so each needs at least five entries.
        /// </summary>
        [SerializeField]
        Color[] _innerColors;
        [SerializeField]
        Color[] _colors;

        public void SetUp(EncyclopediaInfo info, Task task, SequentialActionPlayer actionPlayer, bool forceVisibleAllPages)
        {
            // An empty localized name is shown as the literal text null inside the format.
            _taskNameText.text = string.Format(_taskNameFormat, task.LocalizedName.IsEmpty ? "null" : task.LocalizedName.GetLocalizedString());
            _scoreText.SetBoth((_isClampingCurrentTaskScore ? Mathf.Min(task.Score, task.GoalScore) : task.Score).ToString(), task.GoalScore.ToString());
            _taskTierText.text = info.Container.GetTierCharacter(task.CurrentTier);
            bool isUpdated = Encyclopedia.CheckTaskDirty(info.DataIdentifier, task);
            _updateIndicator.gameObject.SetActive(isUpdated);
            EncyclopediaData model = Encyclopedia.GetData(info.DataIdentifier);
            
            // Value saved by the previous SetUp; the gauge is drawn there first so any animation
            // grows from it.
            float previousValue = model.TaskGauges[task];
            float progress = task.GetProgress(info.Container.NumberOfTiers);
            
            SetGaugeAmount(previousValue);
            var action = new GaugeAnimation(this, previousValue, progress);
            
            // Only growth is animated; equal or lower progress, or forced-visible pages, jump
            // straight to the target.
            if (forceVisibleAllPages == false && progress > previousValue)
            {
                actionPlayer.Add(action, 2);
            }
            else
            {
                action.OnSkip();
            }

            // Saved after the comparison above, which needed the old value.
            model.TaskGauges[task] = progress;
        }
        
        void SetGaugeAmount(float value)
        {
            var scoreGaugeTransform = _scoreGaugeImage.rectTransform;
            var scoreInnerGaugeTransform = _scoreInnerGaugeImage.rectTransform;

            // Width is the gauge area's width times value, with height kept; e.g. an area of 200
            // and value 0.25 give 50. Both bars get the same size, so at rest they match.
            var scale = new Vector2(_gaugeArea.rect.width, scoreGaugeTransform.sizeDelta.y);
            scale.x *= value;

            scoreGaugeTransform.sizeDelta = scale;
            scoreInnerGaugeTransform.sizeDelta = scale;

            _scoreInnerGaugeImage.color = GetColor(_innerColors, value);
            _scoreGaugeImage.color = GetColor(_colors, value);
        }
        
        /// <summary>
        /// Picks one of five bands as floor(value * 4) clamped to 0..4; e.g. 0.6 gives 2, 1.0 and
        /// above give 4, negatives give 0.
        /// </summary>
        static Color GetColor(IReadOnlyList<Color> colors, float value) => colors[Mathf.Clamp(Mathf.FloorToInt(value * 4), 0, 4)];
        
        /// <summary>
        /// One queued gauge update from a saved value to a target; it passes itself as the tween
        /// target so OnSkip can kill what it built.
        /// </summary>
        readonly struct GaugeAnimation : ISequentialAction
        {
            readonly EncyclopediaTaskView _view;
            readonly float _previousValue;
            readonly float _targetValue;

            public GaugeAnimation(EncyclopediaTaskView view, float previousValue, float targetValue)
            {
                _view = view;
                _previousValue = previousValue;
                _targetValue = targetValue;
            }
            
            public IEnumerator OnExecute(int index)
            {
                var scoreGaugeTransform = _view._scoreGaugeImage.rectTransform;
                var scoreInnerGaugeTransform = _view._scoreInnerGaugeImage.rectTransform;
                
                var scale = new Vector2(_view._gaugeArea.rect.width, scoreGaugeTransform.sizeDelta.y);
                scale.x *= _targetValue;

                // Animates only when the target is wider than the outer bar is now; otherwise
                // everything snaps.
                if (scale.x > scoreGaugeTransform.sizeDelta.x)
                {
                    var scoreParticleTransform = _view._particle.rectTransform;
                    
                    // Inner bar, particle, both colors and, after _delay, the outer bar run in
                    // parallel over _time. The whole sequence starts index * _time late,
                    // staggering queued rows; e.g. index 2 with 0.64 waits 1.28 seconds.
                    var sequence = DOTween.Sequence(this)
                        .Append(scoreInnerGaugeTransform.DOSizeDelta(scale, _view._time)
                            .SetEase(_view._innerGaugeEase)
                            .OnUpdate(_view._particle.Play))
                        .Join(scoreParticleTransform.DOAnchorPosX(scale.x - 0.5f, _view._time)
                            .SetEase(_view._innerGaugeEase))
                        .Join(_view._scoreInnerGaugeImage.DOColor(GetColor(_view._innerColors, _targetValue), _view._time)
                            .SetEase(_view._innerGaugeEase))
                        .Join(_view._scoreGaugeImage.DOColor(GetColor(_view._colors, _targetValue), _view._time)
                            .SetEase(_view._gaugeEase))
                        .Join(scoreGaugeTransform.DOSizeDelta(scale, _view._time)
                            .SetDelay(_view._delay)
                            .SetEase(_view._gaugeEase))
                        .OnStart(OnAnimationStart)
                        .OnComplete(OnAnimationComplete)
                        .SetDelay(index * _view._time);

                    yield return sequence.WaitForCompletion();
                }
                else
                {
                    OnSkip();
                }
            }

            /// <summary>
            /// Completes and kills any tween using this action as target, then sets the shine and
            /// the final size and colors.
            /// </summary>
            public void OnSkip()
            {
                DOTween.Kill(this, true);
                IfMaxRankShowShinyEffect();
                _view.SetGaugeAmount(_targetValue);
            }

            /// <summary>
            /// Runs when the delayed sequence starts: shows the inner bar, recolors both bars from
            /// their current widths and puts the particle at the outer bar's end, the gauge area's
            /// x plus its width.
            /// </summary>
            void OnAnimationStart()
            {
                IfMaxRankShowShinyEffect();
                
                var scoreGaugeTransform = _view._scoreGaugeImage.rectTransform;
                var scoreInnerGaugeTransform = _view._scoreInnerGaugeImage.rectTransform;
                var scoreParticleTransform = _view._particle.rectTransform;
                
                _view._scoreInnerGaugeImage.gameObject.SetActive(true);
                _view._scoreInnerGaugeImage.color = GetColor(_view._innerColors, scoreInnerGaugeTransform.sizeDelta.x / _view._gaugeArea.rect.width);
                _view._scoreGaugeImage.color = GetColor(_view._colors, scoreGaugeTransform.sizeDelta.x / _view._gaugeArea.rect.width);
                var position = scoreParticleTransform.anchoredPosition;
                position.x = _view._gaugeArea.anchoredPosition.x + scoreGaugeTransform.sizeDelta.x;
                scoreParticleTransform.anchoredPosition = position;
            }

            /// <summary>
            /// Hides the inner bar once the outer bar has caught up.
            /// </summary>
            void OnAnimationComplete()
            {
                _view._scoreInnerGaugeImage.gameObject.SetActive(false);
            }
            
            /// <summary>
            /// A target of 1 or more plays the shine; anything less stops it.
            /// </summary>
            void IfMaxRankShowShinyEffect()
            {
                if (_targetValue >= 1f)
                {
                    _view._gaugeShiny.Play(true);
                }
                else
                {
                    _view._gaugeShiny.Stop(true);
                }
            }
            
        }
    }
}
