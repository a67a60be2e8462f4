/*
 * Drives ScreenSetter.SetStretch from items set in the inspector, and selects and applies the
 * second item on Start.
 */
using UnityEngine;

namespace TalviNex
{
    public class ScalingModeUIGroup : UIGroup<bool>
    {
        private void Start()
        {
            _currentItemIndex = 1;
            Apply(_behaviourItems[_currentItemIndex]);
        }

        public override void Apply(BehaviourItem<bool> item)
        {
            base.Apply(item);
            ScreenSetter.SetStretch(item.Value);
        }
    }
}
