/*
 * Spawns a hidden console prefab from Resources before the first scene loads and hooks its open
 * and close events. On opening it swaps the scene's current EventSystem for one inside the
 * console, pauses under the DebugConsole pause type, turns off player input and shows the cursor.
 * Closing undoes these steps, then runs every action queued through ReserveAction in order and
 * hides the cursor.
 */
using QFSW.QC;
using TalviNex;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;

public static class QuantumConsoleExtension
{
    static QuantumConsole _quantumConsole = null;
    static EventSystem    _previousEventSystem;
    static EventSystem    _debugEventSystem;
    static PauseResumeExecuteInfo _pauseResumeExecuteInfo;

    [RuntimeInitializeOnLoadMethod(RuntimeInitializeLoadType.BeforeSceneLoad)]
    static void Initialize()
    {
        // If the prefab is absent, no handlers are attached, so the console behaviour never runs
        // and reserved actions never execute.
        var prefab = Resources.Load("ExtendedQuantumConsole/ExtendedQuantumConsole");
        if (prefab)
        {
            Debug.Log("<color=green>[초기화] QuantumConsole 생성 완료</color>");

            _quantumConsole = (Object.Instantiate(prefab) as GameObject).GetComponent<QuantumConsole>();
            _quantumConsole.gameObject.hideFlags = HideFlags.HideInHierarchy;
            // One shared info object is passed to both Pause and Resume so the two calls refer to
            // the same pause entry.
            _pauseResumeExecuteInfo = new(_quantumConsole);
            _quantumConsole.OnPreActivate   += PreActivateConsoleBehaviourInternal;
            _quantumConsole.OnActivate      += ActiveConsoleBehaviourInternal;
            _quantumConsole.OnDeactivate    += DeactivateConsoleBehaviourInternal;
        }
        else
        {
            Debug.LogError($"Resources 폴더에 QuantumConsole 프리팹이 존재하지 않습니다.");
        }
    }

    #region 디버그 콘솔

    static void PreActivateConsoleBehaviourInternal()
    {
        // Captured on every opening so closing re-enables exactly the EventSystem that was active
        // before.
        _previousEventSystem = EventSystem.current;
        if (_previousEventSystem)
        {
            _previousEventSystem.enabled = false;
        }
        if(_debugEventSystem == false)
        {
            // The lookup includes inactive children because the console's EventSystem is switched
            // off whenever the console closes; the result is cached after the first open.
            _debugEventSystem = _quantumConsole.GetComponentInChildren<EventSystem>(true);
        }
        _debugEventSystem.enabled = true;
        _debugEventSystem.gameObject.SetActive(true);
    }

    static void ActiveConsoleBehaviourInternal()
    {
        PauseController.Pause(PauseType.DebugConsole, _pauseResumeExecuteInfo);
        GameInputManager.PlayerInput.DeactivateInput();
        CursorController.ShowCursor();
    }

    static void DeactivateConsoleBehaviourInternal()
    {
        PauseController.Resume(PauseType.DebugConsole, _pauseResumeExecuteInfo);

        if (GameInputManager.PlayerInput != null && GameInputManager.PlayerInput.isActiveAndEnabled)
        {
            GameInputManager.PlayerInput.ActivateInput();
        }
        if (_debugEventSystem)
        {
            _debugEventSystem.enabled = false;
            _debugEventSystem.gameObject.SetActive(false);
        }
        if (_previousEventSystem)
        {
            _previousEventSystem.enabled = true;
        }
        // Drained only after pause, input and EventSystem are restored, so queued actions run
        // against the resumed game state.
        while (_reservedActions.Count > 0)
        {
            _reservedActions.Dequeue().Invoke();
        }
        CursorController.HideCursor();
    }

    /// <summary>
    /// Actions added while the console is closed wait here until the next time it closes.
    /// </summary>
    static Queue<System.Action> _reservedActions = new();

    /// <summary>
    /// Quantum Console이 닫힌 시점에 이 함수로 인자로 받은 람다를 실행합니다. </summary>
    public static void ReserveAction(System.Action action)
    {
        _reservedActions.Enqueue(action);
    }

    #endregion
}
