/*
 * Builds a selector from ScreenSetter.Resolutions, labelling each entry "width x height", and
 * pushes the chosen size to ScreenSetter each time an entry is applied.
 */
using UnityEngine;

namespace TalviNex
{
    public class ResolutionUIGroup : UIGroup<Resolution>
    {
        private void Start()
        {
            MakeItem();
            // The index was either set in MakeItem or kept from its serialized value, so the
            // screen is resized as soon as the group starts.
            Apply(_behaviourItems[_currentItemIndex]);
        }

        private void MakeItem()
        {
            _behaviourItems = new BehaviourItem<Resolution>[ScreenSetter.Resolutions.Count];

            for (int i = 0; i < ScreenSetter.Resolutions.Count; i++)
            {
                _behaviourItems[i] = new BehaviourItem<Resolution>();

                Resolution resolutionValue = ScreenSetter.Resolutions[i];
                // BehaviourItem is a struct, so assigning through the array element changes the
                // stored item in place.
                _behaviourItems[i].Value = resolutionValue;

                string resolutionName = $"{resolutionValue.width} x {resolutionValue.height}";
                _behaviourItems[i].Name = resolutionName;

                // Matches against the monitor's Screen.currentResolution, not
                // ScreenSetter.CurrentResolution.
                if (ScreenSetter.IsCurrentResolution(resolutionValue))
                    _currentItemIndex = i;
            }
        }

        public override void Apply(BehaviourItem<Resolution> item)
        {
            base.Apply(item);
            ScreenSetter.SetResolution(item.Value);
        }
    }
}
