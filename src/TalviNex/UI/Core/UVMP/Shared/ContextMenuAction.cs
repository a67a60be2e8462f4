using System;

namespace TalviNex.UI.Core.UVMP.Shared
{
    /// <summary>
    /// One entry of a context menu. When RequiresNumber is set the menu asks for an amount between 1 and
    /// MaximumAdjustableValue (starting at InitialValue) before Callback runs; the callback reads it from the
    /// menu's AdjustedValue. Entries are listed by descending Priority; a disabled entry is shown but does not run.
    /// </summary>
    public class ContextMenuAction
    {
        public string DisplayText;
        public int Priority;
        public bool IsEnabled = true;
        public bool RequiresNumber;
        public bool ShowAlwaysNumber;
        public int InitialValue = 1;
        public int MaximumAdjustableValue = 1;
        public Action<IContextMenuPresenter> Callback;
    }
}
