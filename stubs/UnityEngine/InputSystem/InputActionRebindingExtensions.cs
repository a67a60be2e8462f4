// Stand-in for UnityEngine.InputSystem.InputActionRebindingExtensions (Input System): binding overrides, display strings, override JSON, and interactive rebinding that completes with the next control the player presses.
using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json;
using UnityEngine.InputSystem.Controls;
using UnityEngine.InputSystem.Utilities;

namespace UnityEngine.InputSystem
{
    public static class InputActionRebindingExtensions
    {
        public static int GetBindingIndex(this InputAction action, InputBinding bindingMask) => action.m_Bindings.FindIndex(b => bindingMask.Matches(b));

        public static int GetBindingIndex(this InputAction action, string group = default, string path = default) =>
            action.GetBindingIndex(new InputBinding { groups = group, path = path });

        public static int GetBindingIndexForControl(this InputAction action, InputControl control) =>
            action.m_Bindings.FindIndex(b => !b.isComposite && InputControlPath.Matches(b.effectivePath, control));

        public static string GetBindingDisplayString(this InputAction action, int bindingIndex, InputBinding.DisplayStringOptions options = default) =>
            bindingIndex < 0 || bindingIndex >= action.m_Bindings.Count ? string.Empty : action.m_Bindings[bindingIndex].ToDisplayString(options);

        public static string GetBindingDisplayString(this InputAction action, InputBinding.DisplayStringOptions options = default, string group = null)
        {
            var parts = new List<string>();
            for (var i = 0; i < action.m_Bindings.Count; i++)
            {
                var b = action.m_Bindings[i];
                if (b.isPartOfComposite || (group != null && !InputBinding.ListsShareElement(group, b.groups))) continue;
                parts.Add(b.isComposite
                    ? string.Join("/", action.m_Bindings.Skip(i + 1).TakeWhile(p => p.isPartOfComposite).Select(p => p.ToDisplayString(options)))
                    : b.ToDisplayString(options));
            }
            return string.Join(" | ", parts);
        }

        public static void ApplyBindingOverride(this InputAction action, string newPath, string group = null, string path = null) =>
            action.ApplyBindingOverride(new InputBinding { overridePath = newPath, groups = group, path = path });

        public static void ApplyBindingOverride(this InputAction action, InputBinding bindingOverride)
        {
            for (var i = 0; i < action.m_Bindings.Count; i++)
                if (bindingOverride.Matches(action.m_Bindings[i])) action.ApplyBindingOverride(i, bindingOverride);
        }

        public static void ApplyBindingOverride(this InputAction action, int bindingIndex, InputBinding bindingOverride)
        {
            var b = action.m_Bindings[bindingIndex];
            b.overridePath = bindingOverride.overridePath;
            b.overrideInteractions = bindingOverride.overrideInteractions;
            b.overrideProcessors = bindingOverride.overrideProcessors;
            action.m_Bindings[bindingIndex] = b;
        }

        public static void ApplyBindingOverride(this InputAction action, int bindingIndex, string path) =>
            action.ApplyBindingOverride(bindingIndex, new InputBinding { overridePath = path });

        public static int ApplyBindingOverride(this InputActionMap actionMap, InputBinding bindingOverride)
        {
            var count = 0;
            foreach (var action in actionMap.m_Actions)
                for (var i = 0; i < action.m_Bindings.Count; i++)
                    if (bindingOverride.Matches(action.m_Bindings[i])) { action.ApplyBindingOverride(i, bindingOverride); count++; }
            return count;
        }

        public static void RemoveBindingOverride(this InputAction action, int bindingIndex) =>
            action.ApplyBindingOverride(bindingIndex, default(InputBinding));

        public static void RemoveBindingOverride(this InputAction action, InputBinding bindingMask)
        {
            for (var i = 0; i < action.m_Bindings.Count; i++)
                if (bindingMask.Matches(action.m_Bindings[i])) action.RemoveBindingOverride(i);
        }

        public static void RemoveAllBindingOverrides(this InputAction action)
        {
            for (var i = 0; i < action.m_Bindings.Count; i++) action.RemoveBindingOverride(i);
        }

        public static void RemoveAllBindingOverrides(this IInputActionCollection2 actions)
        {
            foreach (var action in actions) action.RemoveAllBindingOverrides();
        }

        private class OverrideJson { public string action; public string id; public string path; public string interactions; public string processors; }
        private class OverrideListJson { public List<OverrideJson> bindings = new List<OverrideJson>(); }

        public static string SaveBindingOverridesAsJson(this IInputActionCollection2 actions)
        {
            var list = new OverrideListJson();
            foreach (var action in actions)
                foreach (var b in action.m_Bindings)
                    if (b.hasOverrides)
                        list.bindings.Add(new OverrideJson { action = action.ToString(), id = b.m_Id, path = b.overridePath, interactions = b.overrideInteractions, processors = b.overrideProcessors });
            return JsonConvert.SerializeObject(list);
        }

        public static void LoadBindingOverridesFromJson(this IInputActionCollection2 actions, string json, bool removeExisting = true)
        {
            if (removeExisting) actions.RemoveAllBindingOverrides();
            if (string.IsNullOrEmpty(json)) return;
            var list = JsonConvert.DeserializeObject<OverrideListJson>(json);
            foreach (var o in list?.bindings ?? new List<OverrideJson>())
                foreach (var action in actions)
                    for (var i = 0; i < action.m_Bindings.Count; i++)
                        if (action.m_Bindings[i].m_Id == o.id)
                            action.ApplyBindingOverride(i, new InputBinding { overridePath = o.path, overrideInteractions = o.interactions, overrideProcessors = o.processors });
        }

        public static RebindingOperation PerformInteractiveRebinding(this InputAction action, int bindingIndex = -1)
        {
            if (action == null) throw new ArgumentNullException(nameof(action));
            var op = new RebindingOperation().WithAction(action);
            if (bindingIndex >= 0) op.WithTargetBinding(bindingIndex);
            return op;
        }

        public sealed class RebindingOperation : IDisposable
        {
            private static readonly List<RebindingOperation> s_Active = new List<RebindingOperation>();
            private readonly List<string> m_IncludePaths = new List<string>();
            private readonly List<string> m_ExcludePaths = new List<string>();
            private readonly List<string> m_CancelPaths = new List<string>();
            private int m_TargetBinding = -1;
            private string m_BindingGroup;
            private bool m_Generalize = true;
            private Action<RebindingOperation> m_OnComplete, m_OnCancel, m_OnPotentialMatch;
            private Action<RebindingOperation, string> m_OnApplyBinding;
            private Func<InputControl, string> m_OnGeneratePath;
            private InputControl m_Selected;

            public InputAction action { get; private set; }
            public InputBinding? bindingMask { get; private set; }
            public string expectedControlType { get; private set; }
            public InputControl selectedControl => m_Selected;
            /// <summary>
            /// Holds at most the one selected control in this stub, unlike the Input System, which
            /// collects every matching control and ranks the candidates by score.
            /// </summary>
            public ReadOnlyArray<InputControl> candidates => m_Selected == null ? new ReadOnlyArray<InputControl>(Array.Empty<InputControl>()) : new ReadOnlyArray<InputControl>(new[] { m_Selected });
            public bool started { get; private set; }
            public bool completed { get; private set; }
            public bool canceled { get; private set; }
            public float timeout { get; private set; }

            public RebindingOperation WithAction(InputAction action)
            {
                if (action.enabled) throw new InvalidOperationException($"Cannot rebind action '{action}' while it is enabled");
                this.action = action;
                return this;
            }

            public RebindingOperation WithTargetBinding(int bindingIndex) { m_TargetBinding = bindingIndex; return this; }
            public RebindingOperation WithBindingMask(InputBinding? mask) { bindingMask = mask; return this; }
            public RebindingOperation WithBindingGroup(string group) { m_BindingGroup = group; return WithBindingMask(InputBinding.MaskByGroup(group)); }
            /// <summary>
            /// The expected control type is stored but Consider never checks it in this stub; in
            /// the Input System, controls whose layout does not match it are rejected.
            /// </summary>
            public RebindingOperation WithExpectedControlType(string layoutName) { expectedControlType = layoutName; return this; }
            public RebindingOperation WithExpectedControlType(Type type) { expectedControlType = type?.Name.Replace("Control", ""); return this; }
            public RebindingOperation WithExpectedControlType<TControl>() where TControl : InputControl => WithExpectedControlType(typeof(TControl));
            public RebindingOperation WithControlsHavingToMatchPath(string path) { m_IncludePaths.Add(path); return this; }
            public RebindingOperation WithControlsExcluding(string path) { m_ExcludePaths.Add(path); return this; }
            public RebindingOperation WithCancelingThrough(string binding) { m_CancelPaths.Add(binding); return this; }
            public RebindingOperation WithCancelingThrough(InputControl control) { m_CancelPaths.Add(control.path); return this; }
            public RebindingOperation WithoutGeneralizingPathOfSelectedControl() { m_Generalize = false; return this; }
            /// <summary>
            /// These return the operation without storing anything in this stub, so their arguments
            /// have no effect; in the Input System they suppress events, set a magnitude threshold,
            /// admit noisy controls, add a new binding instead of an override, or delay completion
            /// to wait for a better match.
            /// </summary>
            public RebindingOperation WithMatchingEventsBeingSuppressed(bool value = true) => this;
            public RebindingOperation WithMagnitudeHavingToBeGreaterThan(float magnitude) => this;
            public RebindingOperation WithoutIgnoringNoisyControls() => this;
            public RebindingOperation WithRebindAddingNewBinding(string group = null) => this;
            /// <summary>
            /// The timeout is stored but nothing reads it in this stub, so an operation never
            /// cancels by itself; in the Input System it cancels once the time runs out with no
            /// match.
            /// </summary>
            public RebindingOperation WithTimeout(float timeInSeconds) { timeout = timeInSeconds; return this; }
            public RebindingOperation OnMatchWaitForAnother(float seconds) => this;
            public RebindingOperation OnComplete(Action<RebindingOperation> callback) { m_OnComplete = callback; return this; }
            public RebindingOperation OnCancel(Action<RebindingOperation> callback) { m_OnCancel = callback; return this; }
            public RebindingOperation OnPotentialMatch(Action<RebindingOperation> callback) { m_OnPotentialMatch = callback; return this; }
            public RebindingOperation OnApplyBinding(Action<RebindingOperation, string> callback) { m_OnApplyBinding = callback; return this; }
            public RebindingOperation OnGeneratePath(Func<InputControl, string> callback) { m_OnGeneratePath = callback; return this; }

            public RebindingOperation Start()
            {
                if (started) return this;
                if (action == null) throw new InvalidOperationException("Must have action to rebind");
                started = true; completed = false; canceled = false; m_Selected = null;
                s_Active.Add(this);
                return this;
            }

            public void Cancel()
            {
                if (!started || completed || canceled) return;
                canceled = true;
                s_Active.Remove(this);
                m_OnCancel?.Invoke(this);
                started = false;
            }

            public void Complete()
            {
                if (!started || completed || canceled || m_Selected == null) return;
                var path = m_OnGeneratePath?.Invoke(m_Selected) ?? GeneratePath(m_Selected);
                if (m_OnApplyBinding != null) m_OnApplyBinding(this, path);
                else
                {
                    var index = m_TargetBinding >= 0 ? m_TargetBinding
                        : bindingMask.HasValue ? action.GetBindingIndex(bindingMask.Value) : 0;
                    if (index >= 0 && index < action.m_Bindings.Count) action.ApplyBindingOverride(index, path);
                }
                completed = true;
                s_Active.Remove(this);
                m_OnComplete?.Invoke(this);
                started = false;
            }

            public RebindingOperation Reset()
            {
                // Only the path lists, target binding, selection and state flags are cleared in
                // this stub; the action, callbacks, binding mask, expected type, timeout and
                // generalize setting are kept, whereas the Input System's Reset restores every
                // setting to its default.
                Cancel();
                m_IncludePaths.Clear(); m_ExcludePaths.Clear(); m_CancelPaths.Clear();
                m_TargetBinding = -1; m_Selected = null; completed = canceled = started = false;
                return this;
            }

            public void Dispose() => s_Active.Remove(this);

            private string GeneratePath(InputControl control)
            {
                var device = control.device;
                var layout = !m_Generalize ? device.layout : device is Keyboard ? "Keyboard" : device is Gamepad ? "Gamepad" : device is Mouse ? "Mouse" : device.layout;
                return $"<{layout}>" + control.path.Substring(device.path.Length);
            }

            internal static void OnControlChanged(InputControl control)
            {
                // Only a non-synthetic button pressed this frame is considered in this stub; in
                // the Input System, any control actuated past the magnitude threshold can match,
                // including axes and sticks.
                if (!(control is ButtonControl button) || !button.wasPressedThisFrame || button.synthetic) return;
                foreach (var op in s_Active.ToArray()) op.Consider(control);
            }

            private void Consider(InputControl control)
            {
                if (m_CancelPaths.Any(p => InputControlPath.Matches(p, control))) { Cancel(); return; }
                if (m_ExcludePaths.Any(p => InputControlPath.Matches(p, control))) return;
                if (m_IncludePaths.Count > 0 && !m_IncludePaths.Any(p => InputControlPath.Matches(p, control) || InputControlScheme.MatchesDevice(p, control.device))) return;
                m_Selected = control;
                m_OnPotentialMatch?.Invoke(this);
                if (!canceled && !completed) Complete();
            }
        }
    }
}
