/*
 * Previews a zone visual at a chosen hour and minute. When Activate is set, UpdateVisual installs
 * the zone globally, sets the game clock and, if an applier is assigned, applies the result
 * immediately.
 */
using TalviNex.Time;
using UnityEngine;


namespace TalviNex.VisualControl
{

    public class VisualChecker : MonoBehaviour
    {
        [Range(0, 23)] public int Hour;
        [Range(0, 59)] public int Minute;
        public ZoneVisual ZoneVisualToCheck;
        public RuntimeVisualPresetApplier Applier;
        public bool Activate;

        public void UpdateVisual()
        {
            if (Activate)
            {
                ZoneVisualSelector.SetCurrentVisual(ZoneVisualToCheck);
                // ZoneVisualSelector reads only TimeOfDay from the clock, so the fixed date does
                // not affect its preset lookup.
                TimeManager.SetCurrentTime(new GameDateTime(1000, 1, 1, Hour, Minute, 0));

                if(Applier != null)
                {
                    Applier.ChangeVisualImmediately();
                }
            }
        }
    }

}
