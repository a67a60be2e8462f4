/*
 * Shows the current display monitor as the horizontal selector's index and, on apply, switches to
 * the chosen monitor and then reapplies the resolution.
 */
using UnityEngine;

namespace TalviNex
{
    public class DisplayMonitorSetter : MonoBehaviour
    {
        [SerializeField] private SettingMenuHorizontal _settingMenuHorizontal;

        private void Awake()
        {
        }

        private void OnEnable()
        {
            _settingMenuHorizontal.CurrentIndex = ScreenSetter.CurrentDisplayMonitor;
            _settingMenuHorizontal.UpdateView();
        }

        public void ApplyDisplayMonitor()
        {
            ScreenSetter.SetDisplayMonitor(_settingMenuHorizontal.CurrentIndex);
            // Called after the monitor change, this reapplies the current resolution.
            ScreenSetter.SetResolutionToCurrent();
        }
    }
}
