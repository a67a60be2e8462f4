// Stand-in for UnityEngine.InputSystem.UI.InputSystemUIInputModule (Input System): turns the move/submit/cancel actions (or, with none, the arrow keys, Enter, Escape and gamepad d-pad/south/east) into uGUI events on the selected object.
using UnityEngine.EventSystems;
using UnityEngine.InputSystem.Controls;

namespace UnityEngine.InputSystem.UI
{
    public class InputSystemUIInputModule : BaseInputModule
    {
        private sealed class NavigationState { public MoveDirection lastDirection = MoveDirection.None; public int consecutive; public float lastTime; }
        private static readonly NavigationState s_DefaultState = new NavigationState();
        [System.NonSerialized] private readonly NavigationState m_State = new NavigationState();

        [SerializeField] private InputActionAsset m_ActionsAsset;
        /// <summary>
        /// The point, click and scroll-wheel references are stored but never read, so this stub
        /// sends no pointer events, unlike the Input System's module.
        /// </summary>
        [SerializeField] private InputActionReference m_MoveAction, m_SubmitAction, m_CancelAction, m_PointAction, m_LeftClickAction, m_RightClickAction, m_MiddleClickAction, m_ScrollWheelAction;
        [SerializeField] private float m_MoveRepeatDelay = 0.5f;
        [SerializeField] private float m_MoveRepeatRate = 0.1f;
        /// <summary>
        /// Never read in this stub, so a background click deselects nothing.
        /// </summary>
        [SerializeField] private bool m_DeselectOnBackgroundClick = true;

        /// <summary>
        /// Setting actionsAsset in this stub only stores it, while the Input System's module also
        /// rebinds its action references to the new asset.
        /// </summary>
        public InputActionAsset actionsAsset { get => m_ActionsAsset; set => m_ActionsAsset = value; }
        public InputActionReference move { get => m_MoveAction; set => m_MoveAction = value; }
        public InputActionReference submit { get => m_SubmitAction; set => m_SubmitAction = value; }
        public InputActionReference cancel { get => m_CancelAction; set => m_CancelAction = value; }
        public InputActionReference point { get => m_PointAction; set => m_PointAction = value; }
        public InputActionReference leftClick { get => m_LeftClickAction; set => m_LeftClickAction = value; }
        public InputActionReference rightClick { get => m_RightClickAction; set => m_RightClickAction = value; }
        public InputActionReference middleClick { get => m_MiddleClickAction; set => m_MiddleClickAction = value; }
        public InputActionReference scrollWheel { get => m_ScrollWheelAction; set => m_ScrollWheelAction = value; }
        public float moveRepeatDelay { get => m_MoveRepeatDelay; set => m_MoveRepeatDelay = value; }
        public float moveRepeatRate { get => m_MoveRepeatRate; set => m_MoveRepeatRate = value; }
        public bool deselectOnBackgroundClick { get => m_DeselectOnBackgroundClick; set => m_DeselectOnBackgroundClick = value; }

        public override void Process() => ProcessDefault(eventSystem, this);

        private static bool Pressed(InputDevice device, params string[] controls)
        {
            if (device == null) return false;
            foreach (var c in controls)
                if (InputControlPath.TryFindChild(device, c) is ButtonControl b && b.wasPressedThisFrame) return true;
            return false;
        }

        private static float Held(InputDevice device, string control) =>
            device != null && InputControlPath.TryFindChild(device, control) is AxisControl a ? a.ReadValue() : 0f;

        private static Vector2 DefaultMove()
        {
            var k = Keyboard.current;
            var g = Gamepad.current;
            var v = new Vector2(
                Mathf.Max(Held(k, "rightArrow"), Held(k, "d")) - Mathf.Max(Held(k, "leftArrow"), Held(k, "a")),
                Mathf.Max(Held(k, "upArrow"), Held(k, "w")) - Mathf.Max(Held(k, "downArrow"), Held(k, "s")));
            if (g != null) v += g.dpad.ReadValue() + g.leftStick.ReadValue();
            return v;
        }

        private static InputAction Enabled(InputActionReference reference) => reference != null && reference.action != null ? reference.action : null;

        internal static void ProcessDefault(EventSystem eventSystem, InputSystemUIInputModule module)
        {
            var selected = eventSystem.currentSelectedGameObject;
            var data = new BaseEventData(eventSystem);
            if (selected != null) ExecuteEvents.Execute(selected, data, ExecuteEvents.updateSelectedHandler);
            if (!eventSystem.sendNavigationEvents) return;

            var moveAction = Enabled(module?.move);
            var submitAction = Enabled(module?.submit);
            var cancelAction = Enabled(module?.cancel);
            // With no move action set, this stub reads the arrow and WASD keys and the gamepad
            // d-pad and left stick directly, which the Input System's module does not do.
            var moveVector = moveAction != null ? (moveAction.enabled ? moveAction.ReadValue<Vector2>() : Vector2.zero) : DefaultMove();
            var submitted = submitAction != null ? submitAction.WasPressedThisFrame() : Pressed(Keyboard.current, "enter", "numpadEnter") || Pressed(Gamepad.current, "buttonSouth");
            var canceled = cancelAction != null ? cancelAction.WasPressedThisFrame() : Pressed(Keyboard.current, "escape") || Pressed(Gamepad.current, "buttonEast");

            selected = eventSystem.currentSelectedGameObject;
            if (selected != null)
            {
                if (submitted) ExecuteEvents.Execute(selected, data, ExecuteEvents.submitHandler);
                if (canceled && !data.used) ExecuteEvents.Execute(selected, data, ExecuteEvents.cancelHandler);
                if (data.used) return;
            }

            var state = module != null ? module.m_State : s_DefaultState;
            var delay = module != null ? module.m_MoveRepeatDelay : 0.5f;
            var rate = module != null ? module.m_MoveRepeatRate : 0.1f;
            var direction = DetermineMoveDirection(moveVector.x, moveVector.y, 0.6f);
            if (direction == MoveDirection.None) { state.consecutive = 0; state.lastDirection = MoveDirection.None; return; }
            if (direction != state.lastDirection) state.consecutive = 0;
            var now = Time.unscaledTime;
            var fire = state.consecutive == 0 || now >= state.lastTime + (state.consecutive == 1 ? delay : rate);
            if (!fire) return;
            state.consecutive++;
            state.lastTime = now;
            state.lastDirection = direction;
            selected = eventSystem.currentSelectedGameObject;
            if (selected != null)
                ExecuteEvents.Execute(selected, new AxisEventData(eventSystem) { moveVector = moveVector, moveDir = direction }, ExecuteEvents.moveHandler);
        }
    }
}
