/*
 * Declares custom EventSystem handler interfaces so UI cells can receive prop-to-item, filter
 * toggle and filter reset events, plus separate main- and sub-category move events that each carry
 * an AxisEventData like the standard move event.
 */
using UnityEngine.EventSystems;

namespace TalviNex.GridBuildingSystem.UI
{
    public interface IPropToItemHandler : IEventSystemHandler
    {
        void OnPropToItem(BaseEventData eventData);
    }

    public interface IPropFilterToggleHandler : IEventSystemHandler
    {
        void OnToggleFilter(BaseEventData eventData);
    }

    public interface IPropFilterResetHandler : IEventSystemHandler
    {
        void OnResetFilter(BaseEventData eventData);
    }

    public interface IMainCategoryMoveHandler : IEventSystemHandler
    {
        void OnMove(AxisEventData eventData);
    }

    public interface ISubCategoryMoveHandler : IEventSystemHandler
    {
        void OnMove(AxisEventData eventData);
    }
}
