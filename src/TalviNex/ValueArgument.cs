/*
 * Wraps any single value as a notification argument that always counts as valid.
 */
using UnityEngine;

namespace TalviNex
{
    public struct ValueArgument<T> : INotificationArgument
    {
        public T Value;
        public bool IsValid => true;
    }
}
