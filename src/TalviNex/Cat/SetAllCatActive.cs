/*
 * Activates or deactivates every summoned cat through a shared utility, based on the chosen mode.
 */
using NodeCanvas.Framework;
using NodeCanvas.Tasks.Actions;

using ParadoxNotion.Design;

using SetActiveMode = NodeCanvas.Tasks.Actions.SetObjectActive.SetActiveMode;

namespace TalviNex.Cat
{
    [Category("✫ TalviNex/Utility")]

    [Description("소환된 고양이를 활성화 또는 비활성화 합니다.")]
    public class SetAllCatActive : global::NodeCanvas.Framework.ActionTask
    {
        public BBParameter<SetObjectActive.SetActiveMode> SetTo;
        protected override string info
        {
            get
            {
                return $"모든 소환된 고양이를 {SetTo.value} 상태로 전환합니다.";
            }
        }

        protected override void OnExecute()
        {
            // Only the Enable mode activates; every other mode deactivates.
            Utility.SetActiveAllCats(SetTo.value == SetActiveMode.Enable);
            EndAction(true);

        }
    }
}
