/*
 * Marks the brewing flow page view with no behavior of its own.
 */
#region

using TalviNex.UI.Core.UVMP.Components;

#endregion

namespace TalviNex.UI.BrewingFlowUI.Views
{
    public class BrewingFlowPageUIView : PageUIView
    {
    }
}
