/*
 * Node action that takes the spot returned by the agent SpotSelector's SelectSpot, stores it on
 * the blackboard and always succeeds.
 */
using NodeCanvas.Framework;
using ParadoxNotion.Design;

namespace TalviNex.NodeCanvas
{
    [Category("✫ TalviNex/Utility")]
    [Description("SpotSelector에서 중복되지 않는 Spot을 반환합니다.")]
    public class GetSelectableSpot : ActionTask<SpotSelector>
    {
        public BBParameter<SelectableSpot> SelectableSpot;

        protected override void OnExecute()
        {
            SelectableSpot.SetValue(agent.SelectSpot());
            EndAction(true);
        }
    }
}
