/*
 * Starts an asynchronous flee path search on the Seeker, away from a blackboard position, and
 * leaves completion to the shared MakePath callback. Lengths and spread are given in world units
 * and multiplied by 1000 into the library's cost units.
 */
using UnityEngine;
using NodeCanvas.Framework;
using ParadoxNotion.Design;
using Pathfinding;

namespace TalviNex.NodeCanvas {
    [Category("✫ TalviNex/Pathfinding")]
	[Description("주어진 Vector3로 부터 도망치는 경로를 반환합니다.\n" +
		"Spread: 정해진 경로에 얼마만큼의 랜덤한 길이를 부여할지 결정합니다.\n" +
		"FleeStrength: 얼마나 도망치는 것에 우선할지 결정합니다. 0에 가까울 수록 랜덤에 가깝게 행동합니다.")]
    public class MakeFleePathFromVector : MakePath {
    	public BBParameter<int> MinUnitToMove = 1;
        public BBParameter<int> MaxUnitToMove = 2;
        public BBParameter<int> Spread = 4;
        public BBParameter<float> FleeStrength = 1;

        public BBParameter<Vector3> FleeFrom;

        protected override string info => $"도주 경로 설정: {FleeFrom}으로부터 도망, {SavePathAs}로 저장";

		protected override void OnExecute() {
			// Example: Min 1 and Max 2 give an integer length from 1000 to 1999, because the upper
			// bound of the integer Random.Range is exclusive.
			int randomLength = Random.Range(MinUnitToMove.value * 1000, MaxUnitToMove.value * 1000);
			FleePath path = FleePath.Construct(agent.transform.position, FleeFrom.value, randomLength);
			
			path.aimStrength = FleeStrength.value;
		    // A Spread of 4 becomes 4000 cost units.
		    path.spread = Spread.value * 1000;

		    agent.StartPath(path, OnPathComplete);
		}
    }
}
