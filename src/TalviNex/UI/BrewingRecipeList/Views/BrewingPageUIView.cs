/*
 * Top-level brewing page view. Opening switches input to the manufacture action map, takes a UI
 * pause and hides the whole HUD, and closing reverses each of these steps.
 */
using TalviNex.UI.Core.UVMP.Components;
using UnityEngine;

namespace TalviNex.UI.BrewingRecipeList.Views
{
    public class BrewingPageUIView : PageUIView
    {
        protected override void OnOpen()
        {
            GameInputManager.SwitchCurrentActionMapWithBinding("UI.Manufacture");
            PauseController.Pause(PauseType.UI, new(this));
            HUDVisibilityController.Hide(HUDType.All);
        }

        protected override void OnClose()
        {
            // Each call here mirrors one in OnOpen; Resume gets the same kind of owner token,
            // built from this view, that Pause got.
            GameInputManager.SwitchCurrentActionMapToPreviousActionMap();
            PauseController.Resume(PauseType.UI, new(this));
            HUDVisibilityController.Show(HUDType.All);
        }
    }
}
