using System;
using UnityEngine;

namespace TalviNex.Utilities
{
    /// <summary>
    /// A thing and how many of it (an item definition, a currency, a name...).
    /// </summary>
    [Serializable]
    public class ObjectWithAmount<T>
    {
        [SerializeField] private T _object;
        [SerializeField] private int _amount;

        public T Object => _object;
        public int Amount => _amount;

        public ObjectWithAmount(T obj, int amount)
        {
            _object = obj;
            _amount = amount;
        }
    }
}
