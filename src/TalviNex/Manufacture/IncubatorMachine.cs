/*
 * Runs an incubator workbench that repeats one recipe a set number of times, over game time or
 * real time, and lets the player collect output while it runs. OnStartCraft fixes the per-run
 * bonuses and starts the progression module. The counts of finished repeats, produced items and
 * stored items all come from the module's elapsed time or progress. Interacting either hands out
 * stored items or opens a dialog built from a fresh state snapshot. A cancel event, or a finished
 * run that has been fully emptied, resets the run, and the per-run fields are written in
 * OnAfterSaveModules and read back in OnAfterLoadModules.
 */
using System.Collections;
using Opsive.Shared.Events;
using Opsive.UltimateInventorySystem.Core;
using Opsive.UltimateInventorySystem.Crafting;
using TalviNex.Core;
using TalviNex.Core.ContentDatabase;
using TalviNex.Core.ContentDatabase.Workbench;
using TalviNex.Manufacture.Module;
using TalviNex.Manufacture.Module.Progression;
using TalviNex.Save;
using TalviNex.Time;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.Serialization;
using NaughtyAttributes;

namespace TalviNex.Manufacture
{
    // 복제대
    public class IncubatorMachine : ManufactureMachine
    {
        /// <summary>
        /// Serialized copy of the per-run fields; OnAfterSaveModules writes it under SaveKey and
        /// OnAfterLoadModules copies every field back.
        /// </summary>
        [System.Serializable]
        public class SaveData
        {
            // remainingTime은 저장하지 않는다. 왜냐? => 저장 직후의 RemainingTime값과 실제 저장된 RemainingTime값의 차이가 있었던 부분 수정하기 어려움..
            public int TakenItemCount;
            public bool WasTracking;
            public int AdditionalOutputAmount;
            public GameTime EstimateTimeOffset;
        }

        /// <summary>
        /// Animator trigger fired on cancel; a value of 0 counts as unset, so
        /// TriggerCancelOperationPerformed and ResetCancelOperationPerformedTrigger then do
        /// nothing.
        /// </summary>
        [Header("추가 애니메이션 설정")]
        [SerializeField, Label("(Trigger) 가공 취소 처리 파라미터")]
        private int AnimatorParameter_cancelOperationPerformed;
        
        [Foldout("이벤트"), SerializeField, Label("가공 진행 오버레이 텍스트가 변경 됐을 때")]
        private UnityEvent<string> _progressOverlayTextChanged;
        /// <summary>
        /// Raised by BroadcastProducedItemStateChanged with the recipe output, the stored count and
        /// null as the third value.
        /// </summary>
        [Foldout("이벤트"), SerializeField, Label("가공 출력물의 수량이 변화했을 때 (ItemSlotUIView 훅)")]
        private UnityEvent<ItemDefinition, int?, int?> _onProducedItemStateChanged;
        /// <summary>
        /// Receives true while StoredProducedItemCount is above zero.
        /// </summary>
        [Foldout("이벤트"), SerializeField, Label("가공 출력물의 수량 표시 여부가 변화했을 때")]
        private UnityEvent<bool> _onProducedItemVisibilityChanged;
        /// <summary>
        /// Receives the recipe ingredient's icon on each state change while a craft is active.
        /// </summary>
        [Foldout("이벤트"), SerializeField, Label("레시피 재료 스프라이트가 바뀌었을 때")]
        private UnityEvent<Sprite> _onIngredientSpriteChanged;
        
        /// <summary>
        /// Items already handed out during this run; StoredProducedItemCount subtracts it from
        /// ProducedItemCount, and OnStartCraft resets it to 0.
        /// </summary>
        private int _takenItemCount;

        /// <summary>
        /// Set true when a run starts and false in FinalizeFinish; persisted as WasTracking.
        /// </summary>
        private bool _isTracking;
        
        /// <summary>
        /// Recipe-specific offset added to EstimateTime for each repeat; fixed at run start and
        /// zeroed in FinalizeFinish.
        /// </summary>
        private GameTime _estimateTimeOffset;
        /// <summary>
        /// Extra output per repeat, taken from the ingredient at run start and zeroed in
        /// FinalizeFinish.
        /// </summary>
        private int _additionalOutputAmount;
        private int _themeBonusMaterialReduction;

        public override string TypeID => "Incubator";
        public override string RecipeSelectEventName => "Incubating";
        /// <summary>
        /// OnEnable and OnDisable register and unregister OnCancelRequestReceived under this name,
        /// and OpenIncubatorDialog passes it on in IncubatorData.
        /// </summary>
        private string _cancelOperationEventName => "CancelIncubating";

        /// <summary>
        /// Inspector default for the duration of one repeat; ApplyStatsData overwrites it and
        /// OnValidate snaps it to the allowed values.
        /// </summary>
        [field: InfoBox("가구로 등록하게 되면 콘텐츠 데이터베이스에서 스탯을 설정할 수 있게 됩니다.\n인스펙터의 수치는 데이터를 가져오는 데 실패한 경우 기본값이 됩니다.", EInfoBoxType.Warning)] 
        [field: Header("스탯")]
        [field: SerializeField, Label("소요 시간")]
        [field: FormerlySerializedAs("_estimateTime")]
        public GameTime EstimateTime { get; set; }

        /// <summary>
        /// Number of repeats in one run; each repeat produces OutputAmount plus the per-run extra.
        /// </summary>
        [field: SerializeField, Label("반복 횟수")]
        [field: FormerlySerializedAs("_totalRepeatCount")]
        public int TotalRepeatCount { get; set; }
        
        /// <summary>
        /// Base ingredient count before IncubatorSpec applies the theme reduction.
        /// </summary>
        [field: SerializeField, Label("가공 재료 수량")]
        [field: FormerlySerializedAs("_requiredMaterialCount")]
        public int RequiredMaterialCount { get; set; }

        /// <summary>
        /// Copied into the spec for the theme reduction; ApplyStatsData leaves it untouched.
        /// </summary>
        [field: SerializeField, Label("테마 보너스 재료 감소량")]
        public int ThemeBonusMaterialReduction { get; set; }

        [field: SerializeField, Label("결과물 수량")]
        [field: FormerlySerializedAs("_outputAmount")]
        public int OutputAmount { get; set; }
        
        /// <summary>
        /// Duration of one repeat including the recipe offset, passed through ValidateEstimateTime
        /// so the sum also keeps the 10-minute minimum and 10-minute steps.
        /// </summary>
        public GameTime AdjustedEstimateTime
        {
            get
            {
                var result = EstimateTime + _estimateTimeOffset;
                result = ValidateEstimateTime(result);
                return result;
            }
        }

        /// <summary>
        /// Example: 3 repeats with OutputAmount 2 and an extra of 1 give 3 × 3 = 9 items.
        /// </summary>
        public int TotalProducibleItemCount => TotalRepeatCount * (OutputAmount + _additionalOutputAmount);
        
        /// <summary>
        /// Number of completed repeats, rounded down by the int cast.
        /// </summary>
        public int CurrentRepeatedCount
        {
            get
            {
                // Without a game-time module the count comes from normalized progress: Progress
                // 0.55 with 4 repeats gives (int)2.2 = 2.
                if (ProgressionModule is not GameTimeProgressionModule gameTimeModule)
                {
                    return (int)(Progress * TotalRepeatCount);
                }
                
                // With game time it divides elapsed time by one repeat: 25 minutes elapsed with
                // 10-minute repeats gives 2.
                var elapsedTime = gameTimeModule.GetElapsedTime().GetValueOrDefault();
                var oneRepeatTime = AdjustedEstimateTime.TotalMilliSeconds;
                return (int)(elapsedTime.TotalMilliSeconds / oneRepeatTime);
            }
        }

        /// <summary>
        /// Items produced so far, counting whole repeats only.
        /// </summary>
        public int ProducedItemCount => CurrentRepeatedCount * (OutputAmount + _additionalOutputAmount);
        /// <summary>
        /// Produced items not yet handed out, clamped at 0.
        /// </summary>
        public int StoredProducedItemCount => Mathf.Max(ProducedItemCount - _takenItemCount, 0);
        /// <summary>
        /// Builds a full snapshot so the spec gives the same theme-reduced count that the craft
        /// processor takes.
        /// </summary>
        public override int RequiredIngredientCount
        {
            get
            {
                var stateInfo = CreateCurrentStateInfo();
                return stateInfo.MachineSpec.CalculateFinalRequiredMaterialCount(stateInfo.CurrentRecipe);
            }
        }
        /// <summary>
        /// Whole-run duration in game milliseconds, e.g. 20-minute repeats × 3 = 3,600,000.
        /// </summary>
        public long TotalEstimateTimeInMilliseconds => AdjustedEstimateTime.TotalMilliSeconds * TotalRepeatCount;
        /// <summary>
        /// Whole-run duration scaled by TimeIncreaser.GameToReal; a real-time progression module is
        /// started with this value.
        /// </summary>
        public double EstimateTimeInSeconds => AdjustedEstimateTime.TotalMilliSeconds * TimeIncreaser.GameToReal * TotalRepeatCount;

        /// <summary>
        /// Snapshot of the current stats, recipe, state and timing, built fresh on each call for
        /// the dialog and for ingredient counts.
        /// </summary>
        private IncubatorStateInfo CreateCurrentStateInfo()
        {
            var machineSpec = new IncubatorSpec
            {
                EstimateTime = EstimateTime,
                RequiredMaterialCount = RequiredMaterialCount,
                ThemeBonusMaterialReduction = ThemeBonusMaterialReduction,
                OutputAmount = OutputAmount,
                AdditionalOutputAmount = _additionalOutputAmount,
                TotalRepeatCount = TotalRepeatCount
            };

            return new IncubatorStateInfo()
            {
                MachineSpec = machineSpec,
                State = State,
                CurrentRecipe = CrafterModule.CraftingRecipe,
                RemainingTime = GetRemainingTime(),
                CurrentRepeatedCount = CurrentRepeatedCount,
            };
        }

        private GameTime GetRemainingTime()
        {
            if (ProgressionModule is not GameTimeProgressionModule gameTimeModule)
            {
                // 실시간 모듈이라면 (현재 진행률 * 총 반복진행시간)을 계산해 남은 시간을 제공
                var remainingTimeInMilliseconds = TotalEstimateTimeInMilliseconds * (1.0 - Progress);
                // Example: a 3,600,000 ms run at Progress 0.25 leaves 2,700,000 ms.
                return GameTime.FromMilliseconds((long)remainingTimeInMilliseconds);
            }

            // Game-time modules report the remaining time directly; a missing value becomes the
            // default GameTime.
            return gameTimeModule.GetRemainingTime().GetValueOrDefault();
        }

        /// <summary>
        /// Stats from the content database replace the inspector values; data of any other type is
        /// ignored and the inspector values stay.
        /// </summary>
        protected override void ApplyStatsData(WorkbenchStatsData statsData)
        {
            if (statsData is not IncubatorWorkbenchStatsData data)
            {
                return;
            }
            
            EstimateTime = data.EstimateTime;
            TotalRepeatCount = data.TotalRepeatCount;
            RequiredMaterialCount = data.RequiredMaterialCount;
            OutputAmount = data.OutputAmount;
        }

        /// <summary>
        /// Clamps the inspector value while editing; AdjustedEstimateTime applies the same rule
        /// again at runtime.
        /// </summary>
        protected override void OnValidate()
        {
            base.OnValidate();
            EstimateTime = ValidateEstimateTime(EstimateTime);
        }

        /// <summary>
        /// Raises a time below 600,000 ms to exactly that, then rounds the Minutes value up to the
        /// next multiple of 10.
        /// </summary>
        private GameTime ValidateEstimateTime(GameTime estimateTime)
        {
            // 10분
            if (estimateTime.TotalMilliSeconds < 600000L)
            {
                Debug.LogWarning($"[{nameof(IncubatorMachine)}] '소요 시간'에는 10분 이하의 시간을 설정 할 수 없습니다.", this);
                estimateTime = new GameTime(600000L);
            }
            
            // 10분 단위로 맞추기
            var remainder = estimateTime.Minutes % 10;
            // Example: Minutes 25 gives remainder 5, so 5 × 60,000 ms is added, making it 30.
            if (remainder != 0)
            {
                Debug.LogWarning($"[{nameof(IncubatorMachine)}] '소요 시간'의 '분'항목은 10분 단위만 사용할 수 있습니다.", this);
                estimateTime += new GameTime((10 - remainder) * 60000L);
            }

            return estimateTime;
        }
        
        protected override void Awake()
        {
            base.Awake();
            
            SetCustomCraftProcessor();
        }

        /// <summary>
        /// Replaces the crafter's default ingredient handling: the processor takes the
        /// theme-reduced count itself and returns false to refuse the craft when too few are held.
        /// </summary>
        private void SetCustomCraftProcessor()
        {
            CrafterModule.SetCustomCraftProcessor(args =>
            {
                // 이 시점의 패널에서는 최신 상태로 가져오도록 지원하고 있지 않기에 수동으로 생성해 사용합니다.
                var stateInfo = CreateCurrentStateInfo();
                var requiredCount = stateInfo.MachineSpec.CalculateFinalRequiredMaterialCount(stateInfo.CurrentRecipe);
                var isEnoughIngredients = CrafterModule.TryTakeIngredientManually(requiredCount);
                if (!isEnoughIngredients)
                {
                    Debug.LogWarning($"[{nameof(IncubatorMachine)}] 재료가 부족하여 조합 동작을 처리하지 못했습니다, UI가 예외를 처리하지 못했을 가능성이 있습니다.");
                    return false;
                }
                
                return true;
            });
        }

        protected override void OnEnable()
        {
            base.OnEnable();
            
            EventHandler.RegisterEvent<string>(_cancelOperationEventName, OnCancelRequestReceived);
        }

        protected override void OnDisable()
        {
            base.OnDisable();
            
            EventHandler.UnregisterEvent<string>(_cancelOperationEventName, OnCancelRequestReceived);
        }

        /// <summary>
        /// Every incubator receives the cancel event, so only the one whose InstanceID matches
        /// reacts.
        /// </summary>
        private void OnCancelRequestReceived(string requesterID)
        {
            if (InstanceID != requesterID)
            {
                return;
            }

            Debug.Log($"[{nameof(IncubatorMachine)}] OnCancelRequestReceived 이벤트 수신 (수신자 : {requesterID})", gameObject);
            // Ends the run without handing out stored items, then plays the cancel trigger.
            FinalizeFinish();
            TriggerCancelOperationPerformed();
        }

        private void TriggerCancelOperationPerformed()
        {
            if (AnimatorParameter_cancelOperationPerformed == 0)
            {
                return;
            }
            
            AnimatorModule.SetTrigger(AnimatorParameter_cancelOperationPerformed);
        }

        private void ResetCancelOperationPerformedTrigger()
        {
            if (AnimatorParameter_cancelOperationPerformed == 0)
            {
                return;
            }
            
            AnimatorModule.ResetTrigger(AnimatorParameter_cancelOperationPerformed);
        }

        /// <summary>
        /// Stops without starting anything if no progression module is set.
        /// </summary>
        protected override IEnumerator OnStartCraft()
        {
            if (!ProgressionModule)
            {
                Debug.LogError($"[{nameof(IncubatorMachine)}] 진행도 모듈이 설정 되지 않았습니다.");
                yield break;
            }
            
            var ingredientItem = CrafterModule.CraftingRecipeIngredient;
            var recipe = CrafterModule.CraftingRecipe;
            
            // Per-run bonuses are fixed before the switch because both durations read
            // AdjustedEstimateTime, which includes the offset.
            _isTracking = true;
            // No ingredient means no extra output.
            _additionalOutputAmount = ingredientItem ? CreatureAdditionalOutputTableAsset.CalculateAdditionalOutputAmount(ingredientItem, CreatureAdditionalOutputTableAsset.RequesterType.Incubator) : 0;
            _estimateTimeOffset = IncubatorEstimateTimeOffsetTableAsset.CalculateEstimateTimeOffset(recipe);

            switch (ProgressionModule)
            {
                case RealTimeProgressionModule realTimeModule:
                    // Real-time modules get the whole run length through EstimateTimeInSeconds.
                    realTimeModule.StartProgression(EstimateTimeInSeconds);
                    break;
                case GameTimeProgressionModule gameTimeModule:
                    // Game-time modules get one repeat times TotalRepeatCount, so elapsed time
                    // later divides into whole repeats.
                    gameTimeModule.StartProgression(new GameTime(AdjustedEstimateTime.TotalMilliSeconds * TotalRepeatCount));
                    break;
                default:
                    // Any other module type ends the coroutine here, before the trigger reset and
                    // taken-count reset below.
                    Debug.LogWarning($"[{nameof(IncubatorMachine)}] 진행도 모듈 '{ProgressionModule.GetType().Name}'은 사용할 수 없습니다.");
                    
                    yield break;
            }

            // Clears a cancel trigger left from an earlier cancellation and starts the new run
            // with nothing taken.
            ResetCancelOperationPerformedTrigger();
            _takenItemCount = 0;
        }

        /// <summary>
        /// An idle incubator always opens the recipe dialog.
        /// </summary>
        protected override void OnInteractAtIdleState()
        {
            OpenIncubatorDialog();
        }

        /// <summary>
        /// While working, stored items are collected first; the dialog opens only when none are
        /// waiting.
        /// </summary>
        protected override void OnInteractAtWorkingState()
        {
            if (StoredProducedItemCount > 0)
            {
                EnsureAllProducedItemsGiven();
            }
            else
            {
                OpenIncubatorDialog();
            }
        }

        /// <summary>
        /// The run is closed only after every produced item has been given; if any remain, the
        /// machine stays finished and the next interaction tries again.
        /// </summary>
        protected override void OnInteractAtFinishedState()
        {
            if (!EnsureAllProducedItemsGiven())
            {
                return;
            }
            
            // Logs the full produced count before FinalizeFinish clears the crafter data.
            WriteLog(PropObject, CrafterModule, ProducedItemCount);
            FinalizeFinish();
        }

        /// <summary>
        /// Shared by completion and cancellation: clears the per-run fields, the progression for
        /// progression-type machines, and the crafter's recipe data.
        /// </summary>
        private void FinalizeFinish()
        {
            _additionalOutputAmount = 0;
            _estimateTimeOffset = GameTime.Zero;
            _isTracking = false;
            
            switch (Type)
            {
                case ManufactureCraftType.Instant:
                    break;
                case ManufactureCraftType.Progression:
                {
                    // A missing module returns here, before ClearCraftingData runs.
                    if (!ProgressionModule)
                    {
                        Debug.LogError($"[{nameof(IncubatorMachine)}] 진행도 모듈이 설정 되지 않았습니다.", gameObject);
                        return;
                    }
                    
                    ProgressionModule.ClearProgression();
                    break;
                }
            }
            
            CrafterModule.ClearCraftingData();
        }

        /// <summary>
        /// Adds the ingredient icon broadcast to the base state handling.
        /// </summary>
        protected override void OnStateChanged(ManufactureProgressionState state, bool initialization)
        {
            base.OnStateChanged(state, initialization);

            BroadcastIngredientSpriteChanged(state);
        }

        /// <summary>
        /// Each progress update re-sends the stored count so the output view follows finished
        /// repeats.
        /// </summary>
        protected override void OnProgressChanged(double normalizedProgress, bool initialization)
        {
            BroadcastProducedItemStateChanged();
        }

        /// <summary>
        /// Builds the request with a fresh snapshot, this machine's InstanceID and the cancel event
        /// name, so a cancel comes back to this instance.
        /// </summary>
        private void OpenIncubatorDialog()
        {
            var info = CreateCurrentStateInfo();
            var data = new IncubatorData(InstanceID, CrafterModule.Crafter, UpgradeLevel, info, RecipeSelectEventName, _cancelOperationEventName);

            OpenRecipeDialog(data);
        }

        /// <summary>
        /// Hands out all stored items at once and returns true only when nothing remains stored.
        /// </summary>
        private bool EnsureAllProducedItemsGiven()
        {
            if (StoredProducedItemCount > 0)
            {
                // 한개만 주는게 아니라 한번에 전부 줄 수 있다.
                var severGiven = CrafterModule.TryGiveResultManually(StoredProducedItemCount, true);
                // The given count, not the requested one, is added, so items that were not given
                // stay in StoredProducedItemCount.
                _takenItemCount += severGiven;
                BroadcastProducedItemStateChanged();
            }

            return StoredProducedItemCount <= 0;
        }

        /// <summary>
        /// Visibility and count both come from StoredProducedItemCount; the third value is always
        /// null.
        /// </summary>
        private void BroadcastProducedItemStateChanged()
        {
            var producedItemVisibility = StoredProducedItemCount > 0;
            var producedItemDefinition = CrafterModule.CraftingRecipeOutput;
            _onProducedItemVisibilityChanged?.Invoke(producedItemVisibility);
            _onProducedItemStateChanged?.Invoke(producedItemDefinition, StoredProducedItemCount, null);
        }

        private void BroadcastIngredientSpriteChanged(ManufactureProgressionState state)
        {
            // No icon is sent while the crafter has no active craft.
            if (!CrafterModule.IsCrafting)
            {
                return;
            }
            
            var ingredient = CrafterModule.CraftingRecipeIngredient;
            var sprite = InventoryPredefinedRule.Default.GetItemIcon(ingredient);

            _onIngredientSpriteChanged?.Invoke(sprite);
        }

        /// <summary>
        /// Writes the per-run fields under SaveKey.
        /// </summary>
        public override void OnAfterSaveModules()
        {
            var saveData = new SaveData()
            {
                TakenItemCount = _takenItemCount,
                WasTracking = _isTracking,
                AdditionalOutputAmount = _additionalOutputAmount,
                EstimateTimeOffset = _estimateTimeOffset
            };
            
            SaveFunction.Save(SaveKey, saveData);
        }

        public override void OnAfterLoadModules()
        {
            // When no entry is saved, the current fields stay as they are.
            if (!SaveFunction.Load(SaveKey, out SaveData saveData))
            {
                return;
            }

            // An entry that loads as null is logged and ignored.
            if (saveData == null)
            {
                Debug.LogError($"[{nameof(IncubatorMachine)}] {SaveKey}에서 저장 데이터를 불러오지 못했습니다.", gameObject);
                return;
            }
            
            _takenItemCount = saveData.TakenItemCount;
            _isTracking = saveData.WasTracking;
            _additionalOutputAmount = saveData.AdditionalOutputAmount;
            _estimateTimeOffset = saveData.EstimateTimeOffset;
        }
    }
}
