/*
 * NodeCanvas action that calls EntityIndicatorGroupUIViewModel.RefreshAllIndicatorGroups and then
 * ends in the same execution, so the graph moves on without waiting on this node.
 */
using TalviNex.UI.EntityIndication.ViewModels;
using NodeCanvas.Framework;
using ParadoxNotion.Design;

namespace TalviNex.UI.EntityIndication.NodeCanvas
{
    [Category("✫ TalviNex/UI")]
    public class RefreshAllIndicatorGroupsActionTask : ActionTask
    {
        protected override string info {
            get {
                return $"씬 내의 모든 엔티티 인디케이터 그룹의 표시 상태를 갱신합니다.";
            }
        }

        protected override void OnExecute()
        {
            EntityIndicatorGroupUIViewModel.RefreshAllIndicatorGroups();

            EndAction();
        }
    }
}
