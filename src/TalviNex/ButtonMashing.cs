/*
 * Tracks one mashing session over a set of input action names. StartMashing calls
 * PauseController.Pause, binds every path through an InputActionBinder to InputMashing and raises
 * OnStartMashing; each counted press raises OnInputMashing; EndMashing unbinds, raises
 * OnEndMashing and calls Resume. The MashingType decides which presses count.
 */
using System;
using UnityEngine;

namespace TalviNex
{
    public class ButtonMashing
    {
        public bool IsMashing { get; private set; }

        public Action OnStartMashing;
        public Action OnInputMashing;
        public Action OnEndMashing;

        private readonly InputActionBinder _inputBinder;

        private string[] _inputActionPaths;
        private MashingType _mashingType;
        /// <summary>
        /// Position in _inputActionPaths of the last accepted press in Sequential mode; -1 means
        /// none yet, so the first expected action is index 0.
        /// </summary>
        private int _selectedIndex;

        private PauseResumeExecuteInfo _pauseResumeExecuteInfo;

        public ButtonMashing(string[] inputActionPaths, MashingType mashingType)
        {
            _inputBinder = new InputActionBinder();

            _pauseResumeExecuteInfo = new PauseResumeExecuteInfo(nameof(ButtonMashing));

            _inputActionPaths = inputActionPaths;
            _mashingType = mashingType;
        }

        public void StartMashing()
        {
            // A second start while running only logs an error, so the pause and the bindings are
            // not applied twice.
            if (!IsMashing)
            {
                PauseController.Pause(PauseType.All, _pauseResumeExecuteInfo);

                IsMashing = true;
                _selectedIndex = -1;
                foreach (string inputActionPath in _inputActionPaths)
                {
                    _inputBinder.Bind((inputActionPath, InputMashing));
                }

                OnStartMashing?.Invoke();
            }
            else
            {
                Debug.LogError($"[{nameof(ButtonMashing)}] 연타 기능이 종료되지 않은 채 다시 시작되었습니다.");
            }
        }

        private void InputMashing(UnityEngine.InputSystem.InputAction.CallbackContext value)
        {
            if (!IsMashing) return;

            // Only the started phase is counted, so later phases of the same press are ignored.
            if (value.started)
            {
                switch (_mashingType)
                {
                    case MashingType.Sequential:
                        {
                            // The expected index wraps: with three paths and _selectedIndex 2,
                            // Mathf.Repeat(3, 3) gives 0. A press whose action name sits at
                            // another position, or is absent (IndexOf gives -1), is ignored.
                            int index = (int)Mathf.Repeat(_selectedIndex + 1, _inputActionPaths.Length);

                            if (Array.IndexOf(_inputActionPaths, value.action.name) == index)
                            {
                                _selectedIndex = index;
                                OnInputMashing?.Invoke();
                            }
                        }
                        break;
                    case MashingType.Random:
                        {
                            OnInputMashing?.Invoke();
                        }
                        break;
                }
            }
        }

        public void EndMashing()
        {
            // IsMashing is cleared first, so any callback still arriving is dropped by the check
            // in InputMashing.
            IsMashing = false;
            _inputBinder.Unbind();
            OnEndMashing?.Invoke();

            PauseController.Resume(PauseType.All, _pauseResumeExecuteInfo);
        }
    }
}
