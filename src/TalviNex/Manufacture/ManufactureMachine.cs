/*
 * Base behaviour for a placed workbench machine. It finds its crafter, animator and interactor
 * modules, plus progression and accelerator modules for progression-type machines, applies
 * content-database stats, and routes interaction by state. Awake runs Initialize at once when
 * there is no PropObject, and otherwise on the prop's PlaceEvent. Initialize applies stats, fills
 * module references, then notifies each module. In Idle, interaction opens a recipe dialog; the
 * handler registered under RecipeSelectEventName reacts only to selections whose requester ID
 * equals InstanceID, then starts the craft, closes the UI and runs the subclass's OnStartCraft
 * coroutine. ProgressionModule_StateChanged and ProgressionModule_ProgressChanged fan changes out
 * to UnityEvents, the HUD, modules and virtual hooks, and saving or loading visits each assigned
 * module in a fixed order.
 */
using System.Collections;
using NaughtyAttributes;
using Opsive.Shared.Events;
using Opsive.UltimateInventorySystem.Crafting;
using UnityEngine.Events;
using TalviNex.Core.ContentDatabase;
using TalviNex.Core.ContentDatabase.Workbench;
using TalviNex.GridBuildingSystem;
using TalviNex.Manufacture.Module;
using TalviNex.Manufacture.Module.Progression;
using TalviNex.Save;
using TalviNex.UI;
using TalviNex.Workbench;
using UnityEngine;

namespace TalviNex.Manufacture
{
    public abstract class ManufactureMachine : WorkbenchProp, ISaveSession, IStorable, IPropSaveEventHandler
    {
        /// <summary>
        /// Fallback instance ID used whenever the prop has no instance ID, so every such machine
        /// shares it in SaveKey and in requester matching. For example, a Kneader gets the save key
        /// BeforeUnlockGridBuilding_Kneader.
        /// </summary>
        public const string BEFORE_UNLOCK_GRID_BUILDING = "BeforeUnlockGridBuilding";

        [Label("가공 타입")]
        public ManufactureCraftType Type;

        protected const string HEADER_VISUALS = "시각 요소";
        [UnityEngine.Header(HEADER_VISUALS), Label("HUD 캔버스"), UnityEngine.SerializeField]
        private Canvas _hudCanvas;

        protected const string FOLDOUT_EVENTS = "이벤트";

        [Foldout(FOLDOUT_EVENTS), UnityEngine.SerializeField]
        private UnityEngine.Events.UnityEvent _onIdleState;
        [Foldout(FOLDOUT_EVENTS), UnityEngine.SerializeField]
        private UnityEngine.Events.UnityEvent _onWorkingState;
        [Foldout(FOLDOUT_EVENTS), UnityEngine.SerializeField]
        private UnityEngine.Events.UnityEvent _onFinishedState;
        [Foldout(FOLDOUT_EVENTS), UnityEngine.SerializeField]
        private UnityEngine.Events.UnityEvent<float> _onProgressChanged;

        /// <summary>
        /// Used both as the UI key passed to RootUI.Open and as the suffix of SaveKey.
        /// </summary>
        public abstract string TypeID { get; }
        /// <summary>
        /// Read in both OnEnable and OnDisable, so it must return the same name each time for the
        /// unregister to match the register.
        /// </summary>
        public abstract string RecipeSelectEventName { get; }
        public bool HasInstanceID => PropObject && !string.IsNullOrEmpty(PropObject.InstanceID);
        public string InstanceID => HasInstanceID ? PropObject.InstanceID : DefaultInstanceID;
        public string DefaultInstanceID => BEFORE_UNLOCK_GRID_BUILDING;

        public string SaveKey => $"{InstanceID}_{TypeID}";

        [field: UnityEngine.Header("공통 기능"), UnityEngine.SerializeField, Label("가공 도구 레벨"), MinValue(0)]
        [field: MaxValue(10)]
        public int UpgradeLevel { get; set; }

        [field: UnityEngine.SerializeField, Label("크래프터 모듈"), Required("ManufactureCrafterModule가 있는 게임 오브젝트를 자식으로 두거나 이곳에 드래그하여 직접 지정하세요.")]
        // ManufactureMachine::Initialize 참조
        public ManufactureCrafterModule CrafterModule { get; private set; }

        [field: UnityEngine.SerializeField, Label("애니메이터 모듈"),
         Required("ManufactureAnimatorModule가 있는 게임 오브젝트를 자식으로 두거나 이곳에 드래그하여 직접 지정하세요.")]
        public ManufactureAnimatorModule AnimatorModule { get; private set; }

        [field: UnityEngine.SerializeField, Label("상호작용 모듈"), Required("ManufactureInteractorModule가 있는 게임 오브젝트를 자식으로 두거나 이곳에 드래그하여 직접 지정하세요.")]
        public ManufactureInteractorModule InteractorModule { get; private set; }

        [field: UnityEngine.Header("지속 모드 기능"), UnityEngine.SerializeField, Label("진행도 모듈"), Required("ManufactureProgressionModule가 있는 게임 오브젝트를 자식으로 두거나 이곳에 드래그하여 직접 지정하세요."), ShowIf(nameof(Type), ManufactureCraftType.Progression)]
        public ManufactureProgressionModule ProgressionModule { get; private set; }

        [field: UnityEngine.SerializeField, Label("가속 모듈"), ShowIf(nameof(Type), ManufactureCraftType.Progression)]
        public ManufactureAcceleratorModule AcceleratorModule { get; private set; }

        /// <summary>
        /// For progression machines this reads ProgressionModule without a null check, unlike
        /// Progress, so that module must be assigned.
        /// </summary>
        public ManufactureProgressionState State
        {
            get
            {
                if (Type != ManufactureCraftType.Progression)
                {
                    return ManufactureProgressionState.Idle;
                }

                return ProgressionModule.GetCurrentState();
            }
        }

        /// <summary>
        /// 진행도 기능을 지원하지 않는 가공 기계의 경우 대체 값으로 0.0을 반환합니다.
        /// </summary>
        public double Progress
        {
            get
            {
                if (Type != ManufactureCraftType.Progression || !ProgressionModule)
                {
                    return 0;
                }

                return ProgressionModule.GetCurrentProgress();
            }
        }

        public float ProgressAsFloat => (float)Progress;

        /// <summary>
        /// Looked up on every access through the UI manager under the name DefaultUI.
        /// </summary>
        private RootUI _rootUI => UIManager.GetRootUI("DefaultUI");

        /// <summary>
        /// Only an idle machine can be stored, and State reports every non-progression machine as
        /// idle.
        /// </summary>
        bool IStorable.IsStorable => State == ManufactureProgressionState.Idle;

        /// <summary>
        /// 가공에 필요한 재료 수 <br/>
        /// 가공량 = 제작 수량 x 제작 재료 개수
        /// </summary>
        /// <remarks>
        /// 가공 량을 고려하지 않음. 개별 가구에서 필요시 재정의하여 사용
        /// </remarks>
        public virtual int RequiredIngredientCount
        {
            get
            {
                try
                {
                    // Only the first ingredient counts: quantity 3 with an ingredient amount of 2
                    // gives 6. Any exception, such as having no recipe, is logged and yields 0.
                    int craftingQuantity = CrafterModule.CraftingQuantity;
                    var itemDefAmounts = CrafterModule.CraftingRecipe.Ingredients.ItemDefinitionAmounts[0];
                    return craftingQuantity * itemDefAmounts.Amount;
                }
                catch (System.Exception e)
                {
                    Debug.LogError("[JuicerMachine] 요구되는 재료 수를 알아 올 수 없었습니다. 조합 레시피가 등록되지 않았을 수 있습니다.");
                    Debug.LogException(e);
                    return 0;
                }
            }
        }

        /// <summary>
        /// A producedCount of 0 logs the crafter's CraftingQuantity as the output amount. Every
        /// exception is logged and swallowed, so callers continue.
        /// </summary>
        protected void WriteLog(PropObject prop, ManufactureCrafterModule crafterModule, int producedCount = 0)
        {
            try
            {
                // 배치된 이름
                string propId = prop.PropId;
                // 제작 결과 이름
                string outputId = crafterModule.CraftingRecipeOutput.name;
                // 제작 결과 유형
                string outputCategoryId = crafterModule.CraftingRecipeOutput.Category.name;
                // 결과 생산량 
                int outputAmount = producedCount == 0 ? crafterModule.CraftingQuantity : producedCount;
                // 제작 재료 이름
                string inputId = crafterModule.CraftingRecipeIngredient.name;
                // 결과 생산에 사용된 재료
                int inputAmount = RequiredIngredientCount;

                var log = new Log_CraftIngredient(propId, outputId, outputCategoryId, outputAmount, inputId, inputAmount);
                TalviNex.LogManager.Write(log);
            }
            catch (System.Exception e)
            {
                Debug.LogException(e, this);
                Debug.LogError("[ManufactureMachine] 로그 작성 중 오류가 발생했습니다.", this);
            }
        }

        /// <summary>
        /// Unity calls this in the editor when inspector values change, so missing module
        /// references are filled while editing.
        /// </summary>
        protected virtual void OnValidate()
        {
            FetchAllDependencies();
        }

        protected virtual void Awake()
        {
            // A PropObject already assigned at this point defers Initialize until the prop is
            // placed. Without one, the machine initializes at once with inspector stats, because
            // FetchStatsData finds no PropObject.
            if (PropObject)
            {
                PropObject.PlaceEvent += Initialize;
            }
            else
            {
                Initialize();
            }
        }

        protected virtual void OnDestroy()
        {
            if (PropObject)
            {
                // Removes the PlaceEvent subscription so the prop no longer calls Initialize on a
                // destroyed machine.
                PropObject.PlaceEvent -= Initialize;
            }
        }

        protected virtual void OnEnable()
        {
            // Every machine using the same event name receives each selection.
            EventHandler.RegisterEvent<string, CraftingRecipe, int>(RecipeSelectEventName, OnCraftRecipeSelected);
        }

        protected virtual void OnDisable()
        {
            EventHandler.UnregisterEvent<string, CraftingRecipe, int>(RecipeSelectEventName, OnCraftRecipeSelected);
        }


        public virtual void Initialize()
        {
            FetchStatsData();
            FetchAllDependencies();

            // Modules are notified only after stats and references have been assigned.
            BroadcastMachineInitialized();
        }

        /// <summary>
        /// 콘텐츠 데이터베이스에서 스탯 데이터를 가져와, 컴포넌트의 상태를 설정합니다. <br/>
        /// 기본 스탯 : 업그레이드, 작업 속도 등 공통 스탯 <br/>
        /// 개별 스탯 : (있는 경우) 가속도, 재료 소모량 등 작업 도구 타입마다 고유한 스텟
        /// </summary>
        /// <remarks>
        /// <list type="number">
        /// <item><description>PropObject가 설정되지 않은 경우 (배치되지 않은 상태)로 판단합니다.</description></item>
        /// <item><description>콘텐츠 데이터베이스에서 데이터 테이블을 가져오지 못한 경우, 컴포넌트의 기본 설정을 사용합니다.</description></item>
        /// <item><description>콘텐츠 데이터베이스에서 데이터를 적용하는 데 실패했다면, 컴포넌트의 기본 설정을 사용합니다.</description></item>
        /// </list>
        /// </remarks>
        protected override void FetchStatsData()
        {
            if (!PropObject)
            {
                Debug.LogWarning($"[{GetType().Name}] '{name}'에 PropObject가 설정되지 않았거나 찾을 수 없습니다. 컴포넌트에 설정 된 수치를 사용합니다.", this.gameObject);
                return;
            }

            // Stats are looked up in the workbench table by the prop's PropId.
            bool foundStats = ContentDatabaseHandler.GetTable<WorkbenchTableAsset>().TryGetStats(PropObject.PropId, out var workbenchStatsArgs);

            if (!foundStats || workbenchStatsArgs == null)
            {
                Debug.LogError($"[ManufactureMachine] '{this.name}'에서 작업 도구 스펙 설정 테이블의 '{PropObject.PropId}'인 데이터를 찾지 못했습니다, 컴포넌트에 설정 된 수치를 사용합니다.", this.gameObject);
                return;
            }

            // Base stats must match this component before anything is applied. A mismatch leaves
            // every inspector value in place, including the accelerator's.
            bool isMatchedBaseStats = workbenchStatsArgs.BaseStats.IsMatchedTarget(this);
            if (!isMatchedBaseStats)
            {
                Debug.LogError($"[{GetType().Name}] 작업 도구 '{this.name}'에 잘못 된 유형({workbenchStatsArgs.BaseStats.TypeName})의 콘텐츠 데이터베이스 데이터를 적용하려고 했습니다, 컴포넌트 기본 설정을 사용합니다.", this.gameObject);
                return;
            }

            // The subclass hook copies the matched base stats into its own properties.
            ApplyStatsData(workbenchStatsArgs.BaseStats);

            if (AcceleratorModule)
            {
                // Returning here keeps the base stats already applied, while the accelerator keeps
                // its inspector values.
                if (workbenchStatsArgs.AcceleratorStats == null)
                {
                    Debug.LogError($"[ManufactureMachine] '{this.name}'에 가속 모듈이 설정되어 있으나, 가공 도구 스펙 설정 테이블의 '{PropObject.PropId}'인 데이터에서 가속 모듈 데이터를 찾지 못했습니다, 컴포넌트에 설정 된 수치를 사용합니다.", this.gameObject);
                    return;
                }

                bool isMatchedAccelerationMachineStats = workbenchStatsArgs.AcceleratorStats.IsMatchedTarget(AcceleratorModule);
                if (!isMatchedAccelerationMachineStats)
                {
                    Debug.LogError($"[{GetType().Name}] '{this.name}'에 가속 모듈이 설정되어 있으나, 잘못 된 유형({workbenchStatsArgs.AcceleratorStats.TypeName})의 콘텐츠 데이터베이스 데이터를 적용하려고 했습니다, 컴포넌트 기본 설정을 사용합니다.", this.gameObject);
                    return;
                }

                AcceleratorModule.ApplyStatsData(workbenchStatsArgs.AcceleratorStats);
            }
            else
            {
                if (workbenchStatsArgs.AcceleratorStats != null)
                {
                    Debug.LogWarning($"[ManufactureMachine] '{this.name}'에 가속 모듈이 설정되어 있지 않지만, 가공 도구 스펙 설정 테이블의 '{PropObject.PropId}'인 데이터에는 가속 모듈 데이터가 지정되어 있습니다, 이 데이터는 사용되지 않습니다.", this.gameObject);
                }
            }
        }

        [Button("의존 컴포넌트 모두 찾기")]
        private void FetchAllDependencies()
        {
            // Only empty references are filled, so manual inspector assignments are kept.
            // PropObject is searched upward, and modules downward, including inactive children.
            if (!PropObject)
            {
                PropObject = GetComponentInParent<PropObject>();
            }

            if (!CrafterModule)
            {
                CrafterModule = GetComponentInChildren<ManufactureCrafterModule>(true);
            }

            if (!AnimatorModule)
            {
                AnimatorModule = GetComponentInChildren<ManufactureAnimatorModule>(true);
            }

            if (!InteractorModule)
            {
                InteractorModule = GetComponentInChildren<ManufactureInteractorModule>(true);
            }

            switch (Type)
            {
                case ManufactureCraftType.Progression:
                    {
                        if (!ProgressionModule)
                        {
                            ProgressionModule = GetComponentInChildren<ManufactureProgressionModule>(true);
                        }

                        if (!AcceleratorModule)
                        {
                            AcceleratorModule = GetComponentInChildren<ManufactureAcceleratorModule>(true);
                        }
                        break;
                    }
                case ManufactureCraftType.Instant:
                default:
                    {
                        // Non-progression machines drop these references even when assigned by
                        // hand, so initialization, Save and Load skip them.
                        ProgressionModule = null;
                        AcceleratorModule = null;
                        break;
                    }
            }
        }

        /// <summary>
        /// 자신과 자신이 소유하고 있는 자식의 모든 가공 도구 모듈에 기기 초기화 메시지를 보냅니다.
        /// </summary>
        /// <remarks>
        /// 참고 : <br />
        /// - 이 메서드는 필드 할당 후에 호출됩니다. <br />
        /// - 모듈이 뜬금없는 순서에 초기화되며, 서로 의존 관계가 있다면 파라미터 값을 통해 로직을 구현해야 합니다.
        /// </remarks>
        private void BroadcastMachineInitialized()
        {
            if (ProgressionModule)
            {
                ProgressionModule.OnMachineInitialized();
            }

            if (AcceleratorModule)
            {
                AcceleratorModule.OnMachineInitialized();
            }

            if (CrafterModule)
            {
                CrafterModule.OnMachineInitialized();
            }

            if (AnimatorModule)
            {
                AnimatorModule.OnMachineInitialized();
            }

            if (InteractorModule)
            {
                InteractorModule.OnMachineInitialized();
            }
        }

        /// <summary>
        /// 진행도 모듈로부터 상태 변경이 감지되었을 때 자식 진행 모듈들에 알립니다.
        /// </summary>
        internal void ProgressionModule_StateChanged(ManufactureProgressionState state, bool initialization = false)
        {
            // The initialization flag reaches only OnStateChanged; the UnityEvents, HUD,
            // interactor and accelerator receive just the state.
            BroadcastStateChangedEvent(state);
            UpdateHUDVisibilityByState(state);

            // InteractorModule is dereferenced without a check, so it must be assigned.
            InteractorModule.OnMachineStateChanged(state);
            if (AcceleratorModule)
            {
                AcceleratorModule.OnMachineStateChanged(state);
            }

            // The virtual hook runs last, after the events and modules above have handled the
            // state.
            OnStateChanged(state, initialization);
        }

        internal void ProgressionModule_ProgressChanged(double normalizedProgress, bool initialization = false)
        {
            // UnityEvent listeners get a float conversion before the subclass hook sees the double
            // value.
            BroadcastProgressChangedEvent((float)normalizedProgress);
            OnProgressChanged(normalizedProgress, initialization);
        }

        /// <summary>
        /// A state other than Idle, Working or Finished invokes no event.
        /// </summary>
        protected void BroadcastStateChangedEvent(ManufactureProgressionState state)
        {
            switch (state)
            {
                case ManufactureProgressionState.Idle:
                    {
                        _onIdleState?.Invoke();
                        break;
                    }
                case ManufactureProgressionState.Working:
                    {
                        _onWorkingState?.Invoke();
                        break;
                    }
                case ManufactureProgressionState.Finished:
                    {
                        _onFinishedState?.Invoke();
                        break;
                    }
            }
        }

        protected void BroadcastProgressChangedEvent(float normalizedProgress)
        {
            _onProgressChanged?.Invoke(normalizedProgress);
        }

        private void UpdateHUDVisibilityByState(ManufactureProgressionState state)
        {
            if (!_hudCanvas)
            {
                return;
            }

            _hudCanvas.enabled = state != ManufactureProgressionState.Idle;
        }

        protected void OpenRecipeDialog(ManufactureData args = null)
        {
            int maxCraftingQuantity = 0;
            // Machines that do not implement IMaxCraftingQuantity pass 0 as the quantity cap.
            if (this is IMaxCraftingQuantity maxCraftingQuantityContent)
            {
                maxCraftingQuantity = maxCraftingQuantityContent.MaxCraftingQuantity;
            }

            // The default arguments carry InstanceID as RequesterID, the value
            // OnCraftRecipeSelected later compares against.
            args ??= new ManufactureData(InstanceID, CrafterModule.Crafter, UpgradeLevel, maxCraftingQuantity, RecipeSelectEventName);
            // The dialog is opened on the root UI under this machine's TypeID.
            _rootUI.Open(TypeID, args);
        }

        /// <summary>
        /// 이 기계를 위해 설정 된 업그레이드 레벨을 고려하여 '제작 이벤트'를 생성하고, '컬렉션 이벤트' 예약 절차를 수행합니다.
        /// </summary>
        /// <remarks>
        /// '제작 이벤트' : 다이얼로그 컴포넌트에서 호출되며, 이 메서드로 이벤트를 전송하여 조건이 성립했다면 호출 됩니다.<br/>
        /// '컬렉션 이벤트' : 제작 이벤트의 조건이 성립하여 제작을 시작한 후 (아마도) 호출되어, 완료 후 결과물을 수령하도록 예약합니다.
        /// </remarks>
        private void OnCraftRecipeSelected(string requesterID, CraftingRecipe recipe, int quantity = 1)
        {
            // Every listening machine receives the selection, so only the one whose InstanceID
            // equals the requester ID reacts.
            if (InstanceID != requesterID)
            {
                return;
            }

            Debug.Log($"[ManufactureMachine] OnCraftRecipeSelected 이벤트 수신 (수신자 : {requesterID})", this.gameObject);

            // If the crafter refuses, the dialog stays open and no coroutine starts.
            if (!TryStartCraft(recipe, quantity))
            {
                return;
            }

            this._rootUI.Close();
            StartCoroutine(OnStartCraft());
        }

        private bool TryStartCraft(CraftingRecipe recipe, int quantity = 1)
        {
            // The third argument is true only for Instant machines.
            if (!CrafterModule.TryStartCraft(recipe, quantity, Type == ManufactureCraftType.Instant))
            {
                return false;
            }

            return true;
        }

        public virtual void OnInteract()
        {
            // Non-progression machines always report Idle, so for them interaction only opens the
            // recipe dialog.
            switch (State)
            {
                case ManufactureProgressionState.Idle:
                    {
                        OnInteractAtIdleState();
                        break;
                    }
                case ManufactureProgressionState.Working:
                    {
                        OnInteractAtWorkingState();
                        break;
                    }
                case ManufactureProgressionState.Finished:
                    {
                        OnInteractAtFinishedState();
                        break;
                    }
            }
        }

        protected virtual void OnInteractAtIdleState()
        {
            OpenRecipeDialog();
        }

        protected virtual void OnInteractAtWorkingState()
        {
            if (!AcceleratorModule)
            {
                return;
            }

            // Working-state interaction only starts accelerator control, and does nothing without
            // an accelerator module.
            AcceleratorModule.StartControl();
        }

        /// <summary>
        /// 가공 기계로부터 재료를 수령합니다.
        /// </summary>
        /// <remarks>
        /// 전역 로그 작성 : 오브젝트 id, 구운 결과물, 구운 결과물 타입, 구운 수량, 사용 재료, 사용 재료 개수
        /// </remarks>
        protected virtual void OnInteractAtFinishedState()
        {
            // The log entry is written before the result is handed out, so it is written even when
            // TryGiveResult fails.
            WriteLog(PropObject, CrafterModule, 0);

            if (!CrafterModule.TryGiveResult())
            {
                return;
            }

            switch (Type)
            {
                case ManufactureCraftType.Instant:
                {
                    break;
                }
                case ManufactureCraftType.Progression:
                {
                    if (!ProgressionModule)
                    {
                        Debug.LogError("[ManufactureMachine] 진행도 모듈이 설정 되지 않았습니다.", this.gameObject);
                        return;
                    }

                    // Progression is cleared only after the crafter has handed out the result;
                    // Instant machines have nothing to clear.
                    ProgressionModule.ClearProgression();
                    break;
                }
            }
        }

        /// <summary>
        /// The default does nothing; subclasses override it to start their timed work after a craft
        /// is accepted.
        /// </summary>
        protected virtual IEnumerator OnStartCraft()
        {
            yield break;
        }

        /// <summary>
        /// Overrides must call base to keep the crafter and animator modules in step with the
        /// state.
        /// </summary>
        protected virtual void OnStateChanged(ManufactureProgressionState state, bool initialization)
        {
            CrafterModule.OnMachineStateChanged(state, initialization);
            AnimatorModule.SetState(state);
        }

        /// <summary>
        /// Forwards progress to the animator only; UnityEvent listeners were already called by
        /// ProgressionModule_ProgressChanged.
        /// </summary>
        protected virtual void OnProgressChanged(double normalizedProgress, bool initialization)
        {
            AnimatorModule.SetProgress((float)normalizedProgress);
        }

        #region SAVE SYSTEM

        /// <summary>
        /// Hook that runs after every assigned module has saved; empty by default.
        /// </summary>
        public virtual void OnAfterSaveModules()
        {

        }

        /// <summary>
        /// Hook that runs after every assigned module has loaded; empty by default.
        /// </summary>
        public virtual void OnAfterLoadModules()
        {

        }

        /// <summary>
        /// Modules save in a fixed order (progression, accelerator, crafter, animator, interactor),
        /// and unassigned ones are skipped.
        /// </summary>
        private void Save()
        {
            if (ProgressionModule)
            {
                ProgressionModule.OnSave();
            }

            if (AcceleratorModule)
            {
                AcceleratorModule.OnSave();
            }

            if (CrafterModule)
            {
                CrafterModule.OnSave();
            }

            if (AnimatorModule)
            {
                AnimatorModule.OnSave();
            }

            if (InteractorModule)
            {
                InteractorModule.OnSave();
            }

            OnAfterSaveModules();
        }

        /// <summary>
        /// Loads in the same module order as Save, then calls OnAfterLoadModules.
        /// </summary>
        private void Load()
        {
            if (ProgressionModule)
            {
                ProgressionModule.OnLoad();
            }

            if (AcceleratorModule)
            {
                AcceleratorModule.OnLoad();
            }

            if (CrafterModule)
            {
                CrafterModule.OnLoad();
            }

            if (AnimatorModule)
            {
                AnimatorModule.OnLoad();
            }

            if (InteractorModule)
            {
                InteractorModule.OnLoad();
            }

            OnAfterLoadModules();
        }

        /// <summary>
        /// 가공 공정 크래프팅 관련 프로퍼티 : 진행도<br/>
        /// 가공 공정 관련 프로퍼티 : 가속도 게이지<br/>
        /// 크래프팅 관련 프로퍼티 : 가속도 게이지<br/>
        /// 기능 관련 프로퍼티 : 가속도 게이지<br/>
        /// </summary>
        void IPropSaveEventHandler.OnSave()
        {
            Save();
        }

        void IPropSaveEventHandler.OnLoad()
        {
            Load();
        }

        /// <summary>
        /// Both save interfaces route into the same private Save and Load, so either entry point
        /// handles the same data.
        /// </summary>
        void ISaveSession.Save()
        {
            Save();
        }

        void ISaveSession.Load()
        {
            Load();
        }

        /// <summary>
        /// Exposes this component's GameObject through the save handler interface.
        /// </summary>
        GameObject IPropSaveEventHandler.gameObject => gameObject;

        #endregion
    }
}
