/*
 * Describes an acquisition message: its icon, text and key-guide-icon flag.
 */
using UnityEngine;

namespace TalviNex
{
    public interface IAcquireMessageFormat : INotificationArgument
    {
        Sprite Icon { get; }
        string Text { get; }
        bool ShowKeyGuideIcon { get; }
    }
}
