using System;
using UnityEngine;

namespace TalviNex
{
    /// <summary>
    /// A row of the settings menu. TargetEvent tells whether the row is the one the player is on
    /// (its selectable is selected), so the key guide can follow.
    /// </summary>
    [RequireComponent(typeof(SelectableUiElement))]
    public abstract class SettingMenuBase : MonoBehaviour
    {
        public event Action<bool> TargetEvent;

        protected SelectableUiElement Selectable { get; private set; }

        protected virtual void Awake()
        {
            Selectable = GetComponent<SelectableUiElement>();
            Selectable.SelectEvent.AddListener(() => TargetEvent?.Invoke(true));
            Selectable.DeSelectEvent.AddListener(() => TargetEvent?.Invoke(false));
        }
    }
}
