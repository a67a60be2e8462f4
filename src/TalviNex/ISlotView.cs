/*
 * Contract for toggling a slot's name, icon and cursor visibility.
 */
using UnityEngine;

namespace TalviNex
{
    public interface ISlotView
    {
        void SetNameVisible(bool visible);
        void SetIconVisible(bool visible);
        void SetCursorVisible(bool visible);
    }
}
