/*
 * A context view that owns a list of input processors, each tied to one input action and one
 * PassiveInputType, and turns raw action values into per-frame callbacks such as press edges,
 * holds, releases and repeating navigation steps. Processors come from the inspector list or are
 * created on demand by AddInputEvent, and every callback registered for the same action and type
 * shares one processor. Selecting the context calls Activate, which hooks each processor through
 * GameInputManager, and deselecting calls Deactivate unless PreventDeactivateOnDeselect is set.
 * Input callbacks only store the latest value; Update then calls UpdateState on every processor,
 * and that decides which callbacks fire. A runtime-created processor is disposed once its last
 * callback is removed, and OnDestroy disposes them all.
 */
using System;
using System.Collections.Generic;
using NaughtyAttributes;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.InputSystem;
using UnityEngine.InputSystem.Interactions;
using UnityEngine.Serialization;

namespace TalviNex.UI.Core.UVMP.Components.Context
{
    public class PassiveInputContextUIView : ContextUIView
    {
        /// <summary>
        /// Holds the inspector-configured processors plus any created at runtime by AddInputEvent.
        /// Indices from FindListenerIndex point into this list, and entries leave it only through
        /// RemoveInputEvent and OnDestroy.
        /// </summary>
        [Label("입력 처리 설정")]
        [SerializeField] private List<PassiveInputProcessor> _inputProcessors = new();

        /// <summary>
        /// When true, OnDeselect leaves the processors hooked, so input keeps being processed after
        /// the context moves elsewhere until Deactivate is called explicitly.
        /// </summary>
        [field: SerializeField, Label("컨텍스트를 떠날 때도 상태 유지")]
        public bool PreventDeactivateOnDeselect { get; set; }

        /// <summary>
        /// Set once by EnsureInitializeSerializedListeners, so repeated OnEnable calls don't walk
        /// the list again.
        /// </summary>
        private bool _serializedProcessorsInitialized;
        /// <summary>
        /// Tracks whether Activate has hooked the processors. It guards Activate and Deactivate
        /// against repeat calls and gates UpdateInputProcessors, and AddInputEvent uses it to
        /// decide whether to hook a new processor at once.
        /// </summary>
        private bool _processorActivated;

        #region Unity Event Functions

        /// <summary>
        /// Only prepares the inspector processors. Hooking waits for OnSelect or an explicit
        /// Activate, so an enabled but unselected view reads no input.
        /// </summary>
        protected virtual void OnEnable()
        {
            // NOTE: 그 동안에는 OnEnable 에서 자동 활성화 시키지 않고, 일단 독립적으로 사용할 수 있게 함.
            EnsureInitializeSerializedListeners();
        }

        #endregion

        /// <summary>
        /// Claims every processor whose Context is still null for this view and marks it as
        /// serialized, which keeps HasEventReference true so RemoveInputEvent won't dispose it. The
        /// loop covers the whole list, so a processor added through AddInputEvent before the first
        /// OnEnable is marked the same way.
        /// </summary>
        private void EnsureInitializeSerializedListeners()
        {
            if (_serializedProcessorsInitialized)
            {
                return;
            }

            foreach (PassiveInputProcessor listener in _inputProcessors)
            {
                if (listener.Context == null)
                {
                    listener.Context = this;
                    listener.IsSerializedListener = true;
                }
            }

            _serializedProcessorsInitialized = true;
        }

        #region IContextable 의 컨텍스트 자동 활성화

        /// <summary>
        /// Activation happens only on the first selection. Re-selecting leaves the processors,
        /// their pressed flags and their timers as they are.
        /// </summary>
        protected override void OnSelect(ContextableUIView sender, bool isAlreadySelected)
        {
            // NOTE: 다시 선택된 컨텍스트면 리셋하지 않음.
            if (isAlreadySelected)
            {
                return;
            }

            Activate();
        }

        /// <summary>
        /// Deactivate unhooks every processor, and UnhookEvent clears their values, so a later
        /// selection starts from the device state that HookEvent reads again.
        /// </summary>
        protected override void OnDeselect(ContextableUIView sender)
        {
            if (PreventDeactivateOnDeselect)
            {
                return;
            }

            Deactivate();
        }

        #endregion

        /// <summary>
        /// 옵션의 뷰로 컨텍스트가 이동했을 때 설정에 따라 자동으로 호출됩니다.
        /// </summary>
        public void Activate()
        {
            // A second call while active returns early; each processor also guards itself with its
            // own hooked flag.
            if (_processorActivated)
            {
                return;
            }

            // NOTE: 읽기 처리 허용
            for (int i = 0; i < _inputProcessors.Count; i++)
            {
                _inputProcessors[i].HookEvent();
            }

            _processorActivated = true;
        }

        /// <summary>
        /// 옵션의 뷰를 떠날 때 설정에 따라 자동으로 호출됩니다.
        /// </summary>
        public void Deactivate()
        {
            if (!_processorActivated)
            {
                return;
            }

            // NOTE: 이벤트 제거
            for (int i = 0; i < _inputProcessors.Count; i++)
            {
                // UnhookEvent resets each processor's values, which can fire one last release
                // callback for a button that was held (see UnhookEvent).
                _inputProcessors[i].UnhookEvent();
            }

            _processorActivated = false;
        }

        /// <summary>
        /// Callbacks run from here in list order, using the values stored by input callbacks since
        /// the previous frame, rather than from the input callbacks themselves.
        /// </summary>
        protected virtual void Update()
        {
            UpdateInputProcessors();
        }

        private void UpdateInputProcessors()
        {
            if (!_processorActivated)
            {
                // NOTE: 비활성 상태라면, 아예 입력 처리 처리기를 업데이트 하지 않음.
                return;
            }

            // Unscaled time keeps auto-repeat and hold timing running while UnityEngine.Time.timeScale is 0,
            // for example on a paused screen.
            float deltaTime = UnityEngine.Time.unscaledDeltaTime;
            for (int i = 0; i < _inputProcessors.Count; i++)
            {
                _inputProcessors[i].UpdateState(deltaTime);
            }
        }

        /// <summary>
        /// Looks up a processor by action reference and type, and the first match wins.
        /// AddInputEvent reuses a match instead of creating another, so callbacks for one pair land
        /// on one shared processor.
        /// </summary>
        private int FindListenerIndex(InputActionReference inputActionReference, PassiveInputType type) =>
            _inputProcessors.FindIndex(listener => listener.IsMatch(inputActionReference, type));

        /// <summary>
        /// All PassiveInputType values, cached once for the overload that resets every type.
        /// </summary>
        private static readonly PassiveInputType[] PASSIVE_INPUT_TYPES = Enum.GetValues(typeof(PassiveInputType)) as PassiveInputType[];

        /// <summary>
        /// Resets every type for the reference. Each type that has no processor for it logs a
        /// warning, so a reference registered under one type produces warnings for all the others.
        /// </summary>
        public void ResetInput(InputActionReference inputActionReference)
        {
            foreach (PassiveInputType inputType in PASSIVE_INPUT_TYPES)
            {
                ResetInput(inputActionReference, inputType);
            }
        }

        /// <summary>
        /// Clears one processor's values and its previous pressed flag, leaving its hook and
        /// callbacks in place.
        /// </summary>
        public void ResetInput(InputActionReference inputActionReference, PassiveInputType type)
        {
            int index = FindListenerIndex(inputActionReference, type);
            if (index == -1)
            {
                Debug.LogWarning($"[{nameof(PassiveInputContextUIView)}] 리셋하려는 {inputActionReference.name}:{type} 입력은 등록 되지 않았습니다.", gameObject);
                return;
            }

            _inputProcessors[index].ResetState();
        }

        /// <summary>
        /// Registers a callback for an action and type, creating the processor when none matches. A
        /// null or destroyed reference is ignored.
        /// </summary>
        public void AddInputEvent(InputActionReference inputActionReference,
            PassiveInputType type,
            UnityAction<PassiveInputProcessor> processCallback)
        {
            if (!inputActionReference)
            {
                return;
            }

            int index = FindListenerIndex(inputActionReference, type);

            // NOTE: 없으면 직접 생성해서 추가해줌.
            if (index == -1)
            {
                PassiveInputProcessor invokeListener = PassiveInputProcessor.Create(inputActionReference, type);
                // A processor created while the view is active is hooked at once; otherwise
                // Activate hooks it later with the others.
                if (_processorActivated)
                {
                    invokeListener.HookEvent();
                }

                _inputProcessors.Add(invokeListener);

                // The new processor was appended, so its index is Count - 1.
                index = _inputProcessors.Count - 1;
            }

            // Each addition raises the processor's reference count. Adding the same callback twice
            // therefore takes two removals before the processor can be disposed.
            _inputProcessors[index].OnProcessed += processCallback;
        }

        public void AddPressButtonEvent(InputActionReference inputActionReference, UnityAction<PassiveInputProcessor> processCallback) =>
            AddInputEvent(inputActionReference, PassiveInputType.PressButton, processCallback);

        public void AddHoldButtonEvent(InputActionReference inputActionReference, UnityAction<PassiveInputProcessor> processCallback) =>
            AddInputEvent(inputActionReference, PassiveInputType.HoldButton, processCallback);

        public void AddReleaseButtonEvent(InputActionReference inputActionReference, UnityAction<PassiveInputProcessor> processCallback) =>
            AddInputEvent(inputActionReference, PassiveInputType.ReleaseButton, processCallback);

        public void AddUpdateButtonEvent(InputActionReference inputActionReference, UnityAction<PassiveInputProcessor> processCallback) =>
            AddInputEvent(inputActionReference, PassiveInputType.UpdateButton, processCallback);

        public void AddNavigateSingleAxisEvent(InputActionReference inputActionReference, UnityAction<PassiveInputProcessor> processCallback) =>
            AddInputEvent(inputActionReference, PassiveInputType.NavigateSingleAxis, processCallback);

        public void AddNavigateDoubleAxisEvent(InputActionReference inputActionReference, UnityAction<PassiveInputProcessor> processCallback) =>
            AddInputEvent(inputActionReference, PassiveInputType.NavigateDoubleAxis, processCallback);

        public void AddUpdateSingleAxisEvent(InputActionReference inputActionReference, UnityAction<PassiveInputProcessor> processCallback) =>
            AddInputEvent(inputActionReference, PassiveInputType.UpdateSingleAxis, processCallback);

        public void AddUpdateDoubleAxisEvent(InputActionReference inputActionReference, UnityAction<PassiveInputProcessor> processCallback) =>
            AddInputEvent(inputActionReference, PassiveInputType.UpdateDoubleAxis, processCallback);

        /// <summary>
        /// Removes a callback and disposes the processor once no callback added through OnProcessed
        /// remains and it isn't an inspector processor. A missing reference or an unmatched pair is
        /// a no-op.
        /// </summary>
        public void RemoveInputEvent(InputActionReference inputActionReference,
            PassiveInputType type,
            UnityAction<PassiveInputProcessor> processCallback)
        {
            if (!inputActionReference)
            {
                return;
            }

            int index = FindListenerIndex(inputActionReference, type);
            if (index == -1)
            {
                // NOTE: 리스너가 없으면 돌아감.
                return;
            }

            PassiveInputProcessor processor = _inputProcessors[index];

            // NOTE: 콜백 제거
            processor.OnProcessed -= processCallback;

            // NOTE: 참조 이벤트가 없으면 제거
            if (!processor.HasEventReference)
            {
                // Dispose unhooks first, which resets the processor's values, before the processor
                // leaves the list.
                processor.Dispose();

                _inputProcessors.RemoveAt(index);
            }
        }

        public void RemovePressButtonEvent(InputActionReference inputActionReference, UnityAction<PassiveInputProcessor> processCallback) =>
            RemoveInputEvent(inputActionReference, PassiveInputType.PressButton, processCallback);

        public void RemoveHoldButtonEvent(InputActionReference inputActionReference, UnityAction<PassiveInputProcessor> processCallback) =>
            RemoveInputEvent(inputActionReference, PassiveInputType.HoldButton, processCallback);

        public void RemoveReleaseButtonEvent(InputActionReference inputActionReference, UnityAction<PassiveInputProcessor> processCallback) =>
            RemoveInputEvent(inputActionReference, PassiveInputType.ReleaseButton, processCallback);

        public void RemoveUpdateButtonEvent(InputActionReference inputActionReference, UnityAction<PassiveInputProcessor> processCallback) =>
            RemoveInputEvent(inputActionReference, PassiveInputType.UpdateButton, processCallback);

        public void RemoveNavigateSingleAxisEvent(InputActionReference inputActionReference, UnityAction<PassiveInputProcessor> processCallback) =>
            RemoveInputEvent(inputActionReference, PassiveInputType.NavigateSingleAxis, processCallback);

        public void RemoveNavigateDoubleAxisEvent(InputActionReference inputActionReference, UnityAction<PassiveInputProcessor> processCallback) =>
            RemoveInputEvent(inputActionReference, PassiveInputType.NavigateDoubleAxis, processCallback);

        public void RemoveUpdateSingleAxisEvent(InputActionReference inputActionReference, UnityAction<PassiveInputProcessor> processCallback) =>
            RemoveInputEvent(inputActionReference, PassiveInputType.UpdateSingleAxis, processCallback);

        public void RemoveUpdateDoubleAxisEvent(InputActionReference inputActionReference, UnityAction<PassiveInputProcessor> processCallback) =>
            RemoveInputEvent(inputActionReference, PassiveInputType.UpdateDoubleAxis, processCallback);

        #region IDisposable

        /// <summary>
        /// Disposes every processor after the base cleanup, whether or not the view was active;
        /// UnhookEvent returns early for processors that were never hooked.
        /// </summary>
        protected override void OnDestroy()
        {
            base.OnDestroy();

            foreach (PassiveInputProcessor listener in _inputProcessors)
            {
                listener.Dispose();
            }

            _inputProcessors.Clear();
        }

        #endregion
    }

    /// <summary>
    /// Tracks one input action for one PassiveInputType. HookEvent and OnInputPerformed only store
    /// the latest raw value. UpdateState, called each frame by the owning view, turns that value
    /// into signed axes, edge flags and elapsed time, and invokes _onProcessed according to Type.
    /// The edge properties compare the current pressed flag with the one saved at the end of the
    /// previous UpdateState, so they report a change inside the callbacks that UpdateState invokes.
    /// </summary>
    [Serializable]
    public class PassiveInputProcessor : IDisposable
    {
        /// <summary>
        /// Serves both as the lookup key and as the source of the action name bound through
        /// GameInputManager. A null or destroyed reference makes HookEvent, UnhookEvent and
        /// ApplyInputStateImmediately do nothing.
        /// </summary>
        [Label("입력 액션 에셋")] [AllowNesting] [SerializeField] private InputActionReference _inputActionReference;
        [field: Label("이벤트 유형"), AllowNesting] [field: SerializeField] public PassiveInputType Type { get; internal set; }

        /// <summary>
        /// Holds the callbacks that UpdateState invokes. Because it is serialized, listeners can
        /// also be assigned in the inspector, and OnProcessed doesn't count those.
        /// </summary>
        [FormerlySerializedAs("UnityEvent_onPerformed")] [SerializeField]
        private UnityEvent<PassiveInputProcessor> _onProcessed = new();

        /// <summary>
        /// Counts subscriptions so RemoveInputEvent can tell when the last callback is gone. The
        /// count is only reduced when the removed callback was added before.
        /// </summary>
        public event UnityAction<PassiveInputProcessor> OnProcessed
        {
            add
            {
                ++_eventReferenceCount;
                (_addedCallbacks ??= new List<UnityAction<PassiveInputProcessor>>()).Add(value);
                _onProcessed.AddListener(value);
            }
            remove
            {
                // List.Remove drops one matching entry, so removing a callback that was never
                // added, or was already removed, leaves the count unchanged.
                if (_addedCallbacks != null && _addedCallbacks.Remove(value))
                {
                    --_eventReferenceCount;
                }
                _onProcessed.RemoveListener(value);
            }
        }

        /// <summary>
        /// Not serialized, so only subscriptions made at runtime through OnProcessed are tracked.
        /// </summary>
        [NonSerialized] private List<UnityAction<PassiveInputProcessor>> _addedCallbacks;

        /// <summary>
        /// Inspector processors report true, which keeps RemoveInputEvent from disposing them.
        /// </summary>
        public bool HasEventReference => IsSerializedListener || _eventReferenceCount > 0;

        /// <summary>
        /// Action instance looked up from GameInputManager.PlayerInput in HookEvent. It stays null
        /// until the first hook, and UpdateState does nothing while it is null or disabled.
        /// </summary>
        private InputAction _inputAction;

        private bool _isHooked;
        private int _eventReferenceCount;

        // 증감 보정 전 변수 : input.action.ReadValue();
        private Vector2 _rawDoubleAxis;

        // 증가 보정 후 변수 : _rawDoubleAxis / 0.35f 로 증감 보정하고 방향키 처럼 부호로 축을 정의
        private Vector2Int _signedDoubleAxis;

        /// <summary>
        /// Pressed flag as of the end of the previous UpdateState; the edge properties compare it
        /// with _buttonPressed.
        /// </summary>
        private bool _previousButtonPressed;
        /// <summary>
        /// Latest pressed flag, written by ApplyStateFromInputAction and cleared by ResetValues.
        /// </summary>
        private bool _buttonPressed;

        // > 동작 시간 측정
        private float _performTime;

        /// <summary>
        /// Set by OnInputPerformed for phases that should discard the value. The next UpdateState
        /// then clears the stored values before processing and drops the flag.
        /// </summary>
        private bool _preventDefault;

        #region 공용 상수

        /// <summary>
        /// Raw axis magnitude at which a signed direction is reported. Raw values are divided by
        /// it, clamped to [-1, 1] and truncated to int: 0.2 gives 0.57 and then 0, 0.35 or more
        /// gives 1, and -0.4 gives -1.
        /// </summary>
        private const float ANALOG_DEADZONE = 0.35f;
        /// <summary>
        /// Seconds a navigation direction must be held before it starts repeating.
        /// </summary>
        private const float NAVIGATE_MOVE_DELAYED_AUTO_SHIFT = 0.5f;
        /// <summary>
        /// Seconds between repeats once repeating; after each repeat the timer restarts at the
        /// delay minus this value.
        /// </summary>
        private const float NAVIGATE_MOVE_AUTO_REPEAT_RATE = 0.1f;

        #endregion

        /// <summary>
        /// Builds a runtime processor with no Context and IsSerializedListener false, so it can be
        /// disposed once its callbacks are removed.
        /// </summary>
        public static PassiveInputProcessor Create(InputActionReference reference, PassiveInputType type)
        {
            return new PassiveInputProcessor
            {
                _inputActionReference = reference,
                Type = type
            };
        }

        /// <summary>
        /// Builds debug text whose fields depend on Type: button types show the edge flags and hold
        /// time, navigate types show elapsed time against the auto-shift delay, and update types
        /// show only the raw value.
        /// </summary>
        public override string ToString()
        {
            string baseFormat = "[PassiveInputProcessor] " + (_inputActionReference ? _inputActionReference.name : "N/A");

            switch (Type)
            {
                default:
                {
                    return baseFormat + $":UNKNOWN";
                }
                case PassiveInputType.PressButton:
                case PassiveInputType.HoldButton:
                case PassiveInputType.ReleaseButton:
                case PassiveInputType.UpdateButton:
                {
                    return string.Format("{0}:{1} : [hooked:{2}] {3}:{4}:{5} ({6:0.00}s) / {7}",
                                         baseFormat,
                                         Type,
                                         _isHooked,
                                         IsPressed,
                                         IsPressing,
                                         IsReleased,
                                         PerformTime,
                                         WasPressed);
                }
                case PassiveInputType.NavigateSingleAxis:
                {
                    return string.Format("{0}:{1} : [hooked:{2}] {3} ({4:0.00}) {5:0.00}s / {6:0.00}s",
                                         baseFormat,
                                         Type,
                                         _isHooked,
                                         SignedSingleAxis,
                                         RawSingleAxis,
                                         PerformTime,
                                         NAVIGATE_MOVE_DELAYED_AUTO_SHIFT);
                }
                case PassiveInputType.NavigateDoubleAxis:
                {
                    return string.Format("{0}:{1} : [hooked:{2}] {3} ({4}) {5:0.00}s / {6:0.00}s",
                                         baseFormat,
                                         Type,
                                         _isHooked,
                                         SignedDoubleAxis,
                                         RawDoubleAxis,
                                         PerformTime,
                                         NAVIGATE_MOVE_DELAYED_AUTO_SHIFT);
                }
                case PassiveInputType.UpdateSingleAxis:
                {
                    return string.Format("{0}:{1} : [hooked:{2}] {3:0.00}", baseFormat, Type, _isHooked, RawSingleAxis);
                }
                case PassiveInputType.UpdateDoubleAxis:
                {
                    return string.Format("{0}:{1} : [hooked:{2}] {3}", baseFormat, Type, _isHooked, RawDoubleAxis);
                }
            }
        }

        /// <summary>
        /// Set by the owning view's serialized-listener initialisation; Create leaves it null.
        /// </summary>
        public PassiveInputContextUIView Context { get; internal set; }

        public bool IsSerializedListener { get; internal set; }

        public Vector2 RawDoubleAxis => _rawDoubleAxis;
        public Vector2Int SignedDoubleAxis => _signedDoubleAxis;
        /// <summary>
        /// Single-axis types store their value in x with y zeroed, so these read the x component.
        /// </summary>
        public float RawSingleAxis => _rawDoubleAxis.x;
        public int SignedSingleAxis => _signedDoubleAxis.x;

        public bool IsPressing => _buttonPressed;
        public float PerformTime => _performTime;

        /// <summary>
        /// Stays true from a change in the pressed flag until the end of the next UpdateState that
        /// gets past its enabled check, including inside the callbacks it invokes.
        /// </summary>
        public bool IsButtonStateChanged => _previousButtonPressed != _buttonPressed;

        /// <summary>
        /// 입력이 눌려졌을 때, 하나의 프레임 동안 true 가 됩니다. 
        /// </summary>
        public bool IsPressed => IsButtonStateChanged && _buttonPressed;

        /// <summary>
        /// 입력이 떼어졌을 때, 하나의 프레임 동안 true 가 됩니다. 
        /// </summary>
        public bool IsReleased => IsButtonStateChanged && !_buttonPressed;

        /// <summary>
        /// 이전에 <see cref="IsPressing"/> 이 되었는 지를 반환합니다.
        /// </summary>
        public bool WasPressed => _previousButtonPressed;

        /// <summary>
        /// Compares the reference object itself plus the type, so two different reference assets
        /// are different keys.
        /// </summary>
        public bool IsMatch(InputActionReference comparison, PassiveInputType type) => _inputActionReference == comparison && Type == type;

        /// <summary>
        /// Binds OnInputPerformed through GameInputManager using the reference asset's name, then
        /// looks the action up in GameInputManager.PlayerInput under that same name. Value actions,
        /// and actions that want an initial state check, get their current value stored right away,
        /// so input already held at activation is seen on the next update.
        /// </summary>
        public void HookEvent()
        {
            if (!_inputActionReference || _isHooked)
            {
                return;
            }

            string actionName = _inputActionReference.name;
            GameInputManager.BindInputAction(actionName, OnInputPerformed);

            _inputAction = GameInputManager.PlayerInput.actions[actionName];
            // Discards a reset left pending from before this hook.
            _preventDefault = false;

            // NOTE: 입력/참조 액션 액션 타입이 Value 인 경우 초기값을 강제로 가져옴.
            if (_inputAction.type == InputActionType.Value || _inputAction.wantsInitialStateCheck)
            {
                Debug.Log($"[PassiveInputProcessor] {_inputAction.name} 훅 연결 후 초기값 반영");
                ApplyStateFromInputAction(_inputAction);
            }

            _isHooked = true;
        }

        /// <summary>
        /// Unbinds and resets values without clearing the previous pressed flag. If the button was
        /// held and the action is still enabled, the zero-time UpdateState inside the reset sees a
        /// release edge, so Hold and Release processors fire once more.
        /// </summary>
        public void UnhookEvent()
        {
            if (!_inputActionReference || !_isHooked)
            {
                return;
            }

            GameInputManager.UnbindInputAction(_inputActionReference.name, OnInputPerformed);

            // NOTE: Unhook 될 때 입력 값 초기화
            Internal_ResetState();

            _isHooked = false;
        }

        /// <summary>
        /// Unhooks the processor and removes the listeners added at runtime from _onProcessed.
        /// </summary>
        public void Dispose()
        {
            UnhookEvent();
            _onProcessed.RemoveAllListeners();
        }

        /// <summary>
        /// Only records the current value and whether it should be discarded; callbacks wait for
        /// the next UpdateState.
        /// </summary>
        private void OnInputPerformed(InputAction.CallbackContext context)
        {
            _preventDefault = false;

            // NOTE: 입력 처리 설정을 Hold 로 했을 때 취소시 값이 모두 초기화되지 않는 문제로 인해 아래와 같이 처리.
            if (context.interaction is HoldInteraction)
            {
                // With a HoldInteraction, only the canceled phase marks the values for clearing.
                _preventDefault = context.canceled;
            }
            // NOTE: performed 에 처리 한 뒤 캔슬되는 경우나 performed 가 never 인 경우에만 적용되도록 수정 (Hold-Press 인터랙션 입력의 Exception)
            else
            {
                // For other interactions, any phase other than performed, such as started or
                // canceled, marks the values for clearing at the next UpdateState.
                _preventDefault = !context.performed;
            }

            // NOTE: 다이렉트 호출할 때도 실제 입력을 읽어와서 처리하도록 수정
            ApplyStateFromInputAction(context.action);
        }

        /// <summary>
        /// Reads the action's current value into the fields that Type uses. A button counts as
        /// pressed when its float value reaches InputSystem.settings.defaultButtonPressPoint. No
        /// callbacks fire here.
        /// </summary>
        private void ApplyStateFromInputAction(InputAction action)
        {
            switch (Type)
            {
                // NOTE: 축 입력에 대해서 누르고 있을 때 _onProcessed 됨.
                case PassiveInputType.NavigateSingleAxis:
                case PassiveInputType.UpdateSingleAxis:
                {
                    _rawDoubleAxis.x = action.ReadValue<float>();
                    _rawDoubleAxis.y = 0f;
                    break;
                }
                case PassiveInputType.NavigateDoubleAxis:
                case PassiveInputType.UpdateDoubleAxis:
                {
                    _rawDoubleAxis = action.ReadValue<Vector2>();
                    break;
                }

                // NOTE: 버튼 입력에 대해서 누르면 _onProcessed 됨.
                case PassiveInputType.PressButton:
                case PassiveInputType.HoldButton:
                case PassiveInputType.ReleaseButton:
                case PassiveInputType.UpdateButton:
                {
                    _buttonPressed = action.ReadValue<float>() >= InputSystem.settings.defaultButtonPressPoint;
                    break;
                }
            }
        }

        /// <summary>
        /// Clears the values, then runs one zero-time update so the signed axes, timer and previous
        /// pressed flag settle to the cleared state. That update can invoke callbacks, for example
        /// for UpdateButton and the update axis types.
        /// </summary>
        private void Internal_ResetState()
        {
            ResetValues();
            UpdateState(0f);
        }

        private void ResetValues()
        {
            _rawDoubleAxis = Vector2.zero;
            _signedDoubleAxis = Vector2Int.zero;
            _performTime = 0f;
            _buttonPressed = false;
        }

        /// <summary>
        /// Clearing the previous flag first means the inner update sees no press or release edge,
        /// unlike the reset inside UnhookEvent.
        /// </summary>
        public void ResetState()
        {
            _previousButtonPressed = false; // NOTE: Release 에 대한 리셋 FailSafe
            Internal_ResetState();
        }

        /// <summary>
        /// Reads the reference's own action rather than the one found in PlayerInput during
        /// HookEvent, and stores its value without invoking callbacks; the next UpdateState reacts
        /// to it.
        /// </summary>
        public void ApplyInputStateImmediately()
        {
            if (!_inputActionReference)
            {
                return;
            }

            InputAction action = _inputActionReference.action;

            Debug.Log($"[PassiveInputProcessor] {action.name} 현재 입력 즉시 반영 됨");

            ApplyStateFromInputAction(action);
        }

        /// <summary>
        /// Per-frame step run by the view. It does nothing until HookEvent has found an enabled
        /// action. Otherwise it applies any pending discard, runs the Type-specific logic, then
        /// saves the pressed flag for the next frame's edge checks.
        /// </summary>
        public void UpdateState(float deltaTime)
        {
            if (!(_inputAction?.enabled ?? false))
            {
                return;
            }

            if (_preventDefault)
            {
                // NOTE: 캔슬 시 입력 값 리셋, 플래그 리셋
                _preventDefault = false;

                // NOTE: 액션 입력 캔슬 시 값 리셋
                ResetValues();
            }

            switch (Type)
            {
                case PassiveInputType.NavigateSingleAxis:
                case PassiveInputType.NavigateDoubleAxis:
                {
                    UpdateNavigateInput(deltaTime);
                    break;
                }
                case PassiveInputType.UpdateSingleAxis:
                case PassiveInputType.UpdateDoubleAxis:
                {
                    UpdateAxisInput(deltaTime);
                    break;
                }
                case PassiveInputType.PressButton:
                case PassiveInputType.HoldButton:
                case PassiveInputType.ReleaseButton:
                case PassiveInputType.UpdateButton:
                {
                    UpdateButton(deltaTime);
                    break;
                }
            }

            // Saved last, so the edge properties still report this frame's change inside the
            // callbacks above.
            _previousButtonPressed = _buttonPressed;
        }

        /// <summary>
        /// Navigation fires once when a direction starts. After NAVIGATE_MOVE_DELAYED_AUTO_SHIFT it
        /// keeps firing every NAVIGATE_MOVE_AUTO_REPEAT_RATE seconds while the same signed
        /// direction is held.
        /// </summary>
        private void UpdateNavigateInput(float deltaTime)
        {
            void UpdateRawInput()
            {
                Vector2Int lastSignedAxis = _signedDoubleAxis;

                // NOTE: 입력의 부호 정보 갱신
                Vector2 tempAxis = _rawDoubleAxis / ANALOG_DEADZONE;
                _signedDoubleAxis.x = (int)Mathf.Clamp(tempAxis.x, -1f, 1f);
                _signedDoubleAxis.y = (int)Mathf.Clamp(tempAxis.y, -1f, 1f);

                // NOTE: 반대 방향으로 입력하는 경우를 감지하여 시간을 초기화. (그 이전 방향은 무시함)
                if (lastSignedAxis != _signedDoubleAxis)
                {
                    // Any change, including a diagonal becoming straight or a return to neutral,
                    // zeroes the timer, so a new direction fires at once in AutoShiftLogic.
                    _performTime = 0f;
                }
            }

            void AutoShiftLogic()
            {
                if (_performTime == 0f)
                {
                    // NOTE: 처음 한번만 이벤트 Invoke
                    _onProcessed?.Invoke(this);
                }

                // NOTE: 이동 시간 측정
                _performTime += deltaTime;

                // NOTE: 0.5초 이상 이동 시도하면, 0.1초 마다 이벤트 Invoke
                if (_performTime >= NAVIGATE_MOVE_DELAYED_AUTO_SHIFT)
                {
                    // At 60 fps: the first call fires at timer 0, the timer reaches 0.5 after
                    // about 30 frames and fires, drops to 0.4, then fires each time it climbs back
                    // to 0.5, about every 6 frames.
                    _performTime = NAVIGATE_MOVE_DELAYED_AUTO_SHIFT - NAVIGATE_MOVE_AUTO_REPEAT_RATE;

                    _onProcessed?.Invoke(this);
                }
            }

            UpdateRawInput();

            // With no direction held nothing fires, and the timer was already zeroed by the change
            // check when the axis returned to neutral.
            if (_signedDoubleAxis == Vector2Int.zero)
            {
                return;
            }

            AutoShiftLogic();
        }

        /// <summary>
        /// Update axis types recompute the signed axis and fire every frame, even when the value is
        /// zero; deltaTime is not used.
        /// </summary>
        private void UpdateAxisInput(float deltaTime)
        {
            // NOTE: 증감 보정치 계산
            Vector2 tempAxis = _rawDoubleAxis / ANALOG_DEADZONE;
            _signedDoubleAxis.x = (int)Mathf.Clamp(tempAxis.x, -1f, 1f);
            _signedDoubleAxis.y = (int)Mathf.Clamp(tempAxis.y, -1f, 1f);

            _onProcessed?.Invoke(this);
        }

        /// <summary>
        /// Fires according to Type: PressButton on the press edge, ReleaseButton on the release
        /// edge, HoldButton on both edges and on every later frame while held, and UpdateButton
        /// every frame. PerformTime counts held time starting from the frame after the press edge.
        /// </summary>
        private void UpdateButton(float deltaTime)
        {
            if (IsButtonStateChanged)
            {
                if (Type == PassiveInputType.HoldButton)
                {
                    _onProcessed?.Invoke(this);
                }

                if (_buttonPressed)
                {
                    if (Type == PassiveInputType.PressButton)
                    {
                        _onProcessed?.Invoke(this);
                    }
                }
                else
                {
                    // NOTE: 릴리즈 시 시간 초기화
                    _performTime = 0f;

                    // Callbacks on the release edge therefore read PerformTime as 0.
                    if (Type == PassiveInputType.ReleaseButton)
                    {
                        _onProcessed?.Invoke(this);
                    }
                }
            }
            else if (_buttonPressed)
            {
                // NOTE: 시간 측정
                _performTime += deltaTime;

                if (Type == PassiveInputType.HoldButton)
                {
                    _onProcessed?.Invoke(this);
                }
            }

            if (Type == PassiveInputType.UpdateButton)
            {
                _onProcessed?.Invoke(this);
            }
        }
    }
}
