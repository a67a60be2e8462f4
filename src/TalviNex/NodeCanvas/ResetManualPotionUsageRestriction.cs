/*
 * Calls ResetManualAvailabilitySetting on the static PotionUsageRestrictionManager and ends
 * immediately. The task has no parameters, so every run performs the same reset.
 */
using JetBrains.Annotations;
using NodeCanvas.Framework;
using ParadoxNotion.Design;
using TalviNex.Core.PotionUsage;

namespace TalviNex.NodeCanvas
{
    /// <summary>
    /// <see cref="PotionUsageRestrictionManager"/>내 수동 설정을 초기화합니다.
    /// </summary>
    [UsedImplicitly, Category("✫ TalviNex/PotionUsage")]
    public class ResetManualPotionUsageRestriction : ActionTask
    {
        protected override void OnExecute()
        {
            PotionUsageRestrictionManager.ResetManualAvailabilitySetting();
            EndAction();
        }
    }
}
