/*
 * Drives a progression-type kneading machine. It takes kneader stats from the content database,
 * splits the total duration into a fixed number of steps, and reports progress two ways: as a
 * stepped value and as progress inside the current step. When a craft starts, it asks a real-time
 * progression module for a duration of step time × step count ÷ working speed. Each state change
 * sets the interaction tooltip and clears any pending gas-flush trigger. TriggerFlushGas fires
 * that trigger only when progress is away from a step boundary.
 */
using System.Collections;
using NaughtyAttributes;
using TalviNex.Core.ContentDatabase;
using TalviNex.Core.ContentDatabase.Workbench;
using TalviNex.Manufacture.Module.Progression;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.Localization;

namespace TalviNex.Manufacture
{
    public class KneaderMachine : ManufactureMachine, IMaxCraftingQuantity, IWorkingSpeed
    {
        /// <summary>
        /// Animator parameter IDs are stored as ints. A value of 0 disables the matching call in
        /// ResetTriggerFlushGas, TriggerFlushGas and OnProgressChanged.
        /// </summary>
        [Header("애니메이터 모듈")]
        [UnityEngine.SerializeField, Label("(Trigger) 가스 분출 트리거")]
        private int AnimatorParameter_flushGasTrigger;

        [UnityEngine.SerializeField, Label("(Float) 스텝 단위 진행도")]
        private int AnimatorParameter_stepRangedNormalizedProgress;

        [Header("텍스트")]
        [SerializeField]
        private LocalizedString _interactionTooltipString_Use;
        [SerializeField]
        private LocalizedString _interactionTooltipString_Pump;
        [SerializeField]
        private LocalizedString _interactionTooltipString_TakeOut;
        [SerializeField]
        private LocalizedString _progressBarOverlayString_Complete;

        [Foldout("이벤트")]
        [SerializeField]
        private UnityEvent<int> _onInitializeSteps;
        [Foldout("이벤트")]
        [SerializeField]
        private UnityEvent<float> _onSteppedProgressChanged;
        [Foldout("이벤트")]
        [SerializeField]
        private UnityEvent<LocalizedString> _onProgressTextChanged;

        public override string TypeID => "Kneader";
        public override string RecipeSelectEventName => "Kneading";

        [field: InfoBox("가구로 등록하게 되면 콘텐츠 데이터베이스에서 스탯을 설정할 수 있게 됩니다.\n인스펙터의 수치는 데이터를 가져오는 데 실패한 경우 기본값이 됩니다.", EInfoBoxType.Warning)]
        [field: Header("스탯")]
        [field: SerializeField]
        [field: Label("최대 가공 개수")]
        public int MaxCraftingQuantity { get; set; }

        [field: UnityEngine.SerializeField]
        [field: Label("작업 속도")]
        public float WorkingSpeed { get; set; }

        public float AnimationSpeed => WorkingSpeed;

        /// <summary>
        /// Seconds per step times step count. With the defaults 5 and 5 this is 25 seconds, before
        /// working speed is applied in OnStartCraft.
        /// </summary>
        public float EstimatingSeconds => StepPerSecond * TotalSteps;

        [field: UnityEngine.SerializeField]
        [field: UnityEngine.Serialization.FormerlySerializedAs("_stepPerSecond")]
        [field: Label("스텝 당 소요 시간 (초)")]
        [field: MinValue(0.01f)]
        public float StepPerSecond { get; set; } = 5f;

        [field: UnityEngine.SerializeField]
        [field: UnityEngine.Serialization.FormerlySerializedAs("_totalSteps")]
        [field: Label("스텝 개수")]
        [field: MinValue(1)]
        public int TotalSteps { get; set; } = 5;

        protected override void Awake()
        {
            base.Awake();

            // Without a PropObject, base.Awake has already run Initialize, but FetchStatsData
            // stopped early, so this reports the inspector value. With a PropObject, Initialize
            // waits for placement, and ApplyStatsData later reports the database value again.
            _onInitializeSteps?.Invoke(TotalSteps);
        }

        protected override void ApplyStatsData(WorkbenchStatsData statsData)
        {
            // Any other stats type is ignored, and the inspector values stay in place.
            if (statsData is not KneaderWorkbenchStatsData kneaderStats)
            {
                return;
            }

            MaxCraftingQuantity = kneaderStats.MaxCraftingQuantity;
            WorkingSpeed = kneaderStats.WorkingSpeed;
            StepPerSecond = kneaderStats.StepPerSecond;
            TotalSteps = kneaderStats.TotalSteps;

            // Sent again because TotalSteps may differ from the value sent in Awake.
            _onInitializeSteps?.Invoke(TotalSteps);
        }

        /// <summary>
        /// The body has no yield other than yield break, so it runs entirely on the first step of
        /// the coroutine started by OnCraftRecipeSelected.
        /// </summary>
        protected override IEnumerator OnStartCraft()
        {
            if (!ProgressionModule)
            {
                Debug.LogError("[KneaderMachine] 진행도 모듈이 설정 되지 않았습니다.", this.gameObject);
                yield break;
            }

            if (ProgressionModule is not RealTimeProgressionModule raProgressionModule)
            {
                Debug.LogWarning($"[KneaderMachine] 진행도 모듈 '{ProgressionModule.GetType().Name}'은 사용할 수 없습니다.");
            }
            else if (WorkingSpeed > 0)
            {
                // The duration is divided by working speed: 25 estimated seconds at speed 2 gives
                // 12.5 seconds. Speeds of 0 or less go to the warning below instead of dividing by
                // zero.
                raProgressionModule.StartProgression(EstimatingSeconds * (1d / WorkingSpeed));
            }
            else
            {
                Debug.LogWarning("[KneaderMachine] 작업 속도가 0으로 설정되어 있습니다. 작업이 시작되지 않습니다.");
            }
        }

        protected override void OnStateChanged(ManufactureProgressionState state, bool initialization)
        {
            base.OnStateChanged(state, initialization);

            InteractorModule.IsInteractable = true;

            // Clears a gas-flush trigger that was set but not yet consumed by the Animator, so it
            // does not fire after the state has changed.
            ResetTriggerFlushGas();

            switch (state)
            {
                case ManufactureProgressionState.Idle:
                    {
                        InteractorModule.TooltipString = _interactionTooltipString_Use;
                        break;
                    }
                case ManufactureProgressionState.Working:
                    {
                        InteractorModule.TooltipString = _interactionTooltipString_Pump;
                        break;
                    }
                case ManufactureProgressionState.Finished:
                    {
                        InteractorModule.TooltipString = _interactionTooltipString_TakeOut;
                        // Only Finished replaces the progress text; other states leave the last
                        // text in place.
                        _onProgressTextChanged?.Invoke(_progressBarOverlayString_Complete);
                        break;
                    }
            }
        }

        protected override void OnProgressChanged(double normalizedProgress, bool initialization)
        {
            // The stepped value falls back to the last completed step: progress 0.47 with 5 steps
            // gives floor(2.35) / 5 = 0.4.
            _onSteppedProgressChanged?.Invoke(Mathf.Floor((float)normalizedProgress * (float)TotalSteps) / (float)TotalSteps);

            AnimatorModule.SetProgress((float)normalizedProgress);

            if (AnimatorParameter_stepRangedNormalizedProgress != 0)
            {
                // Progress inside the current step, from 0 to just under 1: 0.47 × 5 = 2.35 gives
                // 0.35.
                AnimatorModule.SetFloat(AnimatorParameter_stepRangedNormalizedProgress, (float)(normalizedProgress * TotalSteps % 1d));
            }
        }

        public void ResetTriggerFlushGas()
        {
            if (AnimatorParameter_flushGasTrigger == 0)
            {
                return;
            }

            AnimatorModule.ResetTrigger(AnimatorParameter_flushGasTrigger);
        }

        public void TriggerFlushGas()
        {
            if (AnimatorParameter_flushGasTrigger == 0)
            {
                return;
            }

            // Skips the trigger during the first tenth of a step, including exactly at a step
            // boundary. Progress 0.41 with 5 steps gives 2.05, fraction 0.05, so nothing fires;
            // 0.5 gives 2.5 and fires.
            if (Progress * TotalSteps % 1d < 0.1)
            {
                return;
            }

            AnimatorModule.SetTrigger(AnimatorParameter_flushGasTrigger);
        }
    }
}
