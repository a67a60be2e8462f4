/*
 * Node action that reads the agent Animator's Look X and Look Y floats, sorts the resulting vector
 * into one of eight 45-degree sectors, and saves the LookDirection value the lookup table gives
 * for that sector.
 */
using NodeCanvas.Framework;
using ParadoxNotion.Design;
using UnityEngine;

namespace TalviNex.NodeCanvas
{
    [Category("✫ TalviNex/Utility")]
    [Description("agent(Animator)의 Look X, Look Y 값으로 방향 값을 가져옵니다.")]
    public class GetLookDirection : ActionTask<Animator>
    {
        [BlackboardOnly]
        public BBParameter<SetLookDirection.LookDirection> SaveAs;
        
        protected override string info => $"{agentInfo}가 바라보는 방향을 {SaveAs}에 저장합니다.";

        protected override void OnExecute()
        {
            var dir = new Vector2(agent.GetFloat(_lookXProperty), agent.GetFloat(_lookYProperty)).normalized;
            SaveAs.value = GetVectorToLookDirection(dir);
            EndAction(true);
        }

        private readonly static int[] _lookDirectionIndexTable = {1, 5, 2, 4,0, 6, 3, 7};
        
        private readonly static int _lookXProperty = Animator.StringToHash("Look X");
        private readonly static int _lookYProperty = Animator.StringToHash("Look Y");

        private static SetLookDirection.LookDirection GetVectorToLookDirection(Vector2 directionVector)
        {
            // The angle is shifted into 0..360 and then by 22.5, so each sector is centered on a
            // multiple of 45°, and then truncated. Example: (0,1) gives 90 + 22.5, cut to 112, and
            // 112 / 45 is sector 2; 350° gives 372, which % 360 wraps to sector 0.
            int index = ((int)((Mathf.Atan2(directionVector.y, directionVector.x) * Mathf.Rad2Deg + 360) % 360 + 22.5f) % 360 / 45);
            return (SetLookDirection.LookDirection)_lookDirectionIndexTable[index];
        }
    }
}
