/*
 * Recipe-list page view of the brewing screen; both its open and close hooks are empty.
 */
using TalviNex.UI.Core.UVMP.Components;

namespace TalviNex.UI.BrewingRecipeList.Views
{
    public class BrewingRecipeListPageUIView : PageUIView
    {
        protected override void OnOpen()
        {
        }

        protected override void OnClose()
        {
        }
    }
}
