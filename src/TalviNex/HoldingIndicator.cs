/*
 * Draws a Holdable's progress as radial image fills and shows or hides them through its events.
 * Show sets the progress fill from Progress and the success fill from ResetPoint, and Update keeps
 * the progress fill in step. A stage success moves the success fill to that stage's end ratio and
 * plays a one-shot effect. Ended, completed and failure events hide the indicator.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Serialization;
using UnityEngine.UI;

namespace TalviNex
{
    public class HoldingIndicator : MonoBehaviour
    {
        [SerializeField] private GameObject _indicatorObject;
        [FormerlySerializedAs("_indicatorGauge")] [SerializeField] private Image _progressGauge;
        [SerializeField] private Image _successGauge;
        [SerializeField] private GameObject _gaugeBackground;
        [SerializeField] private GameObject _partition;
        [SerializeField] private Animator _fx;
        
        [FormerlySerializedAs("holdable")]
        [Space]
        [SerializeField] Holdable _holdable;

        /// <summary>
        /// For multi-stage holds, one partition is spawned per stage and turned clockwise by ratio
        /// × 360 degrees around z, e.g. a ratio of 0.5 gives -180; the last ratio of 1 gives -360,
        /// which lands on the starting position.
        /// </summary>
        private void Awake()
        {
            if(_holdable != null)
            {
                if (_holdable.TotalStage <= 1)
                    return;

                for (var i = 0; i < _holdable.TotalStage; i++)
                {
                    var partition = Instantiate(_partition, _gaugeBackground.transform);
                    partition.transform.rotation = Quaternion.Euler(0, 0, -(360 * _holdable.DurationsRatiosPerStage[i]));
                }
            }
        }

        /// <summary>
        /// Listeners are added here and removed in OnDisable, so a disabled indicator gets no
        /// events and re-enabling it adds no duplicates.
        /// </summary>
        private void OnEnable()
        {
            if (_holdable)
            {
                _holdable.OnHoldingStart.AddListener(Show);
                _holdable.OnHoldingStageSuccess.AddListener(PlaySuccessFx);
                _holdable.OnHoldingEnded.AddListener(Hide);
                _holdable.OnHoldingCompleted.AddListener(Hide);
                _holdable.OnHoldingFailure.AddListener(Hide);
            }
        }

        private void OnDisable()
        {
            if (_holdable)
            {
                _holdable.OnHoldingStart.RemoveListener(Show);
                _holdable.OnHoldingStageSuccess.RemoveListener(PlaySuccessFx);
                _holdable.OnHoldingEnded.RemoveListener(Hide);
                _holdable.OnHoldingCompleted.RemoveListener(Hide);
                _holdable.OnHoldingFailure.RemoveListener(Hide);
            }
        }

        private void Show()
        {
            _indicatorObject.SetActive(true);
            _progressGauge.fillAmount = _holdable.Progress;
            _successGauge.fillAmount = _holdable.ResetPoint;
        }

        private void PlaySuccessFx(int reachedStage)
        {
            // reachedStage counts from 1, hence the -1, so stage 1 fills to the first ratio.
            _successGauge.fillAmount = _holdable.DurationsRatiosPerStage[reachedStage - 1];
            
            StartCoroutine(PlayFx());
        }

        /// <summary>
        /// Waits one frame so the Animator has entered its state before reading the layer 0 state
        /// length, then hides the effect after that many seconds.
        /// </summary>
        private IEnumerator PlayFx()
        {
            _fx.gameObject.SetActive(true);
            
            yield return null;
            var time = _fx.GetCurrentAnimatorStateInfo(0).length;
            yield return new WaitForSeconds(time);
            
            _fx.gameObject.SetActive(false);
        }

        private void Hide()
        {
            _indicatorObject.SetActive(false);
        }

        private void Update()
        {
            // Progress is already in the 0 to 1 range that fillAmount uses, so it is copied
            // directly while the gauge is active and enabled.
            if (_progressGauge.isActiveAndEnabled)
            {
                _progressGauge.fillAmount = _holdable.Progress;
            }
        }
    }

}
