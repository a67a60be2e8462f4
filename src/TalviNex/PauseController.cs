/*
 * Tracks three independent pause stacks of string keys, one each for input, game time and Unity
 * time. A PauseResumeExecuteInfo is turned into a key by ToString, and a null info becomes the
 * empty key. Pause and resume events fire only when a stack goes from empty to holding an entry
 * and back again. Whenever the Unity-time stack changes, Time.timeScale is recalculated as either
 * 0 or the stored scale. Every call is added to a capped log for debugging. The stacks are saved
 * and loaded through registered OrderableOperations without raising any events.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using TalviNex.Save;
using UnityEngine;

namespace TalviNex
{
    /// <summary>
    /// Pauses input, game time and Unity time. Each is paused while its stack holds an entry: a
    /// pause pushes the executor onto the stack of every part its type names, and the matching
    /// resume takes one entry of that executor off again. The stacks are saved with the session.
    /// </summary>
    public static class PauseController
    {
        /// <summary>
        /// Once the log holds more than 200 lines, the oldest lines are dropped.
        /// </summary>
        private const int MAX_LOG_LINES = 200;

        /// <summary>
        /// Lists are used instead of Stack, so a resume can remove the last entry for its key from
        /// anywhere in the stack.
        /// </summary>
        private static readonly List<string> _inputStack = new List<string>();
        private static readonly List<string> _gameTimeStack = new List<string>();
        private static readonly List<string> _unityTimeStack = new List<string>();
        private static readonly Queue<string> _callLogs = new Queue<string>();
        /// <summary>
        /// The scale to use whenever Unity time is not paused; it is kept while paused and applied
        /// again when the last pause ends.
        /// </summary>
        private static float _timeScale = 1f;
        private static OrderableOperation _saveOperation;
        private static OrderableOperation _loadOperation;

        public static event Action OnInputPause;
        public static event Action OnInputResume;
        public static event Action OnGameTimePause;
        public static event Action OnGameTimeResume;
        public static event Action OnUnityTimePause;
        public static event Action OnUnityTimeResume;

        public static bool IsInputPaused => _inputStack.Count > 0;
        public static bool IsGameTimePaused => _gameTimeStack.Count > 0;
        public static bool IsUnityTimePaused => _unityTimeStack.Count > 0;

        /// <summary>
        /// Time.timeScale while Unity time is not paused.
        /// </summary>
        public static float TimeScale
        {
            get => _timeScale;
            set
            {
                _timeScale = value;
                // While Unity time is paused, Time.timeScale stays at 0; the new value only takes
                // effect after the last pause is resumed.
                ApplyUnityTimeScale();
            }
        }

        /// <summary>
        /// The pause and resume calls, oldest first.
        /// </summary>
        public static string PauseResumeCallStackLogs => string.Join("\n", _callLogs);

        /// <summary>
        /// What each stack holds now.
        /// </summary>
        public static string StackLogs =>
            $"<Pause>\n  Input: {string.Join(", ", _inputStack)}\n  GameTime: {string.Join(", ", _gameTimeStack)}\n  UnityTime: {string.Join(", ", _unityTimeStack)}";

        [RuntimeInitializeOnLoadMethod(RuntimeInitializeLoadType.SubsystemRegistration)]
        private static void Initialize()
        {
            OnInputPause = OnInputResume = null;
            OnGameTimePause = OnGameTimeResume = null;
            OnUnityTimePause = OnUnityTimeResume = null;
            _inputStack.Clear();
            _gameTimeStack.Clear();
            _unityTimeStack.Clear();
            _callLogs.Clear();
            _timeScale = 1f;

            // Unregisters the operations registered by an earlier reset before registering new
            // ones, so Save and Load do not run twice.
            if (_saveOperation != null)
            {
                SaveOperationHandler.UnregisterOperationToEvent(_saveOperation, _loadOperation);
            }
            _saveOperation = new OrderableOperation(Save, OrderableOperation.PredefinedOrder.PauseController, OrderableOperation.Priority.VeryHigh);
            _loadOperation = new OrderableOperation(Load, OrderableOperation.PredefinedOrder.PauseController, OrderableOperation.Priority.VeryHigh);
            SaveOperationHandler.RegisterOperationToEvent(_saveOperation, _loadOperation);
        }

        public static void Pause(PauseType type, PauseResumeExecuteInfo info)
        {
            // The executor must produce the same string when resuming as it did when pausing, or
            // the resume will not find the entry. Every call without info shares the empty key.
            var key = info?.ToString() ?? string.Empty;
            Log("Pause", type, key);
            // One call with several flags pushes the same key onto each stack it names.
            if (type.HasFlag(PauseType.Input)) Push(_inputStack, key, OnInputPause);
            if (type.HasFlag(PauseType.GameTime)) Push(_gameTimeStack, key, OnGameTimePause);
            if (type.HasFlag(PauseType.UnityTime))
            {
                // The Unity-time event is not passed to Push, so it fires only after timeScale is
                // already 0.
                Push(_unityTimeStack, key, null);
                ApplyUnityTimeScale();
                if (_unityTimeStack.Count == 1) OnUnityTimePause?.Invoke();
            }
        }

        /// <summary>
        /// Takes back one pause of the same executor; a part it did not pause stays as it is.
        /// </summary>
        public static void Resume(PauseType type, PauseResumeExecuteInfo info)
        {
            var key = info?.ToString() ?? string.Empty;
            Log("Resume", type, key);
            if (type.HasFlag(PauseType.Input)) Pop(_inputStack, key, OnInputResume);
            if (type.HasFlag(PauseType.GameTime)) Pop(_gameTimeStack, key, OnGameTimeResume);
            // timeScale is only reapplied, and the event only considered, if an entry was actually
            // removed.
            if (type.HasFlag(PauseType.UnityTime) && Pop(_unityTimeStack, key, null))
            {
                ApplyUnityTimeScale();
                // The event fires after the stored scale has been restored.
                if (_unityTimeStack.Count == 0) OnUnityTimeResume?.Invoke();
            }
        }

        /// <summary>
        /// Empties the stacks of the given parts, whoever paused them.
        /// </summary>
        public static void ForceResume(PauseType type = PauseType.Pause)
        {
            Log("ForceResume", type, string.Empty);
            if (type.HasFlag(PauseType.Input)) Clear(_inputStack, OnInputResume);
            if (type.HasFlag(PauseType.GameTime)) Clear(_gameTimeStack, OnGameTimeResume);
            // The resume event fires only if Unity time was actually paused.
            if (type.HasFlag(PauseType.UnityTime) && _unityTimeStack.Count > 0)
            {
                _unityTimeStack.Clear();
                ApplyUnityTimeScale();
                OnUnityTimeResume?.Invoke();
            }
        }

        /// <summary>
        /// Drops every pause without raising the resume events (a new session starts).
        /// </summary>
        public static void Reset()
        {
            Log("Reset", PauseType.Pause, string.Empty);
            _inputStack.Clear();
            _gameTimeStack.Clear();
            _unityTimeStack.Clear();
            // The stacks are now empty, so this restores the stored scale, and no resume events
            // are raised.
            ApplyUnityTimeScale();
        }

        private static void Push(List<string> stack, string key, Action onPause)
        {
            stack.Add(key);
            // Only the first entry raises the pause event; if A and then B pause, only A's push
            // fires it.
            if (stack.Count == 1) onPause?.Invoke();
        }

        private static bool Pop(List<string> stack, string key, Action onResume)
        {
            // Removes the most recent entry for the key; for example, [A, B, A] resumed by A
            // becomes [A, B].
            var index = stack.LastIndexOf(key);
            if (index < 0)
            {
                // A resume with no matching entry only logs a warning; the stack and the events
                // stay unchanged.
                Debug.LogWarning($"[PauseController] '{key}' resumed what it had not paused.");
                return false;
            }

            stack.RemoveAt(index);
            if (stack.Count == 0) onResume?.Invoke();
            return true;
        }

        private static void Clear(List<string> stack, Action onResume)
        {
            // Clearing an empty stack raises no resume event.
            if (stack.Count == 0) return;
            stack.Clear();
            onResume?.Invoke();
        }

        private static void ApplyUnityTimeScale()
        {
            UnityEngine.Time.timeScale = IsUnityTimePaused ? 0f : _timeScale;
        }

        private static void Log(string call, PauseType type, string key)
        {
            // Each line starts with the frame number, so calls can be matched to frames when
            // reading the log.
            _callLogs.Enqueue($"[{UnityEngine.Time.frameCount}] {call}({type}) {key}");
            while (_callLogs.Count > MAX_LOG_LINES) _callLogs.Dequeue();
        }

        private static IEnumerator Save()
        {
            // ToList saves a copy of each stack as it is at this moment.
            SaveFunction.Save("System_Pause_Input_Stack", _inputStack.ToList());
            SaveFunction.Save("System_Pause_GameTime_Stack", _gameTimeStack.ToList());
            SaveFunction.Save("System_Pause_UnityTime_Stack", _unityTimeStack.ToList());
            yield break;
        }

        private static IEnumerator Load()
        {
            Restore(_inputStack, "System_Pause_Input_Stack");
            Restore(_gameTimeStack, "System_Pause_GameTime_Stack");
            Restore(_unityTimeStack, "System_Pause_UnityTime_Stack");
            // The loaded stacks set timeScale directly; pause and resume events are not raised for
            // them.
            ApplyUnityTimeScale();
            yield break;
        }

        private static void Restore(List<string> stack, string key)
        {
            // Cleared even when nothing was saved under the key, so a missing key loads as
            // unpaused.
            stack.Clear();
            if (SaveFunction.Load(key, out List<string> saved) && saved != null)
            {
                stack.AddRange(saved);
            }
        }
    }
}
