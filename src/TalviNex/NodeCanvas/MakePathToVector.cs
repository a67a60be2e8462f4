/*
 * Starts a path search from the agent to a destination derived from Target. When both distances
 * are zero, the destination is Target itself, snapped to the agent's own position if it lies
 * within one unit. Otherwise a random offset at a distance between MinimumDistance and
 * MaximumDistance is added. The steps run in order: validate, copy the inputs into fields, then
 * the two Make methods, of which exactly one goes on, chosen by the both-zero flag. The MakePath
 * callback handles completion.
 */
using NodeCanvas.Framework;
using ParadoxNotion.Design;
using UnityEngine;
using Pathfinding;

namespace TalviNex.NodeCanvas {
    [Category("✫ TalviNex/Pathfinding")]
	[Description("주어진 Vector3에 대한 경로를 반환합니다. 닿지 못하더라도, 갈 수 있는 데까지의 경로를 반환합니다.\n" +
		" Target: 랜덤한 목적지를 생성하기 위한 기준 오브젝트 혹은 Vector3를 입력받습니다.\n" +
		" MinimumDistance: 랜덤한 목적지를 생성할 때, 목적지가 Target으로부터 떨어져있어야하는 거리의 최솟값입니다.\n" +
		" MaximumDistance: 랜덤한 목적지를 생성할 때, 목적지가 Target으로부터 떨어져있어야하는 거리의 최댓값입니다.")]
	public class MakePathToVector : MakePath {
        public BBParameter<Vector3> Target;

        public BBParameter<float> MinimumDistance = 0;
        public BBParameter<float> MaximumDistance = 0;
        /// <summary>
        /// Copies of the inputs, taken at the start of each run.
        /// </summary>
        private float _min;
        private float _max;

        private Vector3 _destination;

        /// <summary>
        /// Decides which of the two Make methods starts the search, so only one path search begins
        /// per run.
        /// </summary>
        private bool _isZeroBothMinAndMax;

        protected override string info => $"이동 경로 설정: {Target}으로부터 최소 {MinimumDistance}, 최대 {MaximumDistance}만큼 떨어진 랜덤한 좌표로 이동, {SavePathAs}로 저장";

        protected override void OnExecute() {
            // Invalid distances are logged and no search is started.
            if (CheckError()) return;
			SetEssentialFieldsForMakingPath();
            MakeDestinationRandomlyIfPossible();
            MakeDestinationAsSameAsThisAgentIfPossible();
        }

        bool CheckError() {
            if (MinimumDistance.value < 0 || MaximumDistance.value < 0) {
                Debug.LogError($"[경로 탐색] 에러 발생 : Min값과 Max값에는 양수를 입력하십시오. 오브젝트 : {agent.gameObject.name}, 씬 : {agent.gameObject.scene.name}", agent.gameObject);
                return true;
            }

            if (MinimumDistance.value > MaximumDistance.value) {
                Debug.LogError($"[경로 탐색] 에러 발생 : Max값은 Min값보다 반드시 큰 값을 입력하십시오. 오브젝트 : {agent.gameObject.name}, 씬 : {agent.gameObject.scene.name}", agent.gameObject);
                return true;
            }

            // Distances are limited to at most 10 units.
            if (MaximumDistance.value > 10) {
                Debug.LogError($"[경로 탐색] 에러 발생 : Max값은 10이하의 값으로 입력하십시오. 오브젝트 : {agent.gameObject.name}, 씬 : {agent.gameObject.scene.name}", agent.gameObject);
                return true;
            }

            return false;
        }

        void SetEssentialFieldsForMakingPath() {
            _min = MinimumDistance.value;
            _max = MaximumDistance.value;
            _destination = Target.value;
            _isZeroBothMinAndMax = Mathf.Approximately(_min, 0) && Mathf.Approximately(_max, 0);
        }

        void MakeDestinationRandomlyIfPossible() {
            if (_isZeroBothMinAndMax) return;
            // Equal bounds put the point exactly on a circle of that radius. For example, 3 and 3
            // gives an offset of length 3.
            if (Mathf.Approximately(_min, _max)) {
                _destination += GetRandomPositionOnRangeRound(_max);
            } else {
                _destination += GetRandomPositionBetweenMinimumAndMaximumRange(_min, _max);
            }
            Vector3 from = agent.transform.position;
            Vector3 to = _destination;
            LogDebugInfo(from, to);
            agent.StartPath(from, to, OnPathComplete);
        }

        /// <summary>
        /// The angle is uniform in degrees from -180 to 180 and converted to radians. The offset
        /// has a z of 0.
        /// </summary>
        Vector3 GetRandomPositionOnRangeRound(float radius) {
            float ang = Mathf.Deg2Rad * Random.Range(-180f, 180f);
            return new Vector3(Mathf.Cos(ang) * radius, Mathf.Sin(ang) * radius);
        }

        /// <summary>
        /// Rejection sampling: draws points inside a circle of maxRadius until one lies at least
        /// minRadius from the centre. The distance check comes down to the offset's own length.
        /// Example: min 2, max 4; an offset of (1,1) has length about 1.41 and is drawn again,
        /// while (3,0) is kept. The loop has no retry limit.
        /// </summary>
        Vector3 GetRandomPositionBetweenMinimumAndMaximumRange(float minRadius, float maxRadius) {
            Vector2 randomOffset;
            do
                randomOffset = Random.insideUnitCircle * maxRadius;
            while (Vector2.Distance(_destination + (Vector3)randomOffset, _destination) < minRadius);
            return randomOffset;
        }

        void MakeDestinationAsSameAsThisAgentIfPossible() {
            if (!_isZeroBothMinAndMax) return;
            // Distance is measured in 2D, so differences in z are ignored.
            if (Vector2.Distance(agent.transform.position, _destination) < 1f) {
                _destination = agent.transform.position;
            }
            Vector3 from = agent.transform.position;
            Vector3 to = _destination;
            LogDebugInfo(from, to);
            agent.StartPath(from, to, OnPathComplete);
        }
    }
}
