// Stand-in for UnityEngine.Localization.SmartFormat.PersistentVariables.Variable<T> and its typed variables (IntVariable, FloatVariable, BoolVariable, StringVariable), in one file.
using System;
using UnityEngine.Localization.SmartFormat.Core.Extensions;

namespace UnityEngine.Localization.SmartFormat.PersistentVariables
{
    [Serializable]
    public class Variable<T> : IVariable
    {
        [SerializeField] private T m_Value;
        public event Action<IVariable> ValueChanged;
        /// <summary>
        /// Raises ValueChanged on every set, while Unity raises it only when the value changes.
        /// </summary>
        public T Value { get => m_Value; set { m_Value = value; ValueChanged?.Invoke(this); } }
        public object GetSourceValue(ISelectorInfo selector) => Value;
        public override string ToString() => Value?.ToString();
    }

    [Serializable] public class IntVariable : Variable<int> { }
    [Serializable] public class FloatVariable : Variable<float> { }
    [Serializable] public class BoolVariable : Variable<bool> { }
    [Serializable] public class StringVariable : Variable<string> { }
}
