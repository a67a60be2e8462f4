/*
 * Drives a circular hold gauge for one Holdable. SetupHoldable subscribes to the holdable's start
 * and stage-success events and spawns one step marker per stage under the gauge background, each
 * rotated to that stage's share of a full turn. Update copies Progress into the progress fill
 * every frame. The start handler resets both fills, and each stage success raises the success fill
 * to the reached stage's ratio and plays a one-shot effect. ReleaseHoldable removes the listeners
 * and destroys the markers; it runs before a new holdable is bound and on destroy, so markers from
 * an earlier holdable do not pile up.
 */
using System.Collections;
using System.Collections.Generic;
using TriInspector;
using UnityEngine;
using UnityEngine.UI;

namespace TalviNex.UI.EntityIndication.ViewModels.Indicators
{
    public class HoldingIndicatorUIViewModel : TalviNex.UI.Core.UVMP.UIViewModel
    {
        /// <summary>
        /// 상호작용했을 때 산출되는 Holdable 클래스를 기반으로 할 때만 사용
        /// </summary>
        public Holdable Holdable { get; private set; }

        [field: Required]
        [field: SerializeField]
        public Image ProgressGaugeView { get; private set; }

        [field: Required]
        [field: SerializeField]
        public Image SuccessGaugeView { get; private set; }

        [field: Required]
        [field: SerializeField]
        public GameObject GaugeStepPrefab { get; private set; }
        
        [field: Required]
        [field: SerializeField]
        public GameObject GaugeBackgroundView { get; private set; }

        [field: Required] 
        [field: SerializeField]
        public Animator FxAnimatorView { get; private set; }
        
        /// <summary>
        /// Step markers spawned for the current holdable. The list is created on first use, and
        /// ReleaseHoldable empties it but keeps the list itself.
        /// </summary>
        private List<GameObject> _steps;
        
        protected override void BindViews()
        {
            
        }

        protected override void UnbindViews()
        {
            
        }

        internal void SetupHoldable(Holdable holdable)
        {
            // Rebinding first detaches the previous holdable's listeners and markers, so passing
            // null simply clears the indicator.
            if (Holdable)
            {
                ReleaseHoldable();
            }
            Holdable = holdable;
            if (!Holdable)
            {
                return;
            }

            Holdable.OnHoldingStart.AddListener(Holdable_HoldingStarted);
            Holdable.OnHoldingStageSuccess.AddListener(Holdable_HoldingStageReached);
            if (Holdable.TotalStage > 0)
            {
                _steps ??= new List<GameObject>();
                for (int i = 0; i < Holdable.TotalStage; i++)
                {
                    GameObject successGaugeObject = Object.Instantiate(GaugeStepPrefab, GaugeBackgroundView.transform);
                    // Each marker is rotated clockwise by ratio × 360 degrees; for example, a
                    // ratio of 0.25 gives a Z rotation of -90. DurationsRatiosPerStage must hold
                    // at least TotalStage entries.
                    successGaugeObject.transform.rotation = Quaternion.Euler(0, 0, -(360 * Holdable.DurationsRatiosPerStage[i]));
                    _steps.Add(successGaugeObject);
                }
            }
        }

        void Holdable_HoldingStarted()
        {
            // Both fills are reset from the holdable at the start of each hold, so the success
            // fill begins at ResetPoint rather than where the previous hold left it.
            ProgressGaugeView.fillAmount = Holdable.Progress;
            SuccessGaugeView.fillAmount = Holdable.ResetPoint;
        }

        private void Holdable_HoldingStageReached(int reachedStage)
        {
            // Stage numbers are read as 1-based and clamped into the ratio array. With three
            // ratios, stage 1 reads index 0 and stage 5 is clamped to index 2.
            reachedStage = Mathf.Clamp(reachedStage - 1, 0, Holdable.DurationsRatiosPerStage.Length - 1);
            SuccessGaugeView.fillAmount = Holdable.DurationsRatiosPerStage[reachedStage];

            // StartCoroutine cannot run on an inactive object, so in that case the effect is just
            // kept hidden.
            if (gameObject.activeInHierarchy)
            {
                StartCoroutine(FxRoutine());
            }
            else
            {
                FxAnimatorView.gameObject.SetActive(false);
            }
        }
        private IEnumerator FxRoutine()
        {
            FxAnimatorView.gameObject.SetActive(true);
            // Waiting one frame after activation lets the animator enter its state, so the length
            // read next belongs to the state it is now playing.
            yield return null;
            float length = FxAnimatorView.GetCurrentAnimatorStateInfo(0).length;
            yield return new WaitForSeconds(length);
            FxAnimatorView.gameObject.SetActive(false);
        }

        void Update()
        {
            if (Holdable)
            {
                ProgressGaugeView.fillAmount = Holdable.Progress;
            }
        }

        protected override void OnDisable()
        {
            base.OnDisable();

            // Deactivation stops this object's coroutines, so the effect is hidden here rather
            // than left to FxRoutine's last step.
            FxAnimatorView.gameObject.SetActive(false);
        }
        private void OnDestroy()
        {
            ReleaseHoldable();
        }

        internal void ReleaseHoldable()
        {
            if (Holdable)
            {
                Holdable.OnHoldingStart.RemoveListener(Holdable_HoldingStarted);
                Holdable.OnHoldingStageSuccess.RemoveListener(Holdable_HoldingStageReached);
            }
            // Markers that were already destroyed fail the Unity null check and are skipped.
            // Clearing the list lets the next SetupHoldable start from zero markers.
            if (_steps is not null)
            {
                foreach (var obj in _steps)
                {
                    if (obj)
                    {
                        Destroy(obj);
                    }
                }
                _steps.Clear();
            }
        }
    }
}
