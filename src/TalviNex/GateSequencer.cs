using NaughtyAttributes;
using NodeCanvas.Framework;
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.Serialization;

namespace TalviNex
{

/// <summary>
/// Plays a graph-driven cutscene in two cases: when its gate is entered, or when a level loads
/// whose destination name equals this object's name. Only one sequencer may run at a time across
/// all instances.
/// </summary>
public class GateSequencer : MonoBehaviour
{
    [SerializeField]
    [InfoBox("GateSequencer는 MonoGate에서 지정되었다면 게이트에 진입 시 실행되고,\n이 오브젝트가 있는 레벨에 진입했을 때, 도착지로 설정 된 이름이 이 오브젝트의 이름과 동일한 경우 실행됩니다.")]
    [Label("FSM 컴포넌트"), Required("연출에 사용하려는 FSM을 지정해주세요.")]
    [FormerlySerializedAs("_sequencingFSM")]
    GraphOwner _sequencingGraphOwner;
    [field: SerializeField, Label("시퀀스 진행 중 조작 가능")] public bool AllowInputWhileSequenceRunning { get; private set; }
    [field: SerializeField, Label("시퀀스 진행 중 플레이어 표시")] public bool ShowPlayerWhileSequenceRunning { get; private set; }

    Coroutine _sequencingCoroutine;
    GameObject _trevelingObject;
    PauseResumeExecuteInfo _pauseResumeExecuteInfo;

    public bool IsRunning => _sequencingCoroutine != null;

    /// <summary>
    /// Process-wide lock. StartSequence refuses to start while another instance holds it, and
    /// FinalizeSequence clears it only if this instance holds it.
    /// </summary>
    public static GateSequencer RunningSequencer { get; private set; }

    void Reset() => OnValidate();  // 초기회
    void OnValidate()
    {
        MonoGate gate;
        if (TryGetComponent(out gate))  // 같은 오브젝트에 게이트가 있을 경우
        {
            gate.FetchGateSequencer();  // gateSequencer에 자신을 재설정해줌
        }
            
    }

    void Awake()
    {
        // Resume in FinalizeSequence uses this field; SequenceRoutine renews it when it pauses, so
        // both carry the object's name at that time.
        _pauseResumeExecuteInfo = new PauseResumeExecuteInfo(this, null);
    }

    void OnEnable()
    {
        if(_sequencingGraphOwner == false) return;

        // The graph object starts inactive, so the sequence only runs through StartSequence.
        _sequencingGraphOwner.StopBehaviour();  // OnAwake OnStart이 비정상 종료 되었을 때 안전장치
        _sequencingGraphOwner.gameObject.SetActive(false);
        _sequencingCoroutine = null;

        // Subscribes only when the last level transition targeted this object by name. Otherwise
        // nothing plays on arrival.
        if (gameObject.activeInHierarchy == false || GameLevelTransistor.LastDestinationName != gameObject.name) return;

        GameLevelTransistor.OnEnterGameLevelCompleted -= OnEnterGameLevel;  // 중복 구독 방지
        GameLevelTransistor.OnEnterGameLevelCompleted += OnEnterGameLevel;
    }

    void OnEnterGameLevel(string sceneName, GameObject transferredObject)
    {
        // One-shot: unsubscribes before running, so a later level entry does not replay the
        // sequence.
        GameLevelTransistor.OnEnterGameLevelCompleted -= OnEnterGameLevel;

        if (ShowPlayerWhileSequenceRunning)  // 연출이 진행되는 동안 플레이어가 보이도록 한다면(연출이 지형바깥에서 플레이어를 조작하는 등의 방식일 때)
        {
            StartSequence(transferredObject);
        }
        else   // 연출이 진행되는 동안 플레이어가 보이지 않도록 한다면(게이트를 입장할 때 플레이어가 연출을 갖도록 할 때)
        {
            // The player was hidden for the sequence and is shown again only after the graph ends.
            // The null check covers a player destroyed meanwhile.
            StartSequence(transferredObject, () =>
            {
                if (transferredObject == false) return;

                transferredObject.SetActive(true);
            });  // 연출 끝나고 SetActive하기
        }
    }

    void OnDisable()
    {
        GameLevelTransistor.OnEnterGameLevelCompleted -= OnEnterGameLevel;

        // OnDisable은 무조건 시퀀스를 종료함
        // 이벤트 처리로 문제가 발생 시, 이 시점에서 처리
        if (IsRunning)
        {
            // CancelSequence stops the coroutine and runs FinalizeSequence, so the pause,
            // RunningSequencer and the hidden player are released here.
            CancelSequence();
        }
    }
    /// <summary>
    /// Recomputes the same pause flags that SequenceRoutine used, so Resume releases exactly what
    /// was paused.
    /// </summary>
    public void CancelSequence()
    {
        PauseType pauseType = PauseType.VFX;

        if (AllowInputWhileSequenceRunning == false) pauseType |= PauseType.CameraControl;

        if(ShowPlayerWhileSequenceRunning == false && _trevelingObject) _trevelingObject.gameObject.SetActive(true);  // 시퀀스 도중 강제 중단될 경우, 플레이어 숨기기 해제

        // 실행중인 코루틴/그래프 강제 종료
        StopCoroutine(_sequencingCoroutine);
        _sequencingCoroutine = null;
        FinalizeSequence(pauseType);
    }

    // 이동 연출 시작
    internal void StartSequence(GameObject trevelingObject, Action finishCallback = null)
    {
        if (IsRunning)
        {
            Debug.Log("[GateSequencer] 시퀀스가 이미 실행 중입니다.", gameObject);
            return;
        }
        else if (RunningSequencer) // 이미 연출이 실행 중이라면
        {
            Debug.Log("[GateSequencer] 실행 중인 게이트 시퀀서가 이미 있습니다.", RunningSequencer.gameObject);
            return;
        }
        // Claims the global lock before starting the coroutine. This way a second StartSequence in
        // the same frame is rejected.
        RunningSequencer = this;
        _trevelingObject = trevelingObject;
        _sequencingCoroutine = StartCoroutine(SequenceRoutine(finishCallback));
    }

    IEnumerator SequenceRoutine(Action finishCallback)
    {
        _pauseResumeExecuteInfo = new PauseResumeExecuteInfo(this, null);
        PauseType pauseType = PauseType.VFX;

        // Camera control is added to the pause only when input is disallowed. Example: with input
        // disallowed, the flags are VFX | CameraControl.
        if (AllowInputWhileSequenceRunning == false) pauseType |= PauseType.CameraControl; // 시퀀스 도중 조작 불가 해제 경우 조작 불가

        // 연출 시작
        PauseController.Pause(pauseType, _pauseResumeExecuteInfo);
        if (ShowPlayerWhileSequenceRunning == false && _trevelingObject) _trevelingObject.gameObject.SetActive(false);
        _sequencingGraphOwner.gameObject.SetActive(true);
        // Restart rather than Start, so a graph left from an earlier run begins from its entry
        // again.
        _sequencingGraphOwner.RestartBehaviour();

        // 연출 모두 끝날 떄까징 대기
        yield return new WaitUntil(() => _sequencingGraphOwner.isRunning == false);

        // Finalize runs before the callback, so the callback sees the lock released and the pause
        // lifted.
        FinalizeSequence(pauseType);
        finishCallback?.Invoke();
    }

    void FinalizeSequence(PauseType pauseType)
    {
        _sequencingGraphOwner.gameObject.SetActive(false);
        PauseController.Resume(pauseType, _pauseResumeExecuteInfo);

        if (RunningSequencer == this)
        {
            RunningSequencer = null;
        }
        _sequencingCoroutine = null;
        _trevelingObject = null;
    }
}
}
