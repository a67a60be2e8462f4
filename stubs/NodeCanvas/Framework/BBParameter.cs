// Stand-in for NodeCanvas.Framework.BBParameter and BBParameter<T> (NodeCanvas): a task parameter holding its own value
// or bound by name to a blackboard variable (read through it, and written to it, creating it when missing).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;

namespace NodeCanvas.Framework
{
    [Serializable]
    public abstract class BBParameter
    {
        [SerializeField] private string _name;
        [SerializeField] private string _targetVariableID;
        [NonSerialized] private IBlackboard _bb;
        [NonSerialized] private Variable _varRef;

        public IBlackboard bb
        {
            get => _bb;
            set
            {
                if (ReferenceEquals(_bb, value)) return;
                _bb = value;
                _varRef = null;
                if (value != null && isDefined) varRef = (_targetVariableID != null ? value.GetVariableByID(_targetVariableID) : null) ?? value.GetVariable(_name);
            }
        }

        public Variable varRef
        {
            get
            {
                if (_varRef == null && _bb != null && isDefined) varRef = _bb.GetVariable(_name);
                return _varRef;
            }
            set
            {
                _varRef = value;
                if (value == null) return;
                _name = value.name;
                _targetVariableID = value.ID;
            }
        }

        public string name
        {
            get => _name;
            set
            {
                if (_name == value) return;
                _name = value;
                _targetVariableID = null;
                _varRef = null;
            }
        }

        public string targetVariableID => _targetVariableID;
        public bool useBlackboard { get => _name != null; set => _name = value ? _name ?? string.Empty : null; }
        public bool isNone => _name == string.Empty;
        public bool isDefined => !string.IsNullOrEmpty(_name);
        public bool isPresumedDynamic => isDefined && _name.StartsWith("_");
        public bool isNull => objectValue is UnityEngine.Object o ? o == null : objectValue == null;
        public bool isNoneOrNull => isNone || isNull;
        public object value { get => objectValue; set => objectValue = value; }
        public abstract Type varType { get; }
        protected abstract object objectValue { get; set; }

        protected Variable GetOrCreateVariable()
        {
            var v = varRef;
            if (v == null && isDefined && _bb != null) varRef = v = _bb.AddVariable(_name, varType);
            return v;
        }

        public override string ToString()
        {
            if (isNone) return "NONE";
            if (isDefined) return "$" + _name;
            return isNull ? "NULL" : objectValue.ToString();
        }

        public static void SetBBFields(object o, IBlackboard bb) => SetBBFields(o, bb, new HashSet<object>(ReferenceEqualityComparer.Instance));

        private static void SetBBFields(object o, IBlackboard bb, HashSet<object> seen)
        {
            if (o == null || !seen.Add(o)) return;
            if (o is BBParameter p)
            {
                p.bb = bb;
                return;
            }
            if (o is IList list)
            {
                foreach (var item in list) SetBBFields(item, bb, seen);
                return;
            }
            for (var t = o.GetType(); t != null && t != typeof(object) && t != typeof(ActionTask) && t != typeof(ConditionTask); t = t.BaseType)
            {
                foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    var ft = f.FieldType;
                    if (ft.IsPrimitive || ft.IsPointer || ft.IsEnum || ft == typeof(string) || typeof(UnityEngine.Object).IsAssignableFrom(ft) || typeof(Delegate).IsAssignableFrom(ft)) continue;
                    var value = f.GetValue(o);
                    if (value == null && typeof(BBParameter).IsAssignableFrom(ft) && !ft.IsAbstract)
                    {
                        value = Activator.CreateInstance(ft);
                        f.SetValue(o, value);
                    }
                    if (value is BBParameter || value is IList || (value != null && !value.GetType().IsValueType && value.GetType().IsDefined(typeof(SerializableAttribute), false) && !(value is UnityEngine.Object)))
                        SetBBFields(value, bb, seen);
                }
            }
        }
    }

    [Serializable]
    public class BBParameter<T> : BBParameter
    {
        [SerializeField] protected T _value;

        public BBParameter() { }
        public BBParameter(T value) { _value = value; }

        public new T value
        {
            get
            {
                var v = varRef;
                if (v == null) return _value;
                return v is Variable<T> typed ? typed.value : (T)(Variable.Convert(v.value, typeof(T)) ?? default(T));
            }
            // For a NONE parameter (empty name), this stub stores the written value locally, while
            // NodeCanvas ignores writes to a NONE parameter.
            set
            {
                var v = GetOrCreateVariable();
                if (v is Variable<T> typed) typed.value = value;
                else if (v != null) v.value = value;
                else _value = value;
            }
        }

        public override Type varType => typeof(T);
        protected override object objectValue
        {
            get => value;
            set => this.value = value == null ? default : (T)Variable.Convert(value, varType);
        }

        public T GetValue() => value;
        public void SetValue(T newValue) => value = newValue;

        public static implicit operator BBParameter<T>(T value) => new BBParameter<T>(value);
    }
}
