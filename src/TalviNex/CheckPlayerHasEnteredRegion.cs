/*
 * Condition that fires once when the player finishes entering the region that holds this task's
 * agent. It relies on the shared CheckPlayerRegion logic, fed by the level transistor's enter
 * event.
 */
using NodeCanvas.Framework;
using ParadoxNotion.Design;

namespace TalviNex
{
    [Category("✫ TalviNex/Utility")]
    [Description("플레이어가 현재 오브젝트가 존재하는 리전에 입장하는 순간을 포착합니다. ")]
    public class CheckPlayerHasEnteredRegion : CheckPlayerRegion
    {
        protected override string info
        {
            get
            {
                return "플레이어가 " + (agent != null ? agent.gameObject.scene.name : "null") + "에 입장하였는가?";
            }
        }

        /// <summary>
        /// Subscribing only while enabled and unsubscribing on disable keeps a disabled graph from
        /// receiving enter events or leaving a stale handler behind.
        /// </summary>
        protected override void OnEnable() => GameLevelTransistor.OnEnterGameLevelCompleted += Processing;

        protected override void OnDisable() => GameLevelTransistor.OnEnterGameLevelCompleted -= Processing;
    }
}
