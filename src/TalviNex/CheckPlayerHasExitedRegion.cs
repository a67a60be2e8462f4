/*
 * Condition that fires once when the player finishes leaving the region that holds this task's
 * agent. It relies on the shared CheckPlayerRegion logic, fed by the level transistor's exit
 * event.
 */
using NodeCanvas.Framework;
using ParadoxNotion.Design;

namespace TalviNex
{
    [Category("✫ TalviNex/Utility")]
    [Description("플레이어가 현재 오브젝트가 존재하는 리전에서 퇴장하는 순간을 포착합니다. ")]
    public class CheckPlayerHasExitedRegion : CheckPlayerRegion
    {
        protected override string info
        {
            get
            {
                return "플레이어가 " + (agent != null ? agent.gameObject.scene.name : "null") + "에서 퇴장하였는가?";
            }
        }

        /// <summary>
        /// Paired with OnDisable so the handler is attached only while the task is enabled.
        /// </summary>
        protected override void OnEnable() => GameLevelTransistor.OnExitGameLevelCompleted += Processing;

        protected override void OnDisable() => GameLevelTransistor.OnExitGameLevelCompleted -= Processing;
    }
}
