// Stand-in for UnityEngine.InputSystem.InputAction (Input System): bindings resolved against the device stand-ins; started/performed/canceled fire when the player presses a bound control (default button/value behaviour plus Hold/Tap/SlowTap/Press interactions).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using UnityEngine.InputSystem.Interactions;
using UnityEngine.InputSystem.Utilities;

namespace UnityEngine.InputSystem
{
    [Serializable]
    public sealed class InputAction : ICloneable, IDisposable
    {
        [SerializeField] internal string m_Name;
        [SerializeField] internal InputActionType m_Type;
        [SerializeField] internal string m_ExpectedControlType;
        [SerializeField] internal string m_Id;
        [SerializeField] internal string m_Processors;
        [SerializeField] internal string m_Interactions;
        [SerializeField] internal List<InputBinding> m_Bindings = new List<InputBinding>();
        [NonSerialized] internal InputActionMap m_ActionMap;
        [NonSerialized] private bool m_Enabled;
        [NonSerialized] private InputActionPhase m_Phase = InputActionPhase.Disabled;
        [NonSerialized] private int m_ActiveUnit = -1;
        [NonSerialized] private InputControl m_ActiveControl;
        [NonSerialized] private IInputInteraction m_ActiveInteraction;
        [NonSerialized] private bool m_IsPressed;
        [NonSerialized] private int m_PressedUpdate = -1, m_ReleasedUpdate = -1, m_PerformedUpdate = -1;
        [NonSerialized] private double m_StartTime;
        [NonSerialized] private readonly Dictionary<string, IInputInteraction> m_InteractionCache = new Dictionary<string, IInputInteraction>();

        public event Action<CallbackContext> started;
        public event Action<CallbackContext> performed;
        public event Action<CallbackContext> canceled;

        public InputAction() { }

        public InputAction(string name = null, InputActionType type = default, string binding = null, string interactions = null, string processors = null, string expectedControlType = null)
        {
            m_Name = name; m_Type = type; m_Interactions = interactions; m_Processors = processors; m_ExpectedControlType = expectedControlType;
            if (binding != null) m_Bindings.Add(new InputBinding(binding, name));
        }

        public string name => m_Name;
        public InputActionType type => m_Type;
        public Guid id { get { if (string.IsNullOrEmpty(m_Id)) m_Id = Guid.NewGuid().ToString(); return new Guid(m_Id); } }
        public string expectedControlType { get => m_ExpectedControlType; set => m_ExpectedControlType = value; }
        /// <summary>
        /// Processors named on the action or on its bindings are stored but never applied to values
        /// read in this stub, whereas the Input System runs them on every value read.
        /// </summary>
        public string processors => m_Processors;
        public string interactions => m_Interactions;
        public InputActionMap actionMap => m_ActionMap;
        public InputBinding? bindingMask { get; set; }
        public ReadOnlyArray<InputBinding> bindings => new ReadOnlyArray<InputBinding>(m_Bindings.ToArray());
        public InputActionPhase phase => m_Phase;
        public bool enabled => m_Enabled;
        public bool triggered => WasPerformedThisFrame();
        /// <summary>
        /// Stored only, so enabling the action never reads the controls' current state, whereas the
        /// Input System performs that check for value actions and wherever this flag is set.
        /// </summary>
        public bool wantsInitialStateCheck { get; set; }
        public InputControl activeControl => IsInProgress() ? m_ActiveControl : null;
        public Type activeValueType => activeControl?.valueType;

        public ReadOnlyArray<InputControl> controls
        {
            get
            {
                var result = new List<InputControl>();
                foreach (var b in m_Bindings)
                {
                    if (b.isComposite || !PassesMask(b) || string.IsNullOrEmpty(b.effectivePath)) continue;
                    // Every registered device is searched because the devices list of the map or
                    // asset is never consulted, whereas the Input System resolves bindings only
                    // against those devices when a list is set.
                    foreach (var d in InputSystem.s_Devices)
                        foreach (var c in InputControlPath.TryFindControls(d, b.effectivePath))
                            if (!result.Contains(c)) result.Add(c);
                }
                return new ReadOnlyArray<InputControl>(result.ToArray());
            }
        }

        private bool PassesMask(InputBinding b)
        {
            var mask = bindingMask ?? m_ActionMap?.bindingMask ?? m_ActionMap?.asset?.bindingMask;
            return mask == null || b.isComposite || mask.Value.Matches(b);
        }

        public void Enable()
        {
            if (m_Enabled) return;
            m_Enabled = true;
            m_Phase = InputActionPhase.Waiting;
            m_IsPressed = false;
            InputSystem.s_EnabledActions.Add(this);
            InputSystem.NotifyActionChange(this, InputActionChange.ActionEnabled);
        }

        public void Disable()
        {
            if (!m_Enabled) return;
            if (IsInProgress()) Fire(InputActionPhase.Canceled);
            m_Enabled = false;
            m_Phase = InputActionPhase.Disabled;
            m_IsPressed = false;
            InputSystem.s_EnabledActions.Remove(this);
            InputSystem.NotifyActionChange(this, InputActionChange.ActionDisabled);
        }

        public void Reset()
        {
            if (IsInProgress()) Fire(InputActionPhase.Canceled);
            m_IsPressed = false;
            if (m_Enabled) m_Phase = InputActionPhase.Waiting;
        }

        public bool IsPressed() => m_Enabled && m_IsPressed;
        public bool IsInProgress() => m_Phase == InputActionPhase.Started || m_Phase == InputActionPhase.Performed;
        public bool WasPressedThisFrame() => m_Enabled && m_PressedUpdate == InputSystem.s_UpdateCount;
        public bool WasReleasedThisFrame() => m_Enabled && m_ReleasedUpdate == InputSystem.s_UpdateCount;
        public bool WasPerformedThisFrame() => m_Enabled && m_PerformedUpdate == InputSystem.s_UpdateCount;

        public float GetTimeoutCompletionPercentage()
        {
            if (m_Phase == InputActionPhase.Performed) return 1f;
            if (m_Phase != InputActionPhase.Started) return 0f;
            var d = m_ActiveInteraction is HoldInteraction h ? h.durationOrDefault : m_ActiveInteraction is SlowTapInteraction s ? s.durationOrDefault : 0f;
            return d <= 0 ? 0f : Mathf.Clamp01((float)((Time.unscaledTime - m_StartTime) / d));
        }

        /// <summary>
        /// A value of a different type is coerced here: a Vector2 becomes its magnitude for float,
        /// double or int, bool compares against the default press point, and other pairs give
        /// default, whereas the Input System throws InvalidOperationException when TValue does not
        /// match the control's value type.
        /// </summary>
        public TValue ReadValue<TValue>() where TValue : struct => m_Enabled ? ConvertValue<TValue>(UnitValue(m_ActiveUnit)) : default;
        public object ReadValueAsObject() => m_Enabled ? UnitValue(m_ActiveUnit) : null;
        internal float ActiveMagnitude => m_Enabled ? UnitMagnitude(m_ActiveUnit) : 0f;

        internal static TValue ConvertValue<TValue>(object v) where TValue : struct
        {
            if (v == null) return default;
            if (v is TValue t) return t;
            var f = v is Vector2 vec ? vec.magnitude : v is float x ? x : 0f;
            if (typeof(TValue) == typeof(float) || typeof(TValue) == typeof(double) || typeof(TValue) == typeof(int) || typeof(TValue) == typeof(bool))
                return (TValue)Convert.ChangeType(typeof(TValue) == typeof(bool) ? (object)(f >= InputSystem.settings.defaultButtonPressPoint) : f, typeof(TValue), CultureInfo.InvariantCulture);
            if (typeof(TValue) == typeof(Vector2) && v is float) return default;
            return default;
        }

        public InputAction Clone()
        {
            var clone = new InputAction
            {
                m_Name = m_Name, m_Type = m_Type, m_ExpectedControlType = m_ExpectedControlType, m_Processors = m_Processors,
                m_Interactions = m_Interactions, m_Bindings = new List<InputBinding>(m_Bindings),
            };
            return clone;
        }

        object ICloneable.Clone() => Clone();
        public void Dispose() => Disable();
        public override string ToString() => m_ActionMap != null ? $"{m_ActionMap.name}/{m_Name}" : m_Name ?? "<Unnamed>";

        // A unit is one plain binding, or a composite binding with the parts that follow it.
        private IEnumerable<int> Units()
        {
            for (var i = 0; i < m_Bindings.Count; i++)
                if (!m_Bindings[i].isPartOfComposite && PassesMask(m_Bindings[i])) yield return i;
        }

        private IEnumerable<InputBinding> Parts(int unit)
        {
            for (var i = unit + 1; i < m_Bindings.Count && m_Bindings[i].isPartOfComposite; i++)
                if (PassesMask(m_Bindings[i])) yield return m_Bindings[i];
        }

        private static IEnumerable<InputControl> Bound(string path)
        {
            if (string.IsNullOrEmpty(path)) yield break;
            foreach (var d in InputSystem.s_Devices)
                foreach (var c in InputControlPath.TryFindControls(d, path)) yield return c;
        }

        private static float PathMagnitude(string path) => Bound(path).Select(c => c.EvaluateMagnitude()).DefaultIfEmpty(0f).Max();

        private float PartValue(int unit, string part) =>
            Parts(unit).Where(p => string.Equals(p.name, part, StringComparison.OrdinalIgnoreCase)).Select(p => PathMagnitude(p.effectivePath)).DefaultIfEmpty(0f).Max();

        private object UnitValue(int unit)
        {
            if (unit < 0 || unit >= m_Bindings.Count) return null;
            var b = m_Bindings[unit];
            if (!b.isComposite)
                return Bound(b.effectivePath).OrderByDescending(c => c.EvaluateMagnitude()).FirstOrDefault()?.ReadValueAsObject();
            var composite = (b.effectivePath ?? "").Split('(')[0].Trim().ToLowerInvariant();
            var pp = InputSystem.settings.defaultButtonPressPoint;
            switch (composite)
            {
                case "2dvector": case "dpad":
                    var v = new Vector2(PartValue(unit, "right") - PartValue(unit, "left"), PartValue(unit, "up") - PartValue(unit, "down"));
                    return v.sqrMagnitude > 1f ? v.normalized : v;
                case "1daxis": case "axis":
                    return PartValue(unit, "positive") - PartValue(unit, "negative");
                case "buttonwithonemodifier": case "onemodifier":
                    return PartValue(unit, "modifier") >= pp ? PartValue(unit, "button") : 0f;
                case "buttonwithtwomodifiers": case "twomodifiers":
                    return PartValue(unit, "modifier1") >= pp && PartValue(unit, "modifier2") >= pp ? PartValue(unit, "button") : 0f;
                default:
                    return Parts(unit).Select(p => PathMagnitude(p.effectivePath)).DefaultIfEmpty(0f).Max();
            }
        }

        private float UnitMagnitude(int unit)
        {
            var v = UnitValue(unit);
            return v is Vector2 vec ? vec.magnitude : v is float f ? Mathf.Abs(f) : 0f;
        }

        private bool UnitUses(int unit, InputControl control)
        {
            var b = m_Bindings[unit];
            if (!b.isComposite) return InputControlPath.Matches(b.effectivePath, control);
            return Parts(unit).Any(p => InputControlPath.Matches(p.effectivePath, control));
        }

        private IInputInteraction GetInteraction(int unit)
        {
            var text = unit >= 0 && unit < m_Bindings.Count && !string.IsNullOrEmpty(m_Bindings[unit].effectiveInteractions)
                ? m_Bindings[unit].effectiveInteractions : m_Interactions;
            if (string.IsNullOrWhiteSpace(text)) return null;
            if (m_InteractionCache.TryGetValue(text, out var cached)) return cached;
            // Only the first interaction in a comma-separated list takes effect here, whereas the
            // Input System runs every listed interaction in order until one of them drives the
            // action.
            var first = text.Split(InputBinding.Separator)[0].Trim();
            var open = first.IndexOf('(');
            var typeName = (open < 0 ? first : first.Substring(0, open)).Trim();
            var type = typeof(HoldInteraction).Assembly.GetType($"UnityEngine.InputSystem.Interactions.{typeName}Interaction", false, true);
            IInputInteraction interaction = null;
            if (type != null)
            {
                interaction = (IInputInteraction)Activator.CreateInstance(type);
                if (open >= 0)
                    foreach (var pair in first.Substring(open + 1).TrimEnd(')').Split(','))
                    {
                        var kv = pair.Split('=');
                        var field = kv.Length == 2 ? type.GetField(kv[0].Trim()) : null;
                        if (field == null) continue;
                        var raw = kv[1].Trim();
                        field.SetValue(interaction, field.FieldType.IsEnum ? Enum.ToObject(field.FieldType, int.Parse(raw, CultureInfo.InvariantCulture))
                            : Convert.ChangeType(raw, field.FieldType, CultureInfo.InvariantCulture));
                    }
            }
            m_InteractionCache[text] = interaction;
            return interaction;
        }

        internal void OnControlsChanged(List<InputControl> changedControls)
        {
            if (!m_Enabled) return;
            InputControl control = null;
            var changed = -1;
            foreach (var c in changedControls)
                if ((changed = Units().FirstOrDefault(u => UnitUses(u, c), -1)) >= 0) { control = c; break; }
            if (changed < 0) return;
            var best = changed;
            var bestMag = UnitMagnitude(changed);
            foreach (var u in Units())
            {
                var m = UnitMagnitude(u);
                if (m > bestMag) { best = u; bestMag = m; }
            }
            if (m_IsPressed && best != m_ActiveUnit && bestMag > 0 && UnitMagnitude(m_ActiveUnit) >= bestMag) best = m_ActiveUnit;
            m_ActiveUnit = best;
            m_ActiveControl = best == changed ? control : m_ActiveControl;
            Process(UnitMagnitude(best));
        }

        private void Process(float magnitude)
        {
            // The global default press point decides pressed for every binding, so a pressPoint
            // set on a control or on a Press, Hold, Tap or SlowTap interaction is ignored here,
            // unlike the Input System.
            var pp = InputSystem.settings.defaultButtonPressPoint;
            var pressed = magnitude >= pp;
            var wasPressed = m_IsPressed;
            m_IsPressed = pressed;
            var now = Time.unscaledTime;
            if (pressed && !wasPressed) { m_PressedUpdate = InputSystem.s_UpdateCount; m_StartTime = now; }
            else if (!pressed && wasPressed) m_ReleasedUpdate = InputSystem.s_UpdateCount;
            var press = pressed && !wasPressed;
            var release = !pressed && wasPressed;
            m_ActiveInteraction = GetInteraction(m_ActiveUnit);
            switch (m_ActiveInteraction)
            {
                case HoldInteraction _:
                    if (press) Fire(InputActionPhase.Started);
                    else if (release && IsInProgress()) Fire(InputActionPhase.Canceled);
                    break;
                case TapInteraction tap:
                    if (press) Fire(InputActionPhase.Started);
                    else if (release && m_Phase == InputActionPhase.Started)
                        Fire(now - m_StartTime <= tap.durationOrDefault ? InputActionPhase.Performed : InputActionPhase.Canceled, true);
                    break;
                // Performs on the first release after a press, so tapCount and the gaps between
                // taps are ignored, whereas the Input System requires the configured number of
                // taps.
                case MultiTapInteraction _:
                    if (press) Fire(InputActionPhase.Started);
                    else if (release && m_Phase == InputActionPhase.Started) Fire(InputActionPhase.Performed, true);
                    break;
                case SlowTapInteraction slow:
                    if (press) Fire(InputActionPhase.Started);
                    else if (release && m_Phase == InputActionPhase.Started)
                        Fire(now - m_StartTime >= slow.durationOrDefault ? InputActionPhase.Performed : InputActionPhase.Canceled, true);
                    break;
                case PressInteraction p:
                    if (press)
                    {
                        Fire(InputActionPhase.Started);
                        if (p.behavior != PressBehavior.ReleaseOnly && m_Enabled) Fire(InputActionPhase.Performed);
                    }
                    else if (release && IsInProgress())
                        Fire(p.behavior == PressBehavior.PressOnly ? InputActionPhase.Canceled : InputActionPhase.Performed, true);
                    break;
                default:
                    if (m_Type == InputActionType.PassThrough) Fire(InputActionPhase.Performed);
                    else if (m_Type == InputActionType.Button)
                    {
                        if (press) { Fire(InputActionPhase.Started); if (m_Enabled) Fire(InputActionPhase.Performed); }
                        else if (release && IsInProgress()) Fire(InputActionPhase.Canceled);
                    }
                    else if (magnitude > 0f)
                    {
                        if (m_Phase == InputActionPhase.Waiting) Fire(InputActionPhase.Started);
                        if (m_Enabled) Fire(InputActionPhase.Performed);
                    }
                    else if (IsInProgress()) Fire(InputActionPhase.Canceled);
                    break;
            }
        }

        internal void UpdateTimeouts()
        {
            if (m_Phase != InputActionPhase.Started) return;
            var elapsed = Time.unscaledTime - m_StartTime;
            if (m_ActiveInteraction is HoldInteraction hold && elapsed >= hold.durationOrDefault) Fire(InputActionPhase.Performed);
            else if (m_ActiveInteraction is TapInteraction tap && elapsed > tap.durationOrDefault) Fire(InputActionPhase.Canceled);
        }

        private void Fire(InputActionPhase phase, bool thenWait = false)
        {
            m_Phase = phase;
            if (phase == InputActionPhase.Performed) m_PerformedUpdate = InputSystem.s_UpdateCount;
            var ctx = new CallbackContext { m_Action = this, m_Phase = phase, m_Control = m_ActiveControl, m_Interaction = m_ActiveInteraction, m_Time = Time.unscaledTime, m_StartTime = m_StartTime };
            var handler = phase == InputActionPhase.Started ? started : phase == InputActionPhase.Performed ? performed : canceled;
            if (handler != null)
                foreach (Action<CallbackContext> h in handler.GetInvocationList())
                {
                    try { h(ctx); }
                    catch (Exception e) { Debug.LogException(e); }
                }
            m_ActionMap?.NotifyTriggered(ctx);
            InputSystem.NotifyActionChange(this, phase == InputActionPhase.Started ? InputActionChange.ActionStarted
                : phase == InputActionPhase.Performed ? InputActionChange.ActionPerformed : InputActionChange.ActionCanceled);
            if (m_Enabled && m_Phase == phase && (phase == InputActionPhase.Canceled || thenWait)) m_Phase = InputActionPhase.Waiting;
        }

        public struct CallbackContext
        {
            internal InputAction m_Action;
            internal InputActionPhase m_Phase;
            internal InputControl m_Control;
            internal IInputInteraction m_Interaction;
            internal double m_Time, m_StartTime;

            public InputAction action => m_Action;
            public InputActionPhase phase => m_Phase;
            public bool started => m_Phase == InputActionPhase.Started;
            public bool performed => m_Phase == InputActionPhase.Performed;
            public bool canceled => m_Phase == InputActionPhase.Canceled;
            public InputControl control => m_Control;
            public IInputInteraction interaction => m_Interaction;
            public double time => m_Time;
            public double startTime => m_StartTime;
            public double duration => m_Time - m_StartTime;
            public Type valueType => m_Control?.valueType;
            public TValue ReadValue<TValue>() where TValue : struct => m_Phase == InputActionPhase.Canceled || m_Action == null ? default : m_Action.ReadValue<TValue>();
            public object ReadValueAsObject() => m_Phase == InputActionPhase.Canceled ? null : m_Action?.ReadValueAsObject();
            public bool ReadValueAsButton() => m_Phase != InputActionPhase.Canceled && m_Action != null && m_Action.ActiveMagnitude >= InputSystem.settings.defaultButtonPressPoint;
            public override string ToString() => $"{{ action={m_Action} phase={m_Phase} time={m_Time} control={m_Control} interaction={m_Interaction} }}";
        }
    }
}
