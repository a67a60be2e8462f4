/*
 * Drives ScreenSetter.SetScreenMode from items set in the inspector, and selects and applies the
 * second item on Start.
 */
using UnityEngine;

namespace TalviNex
{
    public class ScreenModeUIGroup : UIGroup<ScreenSetter.ScreenMode>
    {
        private void Start()
        {
            _currentItemIndex = 1;
            Apply(_behaviourItems[1]);
        }

        public override void Apply(BehaviourItem<ScreenSetter.ScreenMode> item)
        {
            base.Apply(item);
            ScreenSetter.SetScreenMode(item.Value);
        }
    }
}
