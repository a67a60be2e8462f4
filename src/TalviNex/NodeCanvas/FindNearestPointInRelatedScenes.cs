/*
 * Node action that stores the Point closest to the agent's position among the scenes related to
 * the agent's scene, optionally limited to one usage value; it always reports success whatever the
 * result.
 */
using NodeCanvas.Framework;
using ParadoxNotion.Design;
using UnityEngine;

namespace TalviNex.NodeCanvas
{
    [Category("✫ TalviNex/Utility")]
    [Description("관련된 씬에서 agent와 가장 가까운 Point를 구합니다.\n" +
                 "FindAsUsage: 해당하는 Usage가 있는 Point만 검색합니다.\n" +
                 "주의: 지속적으로 자주 사용하지 마세요.")]
    public class FindNearestPointInRelatedScenes : ActionTask<Transform>
    {
        public BBParameter<string> FindAsUsage;
        public BBParameter<Point> SaveAs;
        
        protected override string info => $"{(agent != null ? agent.name : "NULL")}의 게임 레벨에서 가장 가까운 Point를 찾아 '{SaveAs.ShowMostUsefulBBParameterInfo()}'로 저장합니다.\n(검색 Usage = '{FindAsUsage.ShowMostUsefulBBParameterInfo()}')";
        
        protected override void OnExecute()
        {
            // The usage filter is passed only when the parameter is bound or defined; otherwise
            // null goes in.
            SaveAs.value = Point.FindNearestPointInRelatedScenes(agent.gameObject.scene.name, agent.position, (!FindAsUsage.isNoneOrNull || FindAsUsage.isDefined) ? FindAsUsage.value : null);
            EndAction(true);
        }
    }
}
