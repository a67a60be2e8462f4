using System;
using System.Linq;
using UnityEngine;

namespace TalviNex
{
    /// <summary>
    /// One argument handed to a status effect when it is made (e.g. a radius, a colour, an
    /// animation state name), set in the inspector.
    /// </summary>
    [Serializable]
    public class StatusEffectArgument
    {
        public enum ArgumentType
        {
            Float,
            Int,
            Bool,
            String,
            Color,
        }

        [SerializeField] private ArgumentType _type;
        [SerializeField] private float _floatValue;
        [SerializeField] private int _intValue;
        [SerializeField] private bool _boolValue;
        [SerializeField] private string _stringValue;
        [SerializeField] private Color _colorValue = Color.white;

        public object Value => _type switch
        {
            ArgumentType.Float => _floatValue,
            ArgumentType.Int => _intValue,
            ArgumentType.Bool => _boolValue,
            ArgumentType.String => _stringValue,
            ArgumentType.Color => _colorValue,
            _ => null,
        };
    }

    public static class StatusEffectArgumentExtension
    {
        public static object[] ToObjectArray(this StatusEffectArgument[] arguments)
        {
            return arguments == null ? Array.Empty<object>() : arguments.Select(x => x?.Value).ToArray();
        }
    }
}
