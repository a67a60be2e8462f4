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

            // Starting at twice the average gives the same distance when speed falls linearly to
            // zero. Example: an average of 5 starts at 10, and with a percent of 0.5 over 2
            // seconds the rate is 10 / 1 = 10.
            float initialSpeed = averageSpeed * 2;
            float decelerationRate = initialSpeed / (Time.value * (1 - DecelerationPercent.value));

            Speed.SetValue(initialSpeed);
            Deceleration.SetValue(decelerationRate);
            EndAction(true);
        }
    }
}
