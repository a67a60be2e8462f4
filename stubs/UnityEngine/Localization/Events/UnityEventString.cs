// Stand-in for UnityEngine.Localization.Events.UnityEventString (Localization).
using System;
using UnityEngine.Events;

namespace UnityEngine.Localization.Events
{
    [Serializable] public class UnityEventString : UnityEvent<string> { }
}
