using UnityEngine;
using NodeCanvas.Framework;
using ParadoxNotion.Design;

namespace TalviNex.NodeCanvas {
    [Category("✫ TalviNex/Getter")]
    public class GetSpeedWithDeceleration : ActionTask {
        public BBParameter<float> Distance;
        public BBParameter<float> Time;
        public BBParameter<float> DecelerationPercent;

        [Space(10)]
        public BBParameter<float> Speed;
        public BBParameter<float> Deceleration;

        protected override string info {
            get { return string.Format("{0}와 {1}, {2}을 받아 그에 따른 속도와 가속도를 구합니다.", Distance, Time, DecelerationPercent); }
        }

        protected override void OnExecute() {
            // Time must be nonzero. Example: 10 over 2 gives an average of 5.
            float averageSpeed = Distance.value / Time.value;

            // With no deceleration only Speed is written and Deceleration keeps its previous
            // value.
            if (DecelerationPercent.value == 0) {
                Speed.SetValue(averageSpeed);
                EndAction(true);
                return;
            }

            // Holding the starting speed until the percent of the time and then falling linearly to
            // zero at the end covers the distance when starting at 2 / (1 + percent) times the
            // average. Example: an average of 5 with a percent of 0.5 over 2 seconds starts at
            // 10 / 1.5, and the rate is that speed over the last 1 second.
            float initialSpeed = averageSpeed * 2 / (1 + DecelerationPercent.value);
            float decelerationRate = initialSpeed / (Time.value * (1 - DecelerationPercent.value));

            Speed.SetValue(initialSpeed);
            Deceleration.SetValue(decelerationRate);
            EndAction(true);
        }
    }
}
