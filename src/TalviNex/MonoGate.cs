/*
 * A trigger-area gate that sends objects carrying GateUser to the scene it links to, by building a
 * GameLevelTransitionData and handing it to the GameLevelTransistor manager. Objects arrive
 * through OnTriggerEnter2D, or through an interaction that resolves the interactor's ObjectParent.
 * A player, on a gate that allows players, may first run the attached GateSequencer, and the
 * transition then starts only when that sequence ends. Non-player objects transition directly,
 * with no usage tracking. Player transitions record usage, remember this gate's exit name for
 * emergency escape, and write a log entry.
 */
using NaughtyAttributes;
using TalviNex;
using UnityEngine;
using UnityEngine.Events;
using GameplayIngredients;

namespace TalviNex
{
[DisallowMultipleComponent]
[RequireComponent(typeof(BoxCollider2D))]
public class MonoGate : MonoBehaviour, IGate
{
    public global::SceneReference SceneReference
    {
        get => _sceneReference;
        set => _sceneReference = value;
    }

    public GameLevel GameLevel
    {
        get => _gameLevel;
        set => _gameLevel = value;
    }
    public event UnityAction OnFinish
    {
        add => _onFinish.AddListener(value);
        remove => _onFinish.RemoveListener(value);
    }
    /// <summary>
    /// Example: shared key "A" and id "1" give "A_1". IsUnlocked checks only the shared key, so
    /// gates sharing it report the same unlock state, while UseCount is per full key.
    /// </summary>
    public string FullKey => _sharedKey + "_" + _id;
    public bool IsUnlocked => GateUsageDataHandler.IsUnlocked(_sharedKey);
    public int UseCount => GateUsageDataHandler.GetUseCount(FullKey);
    public static string LastPassedGateExitName => _lastPassedGateExitName;
    public string ConnectedSceneName => _sceneReference.SceneName;
    public string ExitName => _exitName;

    /// <summary>
    /// The object name is read at call time, so the exit name follows any renaming done by
    /// Initialize.
    /// </summary>
    string _exitName => name + "_Exit";
    /// <summary>
    /// Static, so it holds the exit of the most recent escapable gate a player passed, across all
    /// gates.
    /// </summary>
    static string _lastPassedGateExitName;
    [Header("특수 이름 사용")]
    [SerializeField, Tooltip("게이트 이름 자동 설정을 해제합니다. 동일한 씬으로 연결 되는 둘 이상의 게이트를 구분하기 위해 사용합니다.")] bool _useSpecialName;

    [Header("씬 연결")]
    [SerializeField, Tooltip("현재 게이트를 통과하였을 때 연결 될 씬을 설정합니다.")] global::SceneReference _sceneReference;

    [Header("레벨")]
    [SerializeField, Tooltip("필요한 경우 레벨을 부릅니다")] GameLevel _gameLevel;

    [Header("플레이어 사용 가능 여부")]
    [SerializeField] bool _isPlayerUsable = true;
    
    [Header("충돌 처리")]
    [SerializeField] BoxCollider2D _collider2D;

    [Header("[플레이어 한정] 이동 연출 시퀀스")]

    [SerializeField, Label("진입 시퀀서")] GateSequencer _sequencer;

    [SerializeField, BoxGroup("사용 데이터 관리"), Label("공유키")] string _sharedKey;
    [SerializeField, BoxGroup("사용 데이터 관리"), Label("식별자")] string _id;

    [SerializeField, Label("게이트 이용이 끝났을 때")]
    UnityEvent _onFinish = new UnityEvent();

    [Header("긴급 탈출을 사용할 때 탈출 가능한 게이트인지 여부")]
    [SerializeField, Tooltip("메뉴 UI에 존재하는 긴급 탈출을 사용할 때 해당 게이트의 위치를 사용할 것인지를 판단합니다.")] bool _escapable = true;

    /// <summary>
    /// Called from GateSequencer's editor validation, so the gate picks up a sequencer placed on
    /// the same object.
    /// </summary>
    internal void FetchGateSequencer()
    {
        _sequencer = GetComponent<GateSequencer>();
    }

    void Awake()
    {
        Initialize();
    }

    void OnValidate()
    {
        Initialize();
    }

    void Initialize()
    {
        _collider2D = GetComponent<BoxCollider2D>();
        _collider2D.isTrigger = true;

        // Unless a special name is chosen, the object is renamed to "<this scene>_<target scene>",
        // so a gate in scene Town leading to Cave becomes "Town_Cave". This runs in both Awake and
        // OnValidate.
        if (_sceneReference != null && _sceneReference.ScenePath != string.Empty && _useSpecialName == false)
        {
            string gateName = gameObject.scene.name + "_" + _sceneReference.SceneName;
            name = gateName;
        }
    }

    void OnDrawGizmos()
    {
        if (_collider2D != null)
        {
            Color color = Color.yellow;
            color.a = 0.5f;
            Gizmos.color = color;
            // Draws the collider's bounds size as a half-transparent yellow box centred on the
            // transform position.
            Gizmos.DrawCube(transform.position, _collider2D.bounds.size);
        }
        Gizmos.color = Color.red;
    }

    /// <summary>
    /// 게이트 통과
    /// Pass에서 로직 처리 끝나면, 끝났다고 신호 보내기
    /// </summary>
    public void Pass(GameObject passingObject)
    {
        // Objects without a GateUser component are ignored entirely, and no finish event fires.
        if (passingObject.GetComponent<GateUser>() == null) return;

        GameLevelTransitionData transitionData;

        // A Player-tagged object on a gate with _isPlayerUsable false matches neither branch and
        // only fires _onFinish.
        if (passingObject.CompareTag("Player") && _isPlayerUsable == true)
        {
            transitionData = new GameLevelTransitionData(_gameLevel != null ? _gameLevel.StartupScenes : null, ConnectedSceneName, passingObject, _exitName);

            if (_sequencer)
            {
                // With a sequencer, the transition and _onFinish are deferred to
                // OnSequencerFinished. If StartSequence refuses because a sequence is already
                // running, this callback is never run.
                _sequencer.StartSequence(passingObject, () => OnSequencerFinished(transitionData));
                return;
            }
            else
            {
                StartTransition(transitionData);
            }
        }
        else if (passingObject.CompareTag("Player") == false)
        {
            Coroutine ignore;
            // Non-player objects skip the usage update, the escape record and the log, and
            // _onFinish fires straight after the call.
            Manager.Get<GameLevelTransistor>().StartTransition(new GameLevelTransitionData(_gameLevel != null ? _gameLevel.StartupScenes : null, ConnectedSceneName, passingObject, _exitName, false, null, false), out ignore);
        }
        _onFinish.Invoke();
    }
        
    void UpdateUsageData()
    {
        // Usage data is skipped with a warning when either key part is empty or whitespace.
        if (string.IsNullOrWhiteSpace(_sharedKey) || string.IsNullOrWhiteSpace(_id))
        {
            Debug.LogWarning("[게이트] 게이트의 공유키 혹은 식별자가 입력되어 있지 않거나 공백문자여서 사용 데이터 갱신이 불가능 합니다. 만약, 사용 데이터가 필요한 게이트라면 공유키와 식별자를 입력해주세요.\n"
            + "게이트 이름 = " + name, this);

            return;
        }

        GateUsageDataHandler.UpdateData(_sharedKey, FullKey);
    }
    // 연출 시퀀서가 있는 경우 연출이 끝난 후 이벤트가 실행되도록 수정
    void OnSequencerFinished(GameLevelTransitionData transitionData)
    {
        // If the player was hidden during the sequence, a one-shot handler re-enables it once
        // leaving the old level completes, then unsubscribes itself.
        if (!_sequencer.ShowPlayerWhileSequenceRunning)   // 연출 도중 플레이어가 보이지 않았고
        {
            GameLevelTransistor.OnExitGameLevelCompleted += OnFadeTransitionComplete; // 페이드 이벤트 연결
        }
        StartTransition(transitionData);
        _onFinish.Invoke();

        void OnFadeTransitionComplete(string previousScene, GameObject passingObject)
        {
            GameLevelTransistor.OnExitGameLevelCompleted -= OnFadeTransitionComplete; // 페이드 이벤트 연결 해제
            passingObject.gameObject.SetActive(true);  // 통과 오브젝트 다시 부활
        }
    }

    // 공통 트랜지션 실행 로직
    void StartTransition(GameLevelTransitionData transitionData)
    {
        // Steps run in this order: start the transition, update usage, store the escape exit, then
        // log.
        Manager.Get<GameLevelTransistor>().StartTransition(transitionData, out var ignore);
        UpdateUsageData();

        // Only escapable gates overwrite the last exit name; passing a non-escapable gate keeps
        // the previous one.
        if (_escapable)
        {
            _lastPassedGateExitName = _exitName;
        }

        // Logs the gate name with the main scene of this gate's scene and the destination's main
        // scene.
        LogManager.Write(new Log_UseGate(name, GameLevel.GetMainSceneName(gameObject.scene.name), transitionData.MainScene));
    }
    
    void OnTriggerEnter2D(Collider2D other)
    {
        Pass(other.gameObject);
    }

    #region -------------------- Interact --------------------
    public void Interactable_OnInteract(GameObject interactor, string label = "")
    {
        // Passes the interactor's ObjectParent object rather than the interactor itself, so the
        // GateUser check runs on that object.
        ObjectParent op = interactor.GetComponentInParent<ObjectParent>();

        if (!op)
        {
            Debug.LogError("[MonoGate] 상호작용 신호를 받은 대상에 ObjectParent를 찾지 못했습니다.", gameObject);
            return;
        }
        Pass(op.gameObject);
    }
    #endregion
}
}
