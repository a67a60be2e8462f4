/*
 * Runs one brewing session at a pot workbench. OpenBrewingRecipeSelectUI hands this object, its
 * camera and its stats to the recipe page, and StartBrewing then runs a single coroutine through
 * these stages: Setup (pause, input map, camera), either per-step gameplay through
 * BrewingPhaseProcessor or a random auto-brew roll, ingredient consumption through Brewer, result
 * animations and popups, and finally Cleanup, which undoes the setup. The score, success flag and
 * bonus count are locals shared by the nested coroutines. Animation events reach the flow through
 * a one-message slot that the coroutines poll with WaitUntil. The many scene references and helper
 * methods are used by the phase processors, and the stats come from the workbench table keyed by
 * PropID.
 */
using Cinemachine;
using DG.Tweening;
using GameplayIngredients;
using NaughtyAttributes;
using Opsive.Shared.Events;
using Opsive.UltimateInventorySystem.Core;
using Opsive.UltimateInventorySystem.Core.DataStructures;
using Opsive.UltimateInventorySystem.Core.InventoryCollections;
using Opsive.UltimateInventorySystem.ItemActions;
using TalviNex.AudioControl;
using TalviNex.Core.Animation;
using TalviNex.Core.ContentDatabase;
using TalviNex.Core.ContentDatabase.Brewing.Data;
using TalviNex.Core.ContentDatabase.Workbench;
using TalviNex.GridBuildingSystem;
using TalviNex.NewBrewing.PotData;
using TalviNex.UI.Brewing;
using TalviNex.UI.Brewing.Views;
using TalviNex.UI;
using TalviNex.UI.BrewingFlowUI.ViewModels;
using TalviNex.UI.BrewingFlowUI.Views;
using TalviNex.UI.BrewingRecipeList;
using TalviNex.UI.BrewingRecipeList.Views;
using TalviNex.UI.Core.UVMP.Components;
using TalviNex.Utility;
using TalviNex.Workbench;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.InputSystem;
using UnityEngine.UI;

#nullable enable

namespace TalviNex.NewBrewing
{
    public class BrewingFlowHandler : WorkbenchProp, IBrewingFlowHandlerScheme, IBrewingAnimationEventReceiver, IBrewingEvent
    {
        /// <summary>
        /// The property ID is looked up once and used both on the shared water material and on the
        /// preview renderer's property block.
        /// </summary>
        private readonly static int HUE_PROPERTY_ID = Shader.PropertyToID("_Hue");
        /// <summary>
        /// When set, Flow skips gameplay and result animations, brews at full score and goes
        /// straight to the success popup.
        /// </summary>
        public static bool ForceSkipFlow = false;

        /// <summary>
        /// These cache input actions that are looked up by path on first access through the
        /// properties below.
        /// </summary>
        private InputAction? _fireControl_InputAction;
        private List<int>? _fireControl_SectionNumberValues;
        private InputAction? _ladle_InputAction;
        private InputAction? _ingredientSelect_InventoryMoveAction;

        [Foldout("BrewingPhaseReferences")]
        [SerializeField] private Material _waterMaterial;
        [Foldout("BrewingPhaseReferences")]
        [field: SerializeField] public Animator Animator { get; private set; }
        [Foldout("MyReferences")]
        [SerializeField] private CinemachineVirtualCamera _brewingVirtualCamera;
        [Foldout("MyReferences")]
        [SerializeField] private CinemachineBlenderSettings _blenderSettings;
        [Foldout("MyReferences")]
        [SerializeField] private GameObject _interactableObject;
        [Foldout("MyReferences")]
        [SerializeField] private ImageFillAmountRemapper _progressGauge;
        [Foldout("BrewingPhaseReferences")]
        [field: SerializeField] public BrewingLifeUIView LifeUIView { get; private set; }
        [Foldout("MyReferences")]
        [SerializeField] private SpriteRenderer _waterSpriteRenderer;
        [Foldout("MyReferences")]
        [SerializeField] private SpriteRenderer _waterColorSwapPreviewSpriteRenderer;
        [Foldout("MyReferences")]
        [SerializeField] private Transform _ladleGuideImageTransform;
        [Foldout("MyReferences")]
        [SerializeField] private Transform _ladleGuideImagePivotTransform;
        [Foldout("MyReferences")]
        [SerializeField] private LocationalAudioPlayer _audioPlayer;
        [Foldout("BrewingPhaseReferences")]
        [field: SerializeField] public GameObject ProgressGaugeUIView { get; private set; }
        public InputAction FireControl_InputAction
        {
            get
            {
                // The action is resolved on first access and reused afterwards, so
                // GameInputManager.PlayerInput must already exist when any phase first reads this
                // property.
                if (_fireControl_InputAction is null)
                    _fireControl_InputAction = GameInputManager.PlayerInput.actions["UI.NewBrewing/FireControl"];
                return _fireControl_InputAction;
            }
        }
        [Foldout("BrewingPhaseReferences")]
        [field: SerializeField] public Image FireControl_GaugeUIView { get; private set; }
        [Foldout("BrewingPhaseReferences")]
        [field: SerializeField] public TextMeshProUGUI[] FireControl_SectionNumberLabels { get; private set; }
        /// <summary>
        /// The setter also writes the numbers into the on-screen section labels.
        /// </summary>
        public List<int>? FireControl_SectionNumberValues
        {
            get
            {
                return _fireControl_SectionNumberValues;
            }
            set
            {
                _fireControl_SectionNumberValues = value;

                // A null value is stored but leaves the labels with their previous text.
                if (value is null)
                    return;

                // Only the overlap is written. With 5 labels and 3 values, labels 0 to 2 are
                // updated and labels 3 and 4 keep their old text. Values beyond the label count
                // are ignored.
                int min = Mathf.Min(
                    FireControl_SectionNumberLabels.Length, 
                    value.Count);

                for (int i = 0; i < min; i++)
                    FireControl_SectionNumberLabels[i].text = value[i].ToString();
            }
        }

        [Foldout("BrewingPhaseReferences")]
        [field: SerializeField] public Image FireControl_CursorUIView { get; private set; }
        [Foldout("MyReferences")]
        [SerializeField] private ParticleSystem _fireControl_Interrupter_SmokeUIParticle;
        [Foldout("MyReferences")]
        [SerializeField] private ParticleSystem _fireControl_Interrupter_SmokeParticle;
        /// <summary>
        /// The number of seconds between a stop request and the world-space smoke particle actually
        /// stopping. See FireControl_SetSmokeParticle.
        /// </summary>
        [Foldout("MyReferences")]
        [SerializeField] private float _smokeParticleStopDelay;

        public InputAction Ladle_InputAction
        {
            get
            {
                if (_ladle_InputAction is null)
                    _ladle_InputAction = GameInputManager.PlayerInput.actions["UI.NewBrewing/LadleMove"];
                return _ladle_InputAction;
            }
        }
        [Foldout("BrewingPhaseReferences")]
        [field: SerializeField] public GameObject Ladle_PhaseIcon { get; private set; }
        [Foldout("BrewingPhaseReferences")]
        [field: SerializeField] public ButtonMashingController Ladle_ButtonMashing { get; private set; }
        [Foldout("BrewingPhaseReferences")]
        [field: SerializeField] public ButtonMashingValueController Ladle_ButtonMashingValue { get; private set; }
        [Foldout("BrewingPhaseReferences")]
        [field: SerializeField] public Transform Ladle_LadleBodyTransform { get; private set; }
        [Foldout("BrewingPhaseReferences")]
        [field: SerializeField] public GameObject Ladle_LadleFXGameObject { get; private set; }
        [Foldout("BrewingPhaseReferences")]
        [field: SerializeField] public Animator Ladle_LadleInterrupterAnimator { get; private set; }
        [Foldout("BrewingPhaseReferences")]
        [field: SerializeField] public SpriteRenderer Ladle_InterrupterSpriteRenderer { get; private set; }
        [Foldout("BrewingPhaseReferences")]
        [field: SerializeField] public GameObject Ladle_StopStirringIcon { get; private set; }
        [Foldout("BrewingPhaseReferences")]
        [field: SerializeField] public GaugeUIView Ladle_StopStirringGaugeUIView { get; private set; }

        [Foldout("BrewingPhaseReferences")]
        [field: SerializeField] public BrewingIngredientFX IngredientSelect_IngredientFXPrefab { get; private set; }
        public InputAction IngredientSelect_InventoryMoveAction
        {
            get
            {
                if (_ingredientSelect_InventoryMoveAction is null)
                    _ingredientSelect_InventoryMoveAction = GameInputManager.PlayerInput.actions["UI.NewBrewing/Move"];
                return _ingredientSelect_InventoryMoveAction;
            }
        }

        [Foldout("BrewingPhaseReferences")]
        [field: SerializeField] public GameObject KeyGuide_FireControl { get; private set; }
        [Foldout("BrewingPhaseReferences")]
        [field: SerializeField] public GameObject KeyGuide_LadleStir { get; private set; }
        [Foldout("BrewingPhaseReferences")]
        [field: SerializeField] public GameObject KeyGuide_IngredientSelect { get; private set; }

        /// <summary>
        /// Invoked at the end of Setup, after the camera blend into the pot has finished.
        /// </summary>
        [SerializeField]
        [Foldout("조제 이벤트")]
        [Label("조제 시작")]
        private UnityEvent _onStartBrewing = new UnityEvent();

        /// <summary>
        /// Invoked at the very end of Cleanup with the output item's name. The failure event below
        /// is invoked at the same point instead.
        /// </summary>
        [SerializeField]
        [Foldout("조제 이벤트")]
        [Label("조제 성공<결과물 아이템 ID>")]
        private UnityEvent<string> _onSuccessBrewing = new UnityEvent<string>();

        [SerializeField]
        [Foldout("조제 이벤트")]
        [Label("조제 실패")]
        private UnityEvent _onFailureBrewing = new UnityEvent();

        /// <summary>
        /// These two phase events are raised only through InvokeEvent_OnLadleStirring and
        /// InvokeEvent_OnLadleButtonMashing.
        /// </summary>
        [SerializeField]
        [Foldout("페이즈 개별 이벤트")]
        [Label("국자 젓는 동안 발생하는 이벤트")]
        private UnityEvent _onLadleStirring = new UnityEvent();

        [SerializeField]
        [Foldout("페이즈 개별 이벤트")]
        [Label("국자 젓기에서 버튼 연타 시 발생하는 이벤트")]
        private UnityEvent _onLadleButtonMashing = new UnityEvent();

        /// <summary>
        /// Used by auto brewing's score roll. The mean is also the fallback score when the random
        /// helper returns no value.
        /// </summary>
        [SerializeField]
        [Foldout("자동 조제 점수")]
        [Label("평균")]
        private int _autoBrewingMeanScore;

        [SerializeField]
        [Foldout("자동 조제 점수")]
        [Label("표준 편차")]
        [InfoBox("일반적으로 표준 편차가 30이상이 될 시 정규 분포를 이용하는 의미가 퇴색되기 때문에 10~20사이의 값을 권장합니다.")]
        private float _autoBrewingScoreStandardDeviation;

        /// <summary>
        /// The inspector limits the minimum and maximum to 0..100, which matches the MAX_SCORE
        /// scale.
        /// </summary>
        [SerializeField]
        [Foldout("자동 조제 점수")]
        [Label("최소 점수")]
        [Range(0, 100)]
        private int _autoBrewingMinimumScore;

        [SerializeField]
        [Foldout("자동 조제 점수")]
        [Label("최대 점수")]
        [Range(0, 100)]
        private int _autoBrewingMaximumScore;

        /// <summary>
        /// This is non-null while a session runs. StartBrewing refuses to start another, and Flow
        /// clears it only after Cleanup completes, so a start request during cleanup is still
        /// rejected.
        /// </summary>
        private Coroutine? _brewingCoroutine;
        /// <summary>
        /// Holds the brain's custom blends from before Setup swapped in ours. Cleanup puts them
        /// back once the blend out has finished.
        /// </summary>
        private CinemachineBlenderSettings? _cachedPreviousBlenderSettings;
        /// <summary>
        /// Cleared in Cleanup, so it never carries picks from one session into the next.
        /// </summary>
        public HashSet<ItemDefinition> SelectedIngredients { get; } = new();
        /// <summary>
        /// The processor for the step currently running. Its Score is read back after each step to
        /// carry the score forward.
        /// </summary>
        private BrewingPhaseProcessor? _currentProcessor;
        /// <summary>
        /// A one-message slot. Received overwrites it, so only the latest animation event is kept,
        /// and PrepareAnimationEventReceive discards anything that arrived before a wait began.
        /// </summary>
        private string? _receivedMessage;

        /// <summary>
        /// Found in Start. The result coroutines use it with the null-forgiving operator, so a
        /// player character must have been found by then.
        /// </summary>
        private Animator? _playerAnimator;

        private string? _propID;

        Transform IBrewingFlowHandlerScheme.transform => transform;
        
        /// <summary>
        /// A single instance reused for every one-frame wait instead of allocating a new one each
        /// time.
        /// </summary>
        private YieldInstruction _waitForEndOfFrame = new WaitForEndOfFrame();

        private const string DEFAULT_POT_ID = "Basement_Pot";
        /// <summary>
        /// The starting and highest score. Views show it as score / 100, so 100 fills the life
        /// gauge.
        /// </summary>
        private const int MAX_SCORE = 100;

        /// <summary>
        /// The first access searches parent objects for a PropObject. If none exists or its ID is
        /// null, it logs an error and falls back to DEFAULT_POT_ID. The result is cached, so the
        /// search runs at most once.
        /// </summary>
        public string PropID
        {
            get
            {
                if (_propID is null)
                {
                    _propID = GetComponentInParent<PropObject>()?.PropId;
                    if (_propID is null)
                    {
                        Debug.LogError("[조제솥] 프랍 아이디가 존재하지 않습니다. 따라서 기본 마녀솥 아이디 'Basement_Pot'가 할당됩니다.");
                        _propID = DEFAULT_POT_ID;
                    }
                }
                return _propID;
            }
        }

        /// <summary>
        /// This starts with default values and is replaced only when FetchStatsData finds a
        /// PotWorkbenchStatsData row.
        /// </summary>
        private PotWorkbenchStatsData _statsData = new();

        public PotWorkbenchStatsData StatsData => _statsData;

        /// <summary>
        /// Stays null if FetchStatsData finds no table row.
        /// </summary>
        private WorkbenchStatsMetadata? _statsMetadata; 

        // ------------------------------------------------------------
        // [Static Contexts]
        // ------------------------------------------------------------
        #region Static Contexts

        [RuntimeInitializeOnLoadMethod(RuntimeInitializeLoadType.SubsystemRegistration)]
        private static void InitializeStaticContexts()
        {
            // Static fields survive between play sessions when domain reload is disabled, so the
            // flag is reset at subsystem registration.
            ForceSkipFlow = false;
        }
        #endregion

        // ------------------------------------------------------------
        // [Public Methods]
        // ------------------------------------------------------------
        #region Public Methods
        public void OpenBrewingRecipeSelectUI()
        {
            // The null-forgiving operators pass the stats and metadata as they are, which means
            // metadata is null if the table lookup failed.
            UIManager.GetRootUI("DefaultUI")
                .Open<BrewingPageUIView>(new BrewingCrafterUIData
                {
                    BrewingFlowHandler = gameObject,
                    VirtualCamera = _brewingVirtualCamera,
                    BlenderSettings = _blenderSettings,
                    ImportantRecipeNames = TutorialBrewingRecipeListUILuaController.GetImportantRecipeNames(),
                    PropID = PropID,
                    StatsData = _statsData!,
                    StatsMetadata = _statsMetadata!
                });
        }
        /// <summary>
        /// Returns immediately after starting the Flow coroutine. The quantity is the number of
        /// batches, and it scales ingredient use, bonus rolls and durability loss.
        /// </summary>
        public void StartBrewing(BrewingRecipe recipe, int quantity, bool isAutoBrewing)
        {
            // Only one session may run per handler.
            if (_brewingCoroutine is not null)
            {
                Debug.LogWarning("[BrewingFlowHandler] 이미 조제가 진행중입니다.");
                return;
            }

            // A static local function, so it cannot capture flow state. Any exception while
            // writing the log is reported and swallowed, so the result popup still appears.
            // Difficulty is sent as the enum's integer value plus one.
            static void Log(BrewingRecipe recipe, WorkbenchStatsMetadata stat, int totalItemCount, int bonusItemCount, bool isAutoBrewing, bool isSucceed, int score, string potID) 
            {
                try
                {
                    LogManager.Write(new Log_Brewing(
                        recipe.OutputItem.name,
                        totalItemCount,
                        bonusItemCount,
                        isAutoBrewing,
                        isSucceed,
                        score,
                        potID,
                        stat.Type.ToString(),
                        stat.DisplayLevel,
                        (int)recipe.Difficulty + 1,
                        recipe.LevelThemeType.ToString()
                        ));
                }
                catch (System.Exception e)
                {
                    Debug.LogError("[BrewingFlowHandler] 로그 작성 중 오류가 발생했습니다.");
                    Debug.LogException(e);
                }
            }
            // The score starts at 100 and can only be lowered by phases or replaced by the auto
            // roll. Success stays false unless a path sets it.
            IEnumerator Flow()
            {
                int score = MAX_SCORE;

                bool success = false;
                int bonusAmount = 0;

                yield return Setup(recipe, quantity, isAutoBrewing); // 조제 초기 세팅.
                // The view model can only be fetched after Setup has opened the flow page.
                var brewingFlowPageViewModel = UIManager.GetRootUI("DefaultUI").GetUIController<BrewingFlowPageUIView>().GetComponent<BrewingFlowPageUIViewModel>();

                // The skip path brews with the untouched score of 100 and shows no gameplay or
                // result animations.
                if (ForceSkipFlow)
                {
                    success = Brew();

                    yield return BrewingSuccessPopup.Show(
                        hideOtherUIs: true, recipe.OutputItem, quantity, bonusAmount, score, isAutoBrewing);
                }
                else
                {
                    yield return AdvanceFlow();
                }

                yield return Cleanup(recipe, success);

                // Cleared only after Cleanup has fully finished.
                _brewingCoroutine = null;

                // ----

                bool Brew()
                {
                    bool brewed = Brewer.Brew(recipe, quantity);
                    if (!brewed)
                        return false;

                    for (int i = 0; i < quantity; i++)
                    {
                        if (BrewingBonusHandler.TryGrantBonusPotion(recipe, score))
                            bonusAmount++;
                    }

                    // 조제 업적
                    Data.BrewingHistory.BrewingHistoryDataHandler.ApplyBrewingResult(recipe.ID, score, quantity);

                    //보상
                    BrewingFlowEvents.InvokeBrewingSuccessEvent(
                        recipe.ID,
                        new BrewingResultReport(
                            score: score, 
                            quantity: quantity));

                    return brewed;
                }

                // Success is decided before the animation plays, from pot durability. If the
                // durability is null or negative, success stays false.
                IEnumerator AutoBrewing()
                {
                    const string LAYER_AUTO_PROGRESS = "AutoProgress";

                    float? durability = BrewingPotDataHandler.GetCurrentDurability(PropID);
                    if (durability.HasValue 
                        && durability.Value >= 0)
                    {
                        int successProbability = BrewingPotDataHandler.GetAutoBrewingSuccessProbability(durability.Value);

                        // Random.Range with ints excludes the upper bound, so the roll is 0..99. A
                        // probability of 70 succeeds on rolls 0 to 69, which is a 70% chance.
                        success = UnityEngine.Random.Range(0, MAX_SCORE) < successProbability;
                    }

                    // The state name is built from the integer part of the stat's AnimationSpeed,
                    // so a speed of 2 plays "AutoBrewing_2". The AutoProgress layer must contain
                    // that state.
                    string autoBrewingStateName = $"AutoBrewing_{(int)_statsData!.AnimationSpeed}";

                    Animator.Play(autoBrewingStateName, Animator.GetLayerIndex(LAYER_AUTO_PROGRESS));
                    yield return Animator.WaitForCompletion(autoBrewingStateName, Animator.GetLayerIndex(LAYER_AUTO_PROGRESS), true);

                    // The score is rolled only after the animation has finished.
                    score = GetAutoBrewingScore();

                    if (recipe.OutputItem.TryGetAttributeValue("Color", out Color color, true))
                    {
                        // The water is tinted with the output colour's hue shifted by half. A hue
                        // of 0.2 is sent as 0.7, and the change fades in through SetWaterHue.
                        Color.RGBToHSV(color, out float hue, out float _, out float _);
                        SetWaterHue(hue + 0.5f);
                    }

                    // ----

                    int GetAutoBrewingScore()
                    {
                        if (success)
                        {
                            float? autoScore = RandomExtensions.GetRandomGaussianNumberInRange(_autoBrewingMeanScore, _autoBrewingScoreStandardDeviation, _autoBrewingMinimumScore, _autoBrewingMaximumScore);

                            if (autoScore.HasValue)
                            {
                                score = Mathf.CeilToInt(autoScore.Value);
                                BrewingBonusHandler.TryAddBonusScore(recipe, ref score);
                            }
                            else
                            {
                                Debug.LogWarning("[자동 조제] 자동 조제 점수 생성 과정에서 데이터가 올바르지 않아 난수가 아닌 평균 점수를 적용합니다. 자동 조제 점수 관련 데이터를 확인해주세요.", this);
                                score = _autoBrewingMeanScore;
                            }
                        }
                        return score;
                    }
                }

                // Either gameplay or auto brewing sets success, and a success then also requires
                // Brew to succeed. Result_ClearHue always runs before the success or failure
                // branch, because it sets the animator flags those branches wait on.
                IEnumerator AdvanceFlow()
                {
                    IEnumerator GamePlay()
                    {
                        brewingFlowPageViewModel.OpenRecipeUIView(recipe, quantity);

                        yield return _waitForEndOfFrame; // 기존 뷰가 닫힌 후 업데이트된 뷰를 열기 위함.

                        LifeUIView.SetContent(recipe.OutputItem);
                        // Shows the starting score, so 100 fills the gauge.
                        LifeUIView.Amount = score / 100.0f;

                        // The focus index advances once per step, so it tracks the step index.
                        int viewModelIndex_RecipeFocus = 0;

                        BrewingRecipe.BrewingStep[] brewingSteps = recipe.BrewingSteps;
                        for (int i = 0; i < brewingSteps.Length; i++)
                        {
                            #nullable disable
                            BrewingRecipe.BrewingStep step = brewingSteps[i];

                            brewingFlowPageViewModel.SetRecipeFocus(viewModelIndex_RecipeFocus++);

                            // A new processor is created for each step, and its interrupter
                            // coroutine runs on this handler alongside Process. Each step starts
                            // from the previous step's score: if 100 falls to 60, the next step
                            // starts at 60.
                            _currentProcessor = BrewingPhaseProcessor.Create(this, step, recipe);
                            _currentProcessor.StartInterrupterCoroutine(this);
                            yield return _currentProcessor?.Process(score);
                            #nullable enable

                            score = _currentProcessor?.Score ?? score;
                            // A score of zero or below ends the session early. The remaining steps
                            // are skipped and success becomes false.
                            if (score <= 0)
                                break;
                        }

                        brewingFlowPageViewModel.CloseRecipeUIView();

                        Debug.Log($"최종 점수 : {score}");
                        // Any positive final score counts as a successful play.
                        success = score > 0;
                    }
                    IEnumerator Result_Success()
                    {
                        // Durability is reduced only for auto brewing. The per-batch loss is
                        // chosen by encyclopedia tier and then multiplied by quantity, so a loss
                        // of 1.5 over 4 batches removes 6.
                        if (isAutoBrewing)
                        {
                            bool isNoob = Encyclopedia.GetTaskTier(recipe.ID) >= 2;

                            float durabilityLoss = isNoob ? _statsData.ImprovedDurabilityLoss : _statsData.DefaultDurabilityLoss;
                            durabilityLoss *= quantity;

                            BrewingPotDataHandler.DecreaseDurability(PropID, durabilityLoss);
                        }

                        // Preparing first clears any older message, so only an event raised after
                        // this point can end the wait.
                        PrepareAnimationEventReceive();
                        yield return new WaitUntil(() => IsAnimationEventReceived("Result_EllieJump"));

                        _playerAnimator!.Play("Cheering");
                        yield return _playerAnimator.WaitForCompletion("Cheering", 0, true);

                        _audioPlayer.StopCurrentAudio(0);
                        Animator.SetBool("Ignite", false);
                        // The logged total includes the bonus items.
                        Log(recipe, _statsMetadata, quantity + bonusAmount, bonusAmount, isAutoBrewing, true, score, PropID);
                        yield return BrewingSuccessPopup.Show(
                            hideOtherUIs: true, recipe.OutputItem, quantity, bonusAmount, score, isAutoBrewing);

                        // If the output item is on the wish list, a progress popup is shown using
                        // the total produced, bonuses included.
                        var wishListData = _wishListRegisterManager.GetWishListData(recipe.OutputItem.name);
                        if (wishListData is not null)
                        {
                            var recipeItem = InventorySystemManager.GetItemDefinition(wishListData.RecipeKey);
                            yield return ApplyBrewingResultToWishListPopup.Show(true, recipeItem, quantity + bonusAmount, wishListData.Amount);
                        }
                    }
                    // Waits for two animation events in order, clearing the slot before each one
                    // so the first message cannot satisfy the second wait.
                    IEnumerator Result_Fail()
                    {
                        PrepareAnimationEventReceive();
                        yield return new WaitUntil(() => IsAnimationEventReceived("Result_EllieFail"));

                        _playerAnimator!.Play("Fail");
                        PrepareAnimationEventReceive();
                        yield return new WaitUntil(() => IsAnimationEventReceived("Result_Finish"));

                        _audioPlayer.StopCurrentAudio(0);
                        Animator.SetBool("Ignite", false);

                        var itemDefinitionAmounts = recipe.Ingredients.Select(x => new ItemDefinitionAmount(x, quantity)).ToArray();
                        // This is a separate array, so replacing its entries leaves
                        // itemDefinitionAmounts intact for the popup's "before" list.
                        ItemDefinitionAmount[] remainingIngredients = itemDefinitionAmounts.ToArray();

                        // For every entry returned, the amount is subtracted from the matching
                        // recipe ingredient. If an ingredient listed at quantity 4 gets an entry
                        // of 2, it shows 2 remaining. Entries that match no recipe ingredient are
                        // ignored.
                        var failedResult = Brewer.BrewFail(recipe, quantity, 0.5f, null);
                        foreach (var ingredient in failedResult)
                        {
                            var index = System.Array.FindIndex(remainingIngredients, x => x.ItemDefinition == ingredient.ItemDefinition);
                            if (index >= 0)
                            {
                                int amount = remainingIngredients[index].Amount - ingredient.Amount;
                                remainingIngredients[index] = new(ingredient.ItemDefinition, amount);
                            }
                        }

                        // A failure is logged with zero produced and zero bonus items.
                        Log(recipe, _statsMetadata, 0, 0, isAutoBrewing, false, score, PropID);
                        yield return BrewingFailurePopup.Show(
                            hideOtherUIs: true, recipe.OutputItem, quantity, isAutoBrewing, itemDefinitionAmounts, remainingIngredients);

                        _playerAnimator.Play("Standing");
                        UnlockAchievement();

                        static void UnlockAchievement()
                        {
                            StatsAndAchievement.StatsAndAchievementManager stats = Manager.Get<StatsAndAchievement.StatsAndAchievementManager>();
                            stats.UnlockAchievement("ACH_BREWING_FAILED");
                        }
                    }
                    IEnumerator Result_ClearHue()
                    {
                        // Resetting the Result layer to Ready and setting Success and BonusApplied
                        // lets the animator choose which result branch to play.
                        Animator.Play("Ready", Animator.GetLayerIndex("Result"));
                        Animator.SetBool("Success", success);
                        Animator.SetBool("BonusApplied", bonusAmount > 0);

                        PrepareAnimationEventReceive();
                        yield return new WaitUntil(() => IsAnimationEventReceived("Result_ClearHue"));

                        // The hue is reset at once rather than faded, when the animation signals
                        // the moment to clear it.
                        SetWaterHue(0, immediately: true);
                    }

                    if (!isAutoBrewing)
                        yield return GamePlay();
                    else
                        yield return AutoBrewing();

                    if (success)
                        success = Brew();

                    yield return Result_ClearHue();

                    if (success)
                        yield return Result_Success();
                    else
                        yield return Result_Fail();
               }
            }

            _brewingCoroutine = StartCoroutine(Flow());
        }
        /// <summary>
        /// The order matters: the custom blends are swapped in before the priority rises, so the
        /// blend into the brewing camera uses them. The start event fires only after that blend
        /// completes.
        /// </summary>
        private IEnumerator Setup(BrewingRecipe recipe, int quantity, bool isAutoBrewing)
        {
            _interactableObject.SetActive(false);

            PauseController.Pause(PauseType.All, new PauseResumeExecuteInfo(this, null));

            // Switches to the brewing input map. Cleanup returns to the previous map.
            GameInputManager.SwitchCurrentActionMapWithBinding("UI.NewBrewing", true);

            UIManager.GetRootUI("DefaultUI").Open<BrewingFlowPageUIView>();

            CinemachineBrain cinemachineBrain = CinemachineCore.Instance.FindPotentialTargetBrain(_brewingVirtualCamera);

            _cachedPreviousBlenderSettings = cinemachineBrain.m_CustomBlends;
            cinemachineBrain.m_CustomBlends = _blenderSettings;
            _brewingVirtualCamera.Priority = 20;

            Animator.SetBool("IsAvailable", true);

            yield return new WaitCameraBlending(cinemachineBrain);

            _onStartBrewing.Invoke();
        }
        /// <summary>
        /// Reverses Setup. It resets every animator parameter the flow touched, resets the water,
        /// and closes the root UI. It then drops the camera priority and waits for the blend out
        /// before restoring the previous blends, so the blend back still uses the brewing settings.
        /// Input, pause and the interactable are restored after that, and the success or failure
        /// event fires last.
        /// </summary>
        private IEnumerator Cleanup(BrewingRecipe recipe, bool success)
        {
            Animator.SetBool("Success", false);
            Animator.SetBool("BonusApplied", false);

            Animator.SetBool("IsAvailable", false);
            Animator.SetBool("Ignite", false);
            Animator.SetFloat("FirePower", 0);
            Animator.SetFloat("LadleDirection", 0);                
            SetFlipWaterSpriteRenderer(false);
            SetInvincibleMode(false);

            SelectedIngredients.Clear();

            SetWaterHue(0, immediately: true);

            UIManager.GetRootUI("DefaultUI").Close();

            _brewingVirtualCamera.Priority = 0;

            CinemachineBrain brain = CinemachineCore.Instance.FindPotentialTargetBrain(_brewingVirtualCamera);

            yield return new WaitCameraBlending(brain);

            brain.m_CustomBlends = _cachedPreviousBlenderSettings;

            GameInputManager.SwitchCurrentActionMapToPreviousActionMap();
            PauseController.Resume(PauseType.All, new PauseResumeExecuteInfo(this, null));

            _interactableObject.SetActive(true);

            if (success)
                _onSuccessBrewing.Invoke(recipe.OutputItem.name);
            else
                _onFailureBrewing.Invoke();
        }
        /// <summary>
        /// Maps the 0..100 score onto the gauge, so 45 shows 0.45.
        /// </summary>
        public void OnScoreChanged(int score)
        {
            LifeUIView.Amount = score / 100.0f;
        }
        public void OnProgressChanged(float progress)
        {
            _progressGauge.SetFillAmount(progress);
        }
        /// <summary>
        /// Called by the animation event relay. It overwrites any message that has not been
        /// consumed yet.
        /// </summary>
        void IBrewingAnimationEventReceiver.Received(string message)
        {
            _receivedMessage = message;
        }
        public void PrepareAnimationEventReceive()
        {
            _receivedMessage = null;
        }
        /// <summary>
        /// A matching message is consumed so it cannot end a later wait. Any other message is left
        /// in place, and the WaitUntil keeps polling every frame.
        /// </summary>
        public bool IsAnimationEventReceived(string message)
        {
            if (_receivedMessage == message)
            {
                _receivedMessage = null;
                return true;
            }
            return false;
        }
        /// <summary>
        /// Besides mirroring the sprite, it sets the local X to -0.0625 when flipped and 0
        /// otherwise, replacing any other X offset.
        /// </summary>
        public void SetFlipWaterSpriteRenderer(bool flip)
        {
            _waterSpriteRenderer.flipX = flip;
            Vector3 localPosition = _waterSpriteRenderer.transform.localPosition;
            localPosition.x = flip ? -0.0625f : 0f;
            _waterSpriteRenderer.transform.localPosition = localPosition;
        }
        /// <summary>
        /// When shown, the guide is snapped back to its pivot position.
        /// </summary>
        public void Ladle_SetLadleGuideImageVisibility(bool visible)
        {
            _ladleGuideImageTransform.gameObject.SetActive(visible);

            if (visible)
                _ladleGuideImageTransform.position = _ladleGuideImagePivotTransform.position;
        }
        /// <summary>
        /// Swaps the normal ladle sprite and FX for the interrupter animator, or back again. It
        /// does nothing if the ladle body has no SpriteRenderer.
        /// </summary>
        public void Ladle_SetInterrupterBodyImageVisibility(bool visible)
        {
            if (Ladle_LadleBodyTransform.GetComponent<SpriteRenderer>() is SpriteRenderer spriteRenderer)
            {
                spriteRenderer.enabled = !visible;
                Ladle_LadleFXGameObject.SetActive(!visible);
                Ladle_LadleInterrupterAnimator.gameObject.SetActive(visible);
            }
        }
        /// <summary>
        /// Here invincible mode is shown only as the life gauge outline.
        /// </summary>
        public void SetInvincibleMode(bool on)
        {
            LifeUIView.OutlineVisibility = on;
        }
        /// <summary>
        /// Play starts both particles together. Stopping halts the UI smoke at once, but the world
        /// smoke only after _smokeParticleStopDelay.
        /// </summary>
        public void FireControl_SetSmokeParticle(bool play)
        {
            if (play)
            {
                _fireControl_Interrupter_SmokeParticle.Play();
                _fireControl_Interrupter_SmokeUIParticle.Play();
            }
            else
            {
                StartCoroutine(Sequence());
                _fireControl_Interrupter_SmokeUIParticle.Stop();
            }

            IEnumerator Sequence()
            {
                yield return new WaitForSeconds(_smokeParticleStopDelay);
                _fireControl_Interrupter_SmokeParticle.Stop();
            }
        }
        /// <summary>
        /// Stops and clears both particles immediately. A delayed stop already scheduled by
        /// FireControl_SetSmokeParticle will still run later.
        /// </summary>
        public void FireControl_ClearSmokeParticle()
        {
            _fireControl_Interrupter_SmokeUIParticle.Stop();
            _fireControl_Interrupter_SmokeUIParticle.Clear();
            _fireControl_Interrupter_SmokeParticle.Stop();
            _fireControl_Interrupter_SmokeParticle.Clear();
        }
        public void InvokeEvent_OnLadleStirring()
        {
            _onLadleStirring.Invoke();
        }
        public void InvokeEvent_OnLadleButtonMashing()
        {
            _onLadleButtonMashing.Invoke();
        }
        public void HideAllKeyGuides()
        {
            KeyGuide_FireControl.SetActive(false);
            KeyGuide_LadleStir.SetActive(false);
            KeyGuide_IngredientSelect.SetActive(false);
        }
        /// <summary>
        /// The immediate path writes the shared water material directly. The faded path shows a
        /// preview sprite carrying the new hue, fades it in over 0.4 seconds, then writes the hue
        /// to the material and hides the preview. Awake and OnApplicationQuit both reset the
        /// material to 0.
        /// </summary>
        public void SetWaterHue(float hue, bool immediately = false)
        {
            if (immediately)
            {
                _waterMaterial.SetFloat(HUE_PROPERTY_ID, hue);
                return;
            }

            // fade 효과
            _waterColorSwapPreviewSpriteRenderer.gameObject.SetActive(true);
            Color color = _waterColorSwapPreviewSpriteRenderer.color;
            color.a = 0;
            _waterColorSwapPreviewSpriteRenderer.color = color;

            _propertyBlockCache ??= new();

            // Reading the block first keeps any other values it already holds when the hue is
            // written.
            _waterColorSwapPreviewSpriteRenderer.GetPropertyBlock(_propertyBlockCache);
            _propertyBlockCache.SetFloat(HUE_PROPERTY_ID, hue);
            _waterColorSwapPreviewSpriteRenderer.SetPropertyBlock(_propertyBlockCache);

            // Killing without completing drops an earlier fade's OnComplete, so an interrupted
            // fade never writes its hue to the material.
            _waterColorSwapPreviewSpriteRenderer.DOKill(complete: false);
            _waterColorSwapPreviewSpriteRenderer.DOFade(1, 0.4f).OnComplete(() => 
            {
                color = _waterColorSwapPreviewSpriteRenderer.color;
                color.a = 0;
                _waterColorSwapPreviewSpriteRenderer.color = color;

                _waterColorSwapPreviewSpriteRenderer.gameObject.SetActive(false);
                _waterMaterial.SetFloat(HUE_PROPERTY_ID, hue);
            });
        }
        #endregion

        private MaterialPropertyBlock? _propertyBlockCache;
        /// <summary>
        /// Set in Start and used by Result_Success to look up wish-list entries.
        /// </summary>
        private WishListRegisterManager _wishListRegisterManager;
        private void Awake()
        {
            SetWaterHue(0, immediately: true);
        }
        /// <summary>
        /// FetchStatsData reads PropID, so the parent PropObject must exist by the time Start runs.
        /// </summary>
        private void Start()
        {
            FetchStatsData();

            _playerAnimator = PlayerCharacterFinder.GetComponentOfPC<Animator>();

            _wishListRegisterManager = Manager.Get<WishListRegisterManager>();
        }
        private void OnApplicationQuit()
        {
            SetWaterHue(0, immediately: true);
        }
        /// <summary>
        /// Looks up this pot's row by PropID. If the row is missing, the default stats are kept and
        /// _statsMetadata stays null.
        /// </summary>
        protected override void FetchStatsData()
        {
            if (!ContentDatabaseHandler.GetTable<WorkbenchTableAsset>().TryGetStats(PropID, out var workbenchInfo)
                || workbenchInfo is null)
            {
                Debug.LogError($"[BrewingFlowHandler] 작업 도구 스펙 설정 테이블에서 '{PropID}'인 데이터를 찾지 못했습니다, 기본 설정을 사용합니다.", gameObject);
                return;
            }

            _statsMetadata = workbenchInfo.StatsMetadata;

            ApplyStatsData(workbenchInfo.BaseStats);
        }
        /// <summary>
        /// Only pot stats are accepted. Any other stats type is ignored and the previous data is
        /// kept.
        /// </summary>
        protected override void ApplyStatsData(WorkbenchStatsData statsData)
        {
            if (statsData is not PotWorkbenchStatsData potStatsData)
                return;

            _statsData = potStatsData;
        }
    }
}
