using System;
using UnityEngine;

namespace TalviNex.Utilities
{
    /// <summary>
    /// An object paired with an amount (an item definition, a currency, or their names when saved).
    /// </summary>
    [Serializable]
    public class ObjectWithAmount<T>
    {
        [SerializeField] private T _object;
        [SerializeField] private int _amount;

        public T Object => _object;
        public int Amount { get => _amount; set => _amount = value; }

        public ObjectWithAmount(T @object, int amount)
        {
            _object = @object;
            _amount = amount;
        }

        public override string ToString() => $"{_object} x{_amount}";
    }
}
