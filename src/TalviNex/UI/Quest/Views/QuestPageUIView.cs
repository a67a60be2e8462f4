/*
 * A page view that overrides its open and close hooks with empty bodies.
 */
using TalviNex.UI.Core.UVMP.Components;

namespace TalviNex.UI.Quest.Views
{
    public class QuestPageUIView : PageUIView
    {
        protected override void OnOpen()
        {
            
        }

        protected override void OnClose()
        {
            
        }
    }
}
