/*
 * Extension methods that add or remove one click handler on a UI Button. They do nothing when the
 * button is missing or destroyed (Unity's boolean check) or when no handler is passed.
 */
using UnityEngine;
using UnityEngine.UI;

namespace TalviNex.UI.Core.UVMP.BindingExtensions
{
    public static class ButtonViewBindExtension
    {
        public static void BindEvents(this Button context, UnityEngine.Events.UnityAction onClick = null)
        {
            if (!context)
            {
                return;
            }

            if (onClick != null)
            {
                context.onClick.AddListener(onClick);
            }
        }

        public static void UnbindEvents(this Button context, UnityEngine.Events.UnityAction onClick = null)
        {
            if (!context)
            {
                return;
            }

            if (onClick != null)
            {
                context.onClick.RemoveListener(onClick);
            }
        }
    }
}
