/*
 * Shows the emergency escape popup, filled from the escape manager's remaining count, current
 * cooldown, exit-position flag and cooldown-change hook; confirming closes the assigned menu panel
 * and then runs the escape.
 */
using UnityEngine;

namespace TalviNex.Core.EmergencyEscape
{
    public class EmergencyEscapePopupCaller : MonoBehaviour
    {
        [SerializeField] private UIPanel _menuUIPanel;

        public void OpenPopup()
        {
            // The callback below captures this same manager reference when the popup is confirmed.
            EmergencyEscapeManager manager = EmergencyEscapeManager.Instance;

            EmergencyEscapePopup.Show(
                hideOtherUIs: true,
                remainCount: manager.RemainEscapeCount,
                coolDown: manager.CurrentCeilCooldown,
                manager.ExitPositionExist,
                manager.OnCeilCooldownChanged,
                executeCallback: () =>
                {
                    // The menu panel is closed before the escape runs.
                    _menuUIPanel.Close();
                    manager.Escape();
                }
            );
        }
    }
}
