// Stand-in for NodeCanvas.Framework.Variable and Variable<T> (NodeCanvas): a named, typed blackboard value.
using System;
using UnityEngine;

namespace NodeCanvas.Framework
{
    /// <summary>
    /// ID becomes a new GUID on first read when none is stored. Untyped sets convert the value
    /// first (between components and GameObjects, between Vector2 and Vector3, to enums, or else by
    /// Convert.ChangeType). Null becomes default, and each set raises onValueChanged.
    /// </summary>
    [Serializable]
    public abstract class Variable
    {
        [SerializeField] private string _name;
        [SerializeField] private string _id;
        [SerializeField] private bool _isPublic;

        public event Action<object> onValueChanged;

        public string name { get => _name; set => _name = value; }
        public string ID => _id ??= Guid.NewGuid().ToString();
        public bool isExposedPublic { get => _isPublic; set => _isPublic = value; }
        // Binding a variable to a component property is an editor feature this stand-in does not have.
        public bool isPropertyBound => false;
        public object value { get => objectValue; set => objectValue = value; }
        public abstract Type varType { get; }
        protected abstract object objectValue { get; set; }

        protected void RaiseValueChanged(object newValue) => onValueChanged?.Invoke(newValue);

        public override string ToString() => _name;

        internal static object Convert(object o, Type type)
        {
            if (o == null || type.IsInstanceOfType(o)) return o;
            if (type == typeof(GameObject) && o is Component c) return c.gameObject;
            if (typeof(Component).IsAssignableFrom(type) && o is GameObject go) return go.GetComponent(type);
            if (typeof(Component).IsAssignableFrom(type) && o is Component other) return other.GetComponent(type);
            if (type == typeof(Vector2) && o is Vector3 v3) return (Vector2)v3;
            if (type == typeof(Vector3) && o is Vector2 v2) return (Vector3)v2;
            if (type.IsEnum) return Enum.ToObject(type, o);
            return System.Convert.ChangeType(o, type);
        }
    }

    [Serializable]
    public class Variable<T> : Variable
    {
        [SerializeField] private T _value;

        public Variable() { }
        public Variable(string name, T value) { this.name = name; _value = value; }

        public new T value
        {
            get => _value;
            set { _value = value; RaiseValueChanged(value); }
        }

        public override Type varType => typeof(T);
        protected override object objectValue { get => _value; set => this.value = value == null ? default : (T)Convert(value, typeof(T)); }

        public T GetValue() => value;
        public void SetValue(T newValue) => value = newValue;
    }
}
