using System;
using UnityEngine;
using UnityEngine.EventSystems;

namespace TalviNex
{
    /// <summary>
    /// A row of the settings menu. A row that holds a value (IsTargetable) is targeted by submit: while targeted, its
    /// row's own handlers (moving to the next tab, cancel closing the menu) rest, left and right change the value, and
    /// submit or cancel leaves it. TargetEvent tells the key guide whether a row is targeted.
    /// </summary>
    [RequireComponent(typeof(SelectableUiElement))]
    public abstract class SettingMenuBase : MonoBehaviour, ISubmitHandler, ICancelHandler
    {
        public event Action<bool> TargetEvent;

        protected SelectableUiElement Selectable { get; private set; }

        public bool IsTargeted { get; private set; }

        protected virtual bool IsTargetable => false;

        protected virtual void Awake()
        {
            Selectable = GetComponent<SelectableUiElement>();
            Selectable.DeSelectEvent.AddListener(() => SetTargeted(false));
        }

        protected virtual void OnDisable() => SetTargeted(false);

        public void SetTargeted(bool targeted)
        {
            if (IsTargeted == targeted) return;
            IsTargeted = targeted;
            Selectable.enabled = !targeted;
            TargetEvent?.Invoke(targeted);
        }

        public void OnSubmit(BaseEventData eventData)
        {
            if (IsTargetable) SetTargeted(!IsTargeted);
        }

        public void OnCancel(BaseEventData eventData)
        {
            if (!IsTargeted) return;
            SetTargeted(false);
            eventData.Use();
        }
    }
}
