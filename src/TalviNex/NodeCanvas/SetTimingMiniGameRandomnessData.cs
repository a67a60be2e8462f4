/*
 * Action task that edits chosen fields of the agent's mini-game randomness settings: it reads the
 * current RandomnessData, overwrites only the fields whose Set flag is on and passes the result to
 * SetRandomnessData.
 */
using NodeCanvas.Framework;
using ParadoxNotion.Design;

namespace TalviNex.NodeCanvas {
    [Description("첫번째에 설정 된 CircularTimingMiniGameData 컴포넌트의 RandomnessData를 수정합니다.\n" +
                 "변경 설정이 활성화 된 항목만 수정됩니다.")]
    public class SetTimingMiniGameRandomnessData : ActionTask<CircularTimingMiniGameData> {
        /// <summary>
        /// Each Set flag gates one field, and ShowIf shows the matching value parameter in the
        /// inspector only while its flag is on.
        /// </summary>
        [Name("SetSpeed")]
        public bool SetSpeed;
        [Name("SetActivateRandomness")]
        public bool SetActivateRandomness;
        [Name("SetSpeedRandomRangeMinimum")]
        public bool SetSpeedRandomRangeMinimum;
        [Name("SetSpeedRandomRangeMaximum")]
        public bool SetSpeedRandomRangeMaximum;
        [Name("Speed")][ShowIf("SetSpeed", 1)]
        public BBParameter<float> Speed;
        [Name("ActivateRandomness")][ShowIf("SetActivateRandomness", 1)]
        public BBParameter<bool> ActivateRandomness;
        [Name("SpeedRandomRangeMinimum")][ShowIf("SetSpeedRandomRangeMinimum", 1)]
        public BBParameter<float> SpeedRandomRangeMinimum;
        [Name("SpeedRandomRangeMaximum")][ShowIf("SetSpeedRandomRangeMaximum", 1)]
        public BBParameter<float> SpeedRandomRangeMaximum;

        protected override string info {
            get {
                return $"{agentInfo}의 CircularTimingMiniGameData.RandomnessData 수정";
            }
        }

        protected override void OnExecute() {
            // Starting from the agent's current data keeps each field whose flag is off at its
            // existing value.
            MiniGameRandomnessData setData = agent.RandomnessData;
            if (SetSpeed) {
                setData.Speed = Speed.value;
            }
            if (SetActivateRandomness) {
                setData.ActivateRandomness = ActivateRandomness.value;
            }
            if (SetSpeedRandomRangeMinimum) {
                setData.SpeedRandomRangeMinimum = SpeedRandomRangeMinimum.value;
            }
            if (SetSpeedRandomRangeMaximum) {
                setData.SpeedRandomRangeMaximum = SpeedRandomRangeMaximum.value;
            }

            // The data goes back through SetRandomnessData even when no flag is on.
            agent.SetRandomnessData(setData);
            EndAction(true);
        }
    }
}
