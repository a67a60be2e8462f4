/*
 * UnityEvent with a string argument, marked serializable so the Inspector can set it up.
 */
using UnityEngine.Events;

namespace TalviNex
{
    [System.Serializable]
    public class ItemNameEvent : UnityEvent<string>
    {
    }
}
