/*
 * Adds Unity's frame delta time to a float blackboard variable once per execution, or subtracts it
 * when IsSubtract is true.
 */
using ParadoxNotion.Design;
using NodeCanvas.Framework;
using UnityEngine;

namespace TalviNex.NodeCanvas
{
    [Category("✫ TalviNex/Utility")]
    public class DeltaTimeAccumulator : ActionTask
    {
        public BBParameter<float> Target;
        public BBParameter<bool> IsSubtract;

        protected override string info
        {
            get { return "입력 받은 변수에 시간을 누적시킵니다."; }
        }

        protected override void OnExecute()
        {
            // If the task runs once per frame at 60 fps, each run moves the value by about 0.0167,
            // so it tracks elapsed seconds.
            if (!IsSubtract.value)
            {
                Target.value += UnityEngine.Time.deltaTime;
            }
            else
            {
                Target.value -= UnityEngine.Time.deltaTime;
            }
            EndAction();
        }
    }
}
