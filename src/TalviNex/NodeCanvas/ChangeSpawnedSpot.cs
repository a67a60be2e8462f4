/*
 * A NodeCanvas action that asks the Spawner agent to move a spawned object to a selectable spot,
 * then ends with whatever the agent's ChangeSpawnedSpot returned.
 */
using NodeCanvas.Framework;
using ParadoxNotion.Design;

namespace TalviNex.NodeCanvas
{
    [Category("✫ TalviNex/Utility")]
    [Description("agent(NewSpawnedObject)가 보관하는 생성 위치를 다른 위치로 변경합니다.\n" +
                 "액션 실행 결과로 스팟 변경에 성공하면 Success, 실패하면 Failure를 반환합니다.")]
    public class ChangeSpawnedSpot : ActionTask<Spawner>
    {
        public BBParameter<NewSpawnedObject> SpawnedObject;
        public BBParameter<SelectableSpot> DestinationSpot;

        protected override void OnExecute()
        {
            // A false return from the agent ends the node as Failure, so graphs can branch on a
            // refused move.
            var isSuccess = agent.ChangeSpawnedSpot(SpawnedObject.value, DestinationSpot.value);
            EndAction(isSuccess);
        }
    }
}
