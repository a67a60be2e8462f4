// Stand-in for UnityEngine.InputSystem.InputControl and InputControl<TValue> (Input System): a named control of a device stand-in, holding its current value.
using System;
using System.Collections.Generic;
using UnityEngine.InputSystem.Utilities;

namespace UnityEngine.InputSystem
{
    public abstract class InputControl
    {
        internal readonly List<InputControl> m_Children = new List<InputControl>();
        internal string[] m_Usages = System.Array.Empty<string>();
        public ReadOnlyArray<string> usages => new ReadOnlyArray<string>(m_Usages);
        public string name { get; internal set; }
        public string displayName { get; internal set; }
        public string shortDisplayName { get; internal set; }
        public string layout { get; internal set; }
        public InputDevice device { get; internal set; }
        public InputControl parent { get; internal set; }
        public bool synthetic { get; internal set; }
        public bool noisy { get; internal set; }
        public ReadOnlyArray<InputControl> children => new ReadOnlyArray<InputControl>(m_Children.ToArray());
        public string path => parent == null ? "/" + name : parent.path + "/" + name;
        public abstract Type valueType { get; }
        public abstract object ReadValueAsObject();
        /// <summary>
        /// The base magnitude is 0 in this stub, while the Input System returns -1 for a control
        /// that has no magnitude, so IsActuated and IsPressed never see a negative value here.
        /// </summary>
        public virtual float EvaluateMagnitude() => 0f;
        public float magnitude => EvaluateMagnitude();
        public bool IsPressed(float buttonPressPoint = 0) => EvaluateMagnitude() >= (buttonPressPoint > 0 ? buttonPressPoint : InputSystem.settings.defaultButtonPressPoint);
        public bool IsActuated(float threshold = 0) => EvaluateMagnitude() > threshold;
        public InputControl this[string path] => InputControlPath.TryFindChild(this, path) ?? throw new KeyNotFoundException(path);
        public TControl TryGetChildControl<TControl>(string path) where TControl : InputControl => InputControlPath.TryFindChild(this, path) as TControl;
        public override string ToString() => $"{layout}:{path}";

        internal T Add<T>(T child, string childName, string display = null) where T : InputControl
        {
            child.name = childName;
            child.displayName = display ?? InputControlPath.Humanize(childName);
            child.shortDisplayName = child.displayName;
            child.parent = this;
            child.device = device;
            m_Children.Add(child);
            device?.m_AllControls.Add(child);
            return child;
        }
    }

    public abstract class InputControl<TValue> : InputControl where TValue : struct
    {
        public override Type valueType => typeof(TValue);
        public abstract TValue ReadValue();
        public TValue value => ReadValue();
        public TValue ReadDefaultValue() => default;
        public override object ReadValueAsObject() => ReadValue();
    }
}
