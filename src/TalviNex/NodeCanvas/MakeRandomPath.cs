/*
 * Starts an asynchronous random-walk path search from the agent on the Seeker, optionally biased
 * toward Aim. The MakePath callback stores the result and ends the action. Lengths are entered in
 * world units and scaled by 1000 into the library's cost units.
 */
using NodeCanvas.Framework;
using ParadoxNotion.Design;
using UnityEngine;
using Pathfinding;

namespace TalviNex.NodeCanvas {
    [Category("✫ TalviNex/Pathfinding")]
	[Description("월드 유닛을 기준으로 랜덤한 경로를 반환합니다.\n" +
		"Aim: 기본은 0입니다. 입력된 경우는 해당 벡터를 향하듯이 랜덤 이동을 합니다.\n" +
		"Aim Strength: 입력된 벡터에 얼마나 노골적으로 향할지 정합니다. 1에 가깔울 수록 그냥 그 벡터가 목표이듯이 갑니다.")]
	public class MakeRandomPath : MakePath {
        public BBParameter<int> MinUnitToMove = 1;
        public BBParameter<int> MaxUnitToMove = 2;
        public BBParameter<Vector3> Aim;
        [SliderField(0, 1)]
        public BBParameter<float> AimStrength = 0;

        protected override string info {
            get {
                string infoSummary = $"랜덤 이동 경로 설정: {MinUnitToMove} ~ {MaxUnitToMove}사이, {SavePathAs}로 저장";
                // The aim is listed when it is non-zero or bound to a variable.
                if (Aim.value != Vector3.zero || Aim.isDefined) infoSummary += $", {Aim}향해 이동";
                return infoSummary;
            }
        }

        protected override void OnExecute() {
            // Example: Min 1 and Max 2 give a length of 1000 to 1999.
            int randomLength = Random.Range(MinUnitToMove.value * 1000, MaxUnitToMove.value * 1000);
            RandomPath path = RandomPath.Construct(agent.transform.position, randomLength);
            // The spread always equals the maximum length in cost units, for example 2000 for Max
            // 2.
            path.spread = MaxUnitToMove.value * 1000;
            
            path.aim = Aim.value;
			// The slider limits this value to between 0 and 1.
			path.aimStrength = AimStrength.value;
			
            agent.StartPath(path, OnPathComplete);
        }
    }
}
