/*
 * Information page view of the brewing screen; both its open and close hooks are empty.
 */
using TalviNex.UI.Core.UVMP.Components;

namespace TalviNex.UI.BrewingInformation.Views
{
    public class BrewingInformationPageUIView : PageUIView
    {
        protected override void OnOpen()
        {
        }

        protected override void OnClose()
        {
        }
    }
}
