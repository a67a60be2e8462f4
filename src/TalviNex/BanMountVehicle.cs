/*
 * Behaviour-tree action that sends the current IsBanned blackboard value to
 * PlayerVehicleForceBanController.SetForceBanVehicleMount and then ends successfully in the same
 * frame.
 */
using NodeCanvas.Framework;
using ParadoxNotion.Design;
using UnityEngine;

namespace TalviNex
{
    [Category("✫ TalviNex/Utility")]
    public class BanMountVehicle : ActionTask
    {
        public BBParameter<bool> IsBanned;

        private string _isBanedMessage => IsBanned.value ? "금지" : "금지 해제";

        protected override string info => $"빗자루 타기를 {_isBanedMessage} 합니다.";

        protected override void OnExecute()
        {
            PlayerVehicleForceBanController.SetForceBanVehicleMount(IsBanned.value);
            EndAction(true);
        }
    }
}
