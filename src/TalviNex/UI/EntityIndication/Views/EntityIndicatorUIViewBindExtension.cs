/*
 * Extension helpers that attach or detach up to four view callbacks in one call, skipping each
 * null argument.
 */
using UnityEngine;
using UnityEngine.Events;

namespace TalviNex.UI.EntityIndication.Views
{
    public static class EntityIndicatorUIViewBindExtension
    {
        public static void BindEvents(this EntityIndicatorUIView context, UnityAction onEnabled = null,
            UnityAction onDisabled = null, UnityAction onShow = null, UnityAction onHide = null)
        {
            // A missing or destroyed view logs an error and binds nothing instead of throwing.
            if (!context)
            {
                Debug.LogError("[EntityIndicatorUIView] 이벤트를 바인딩 할 대상이 없습니다.");
                return;
            }

            // Each callback is optional; passing only some leaves the other events untouched.
            if (onEnabled != null)
                context.OnEnabled += onEnabled;

            if (onDisabled != null)
                context.OnDisabled += onDisabled;

            if (onShow != null)
                context.OnShow += onShow;

            if (onHide != null)
                context.OnHide += onHide;
        }

        /// <summary>
        /// Removal matches delegates by target and method, so callers pass the same handlers they
        /// bound; removing a handler that was never bound does nothing.
        /// </summary>
        public static void UnbindEvents(this EntityIndicatorUIView context, UnityAction onEnabled = null,
            UnityAction onDisabled = null, UnityAction onShow = null, UnityAction onHide = null)
        {
            if (!context)
            {
                Debug.LogError("[EntityIndicatorUIView] 이벤트를 언바인딩 할 대상이 없습니다.");
                return;
            }

            if (onEnabled != null)
                context.OnEnabled -= onEnabled;

            if (onDisabled != null)
                context.OnDisabled -= onDisabled;

            if (onShow != null)
                context.OnShow -= onShow;

            if (onHide != null)
                context.OnHide -= onHide;
        }
    }
}
