using System.Collections.Generic;
using UnityEngine;

namespace TalviNex.UI.Core.UVMP.Shared
{
    /// <summary>
    /// A context menu opened next to a slot. Open lists the actions by descending priority;
    /// SetLastActionAsCancel makes the last entry the one cancel runs. AdjustedValue is the amount chosen for
    /// an action that requires a number.
    /// </summary>
    public interface IContextMenuPresenter : IPresenter
    {
        bool IsShowing { get; }
        int AdjustedValue { get; }

        void Open(RectTransform target, IEnumerable<ContextMenuAction> actions);
        void SetLastActionAsCancel();
        void Close();
    }
}
