/*
 * Extension methods that attach or detach handlers on a FancyScrollItemUIView's seven events in
 * one call. Every parameter is optional, and only non-null handlers are added or removed, so
 * callers can wire just the events they need. Both methods log an error and change nothing when
 * the cell is null or already destroyed.
 */
using UnityEngine;

namespace TalviNex.UI.Core.UVMP.Components.FancyScrollView
{
    public static class FancyScrollCellUIViewBindExtension
    {
        /// <summary>
        /// 컨텐츠 바인딩
        /// </summary>
        public static void BindEvents(
            this FancyScrollItemUIView context,
            UnityEngine.Events.UnityAction<FancyScrollItemUIView> onInitialize = null,
            UnityEngine.Events.UnityAction<FancyScrollItemUIView> onVisible = null,
            UnityEngine.Events.UnityAction<FancyScrollItemUIView> onInvisible = null,
            UnityEngine.Events.UnityAction<FancyScrollItemUIView> onUpdateContent = null,
            UnityEngine.Events.UnityAction<FancyScrollItemUIView, float> onUpdatePosition = null,
            UnityEngine.Events.UnityAction<FancyScrollItemUIView> onSelect = null,
            UnityEngine.Events.UnityAction<FancyScrollItemUIView> onDeselect = null
        )
        {
            // Unity's overloaded object test treats a destroyed component like null, so this also
            // stops binding to a destroyed cell.
            if (!context)
            {
                Debug.LogError("[FancyScrollItemUIView] 이벤트를 바인딩 할 대상이 없습니다.");
                return;
            }

            // Each event forwards to a serialized UnityEvent, so these handlers join any listeners
            // set in the inspector rather than replacing them.
            if (onInitialize != null)
            {
                context.OnInitialized += onInitialize;
            }
            if (onVisible != null)
            {
                context.OnVisible += onVisible;
            }
            if (onInvisible != null)
            {
                context.OnInvisible += onInvisible;
            }
            if (onUpdateContent != null)
            {
                context.OnUpdateContent += onUpdateContent;
            }
            // The position handler receives, as its second argument, the float passed to the
            // cell's UpdatePosition.
            if (onUpdatePosition != null)
            {
                context.OnUpdatePosition += onUpdatePosition;
            }
            if (onSelect != null)
            {
                context.OnSelect += onSelect;
            }
            if (onDeselect != null)
            {
                context.OnDeselect += onDeselect;
            }
        }

        /// <summary>
        /// 컨텐츠 바인딩 해제
        /// </summary>
        public static void UnbindEvents(
            this FancyScrollItemUIView context,
            UnityEngine.Events.UnityAction<FancyScrollItemUIView> onInitialize = null,
            UnityEngine.Events.UnityAction<FancyScrollItemUIView> onVisible = null,
            UnityEngine.Events.UnityAction<FancyScrollItemUIView> onInvisible = null,
            UnityEngine.Events.UnityAction<FancyScrollItemUIView> onUpdateContent = null,
            UnityEngine.Events.UnityAction<FancyScrollItemUIView, float> onUpdatePosition = null,
            UnityEngine.Events.UnityAction<FancyScrollItemUIView> onSelect = null,
            UnityEngine.Events.UnityAction<FancyScrollItemUIView> onDeselect = null
        )
        {
            if (!context)
            {
                Debug.LogError("[FancyScrollItemUIView] 이벤트를 언바인딩 할 대상이 없습니다.");
                return;
            }

            // Removal works by delegate equality, so it only takes effect when the same method on
            // the same target is passed as was bound.
            if (onInitialize != null)
            {
                context.OnInitialized -= onInitialize;
            }
            if (onVisible != null)
            {
                context.OnVisible -= onVisible;
            }
            if (onInvisible != null)
            {
                context.OnInvisible -= onInvisible;
            }
            if (onUpdateContent != null)
            {
                context.OnUpdateContent -= onUpdateContent;
            }
            if (onUpdatePosition != null)
            {
                context.OnUpdatePosition -= onUpdatePosition;
            }
            if (onSelect != null)
            {
                context.OnSelect -= onSelect;
            }
            if (onDeselect != null)
            {
                context.OnDeselect -= onDeselect;
            }
        }
    }
}
