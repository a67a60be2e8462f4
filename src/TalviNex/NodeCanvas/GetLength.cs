/*
 * Two action tasks that write the squared length of a Vector2 or Vector3 to Output and succeed.
 * For example (3, 4) gives 25, not 5. An unset or null input writes 0.
 */
using UnityEngine;
using NodeCanvas.Framework;
using ParadoxNotion;
using ParadoxNotion.Design;

namespace TalviNex.NodeCanvas
{
    [Category("✫ TalviNex/Math")]
    [Description("입력한 Vector2의 길이(sqrMagnitude)를 Output에 전달합니다.")]
    public class GetVector2Length : ActionTask
    {
        public BBParameter<Vector2> Input;

        public BBParameter<float> Output;

        protected override void OnExecute()
        {
            if (Input.isNoneOrNull)
            {
                Output.SetValue(0f);
            }
            else
            {
                // sqrMagnitude skips the square root, so comparisons against Output must use
                // squared thresholds.
                Output.SetValue(Input.GetValue().sqrMagnitude);
            }
            EndAction(true);
        }
    }

    [Category("✫ TalviNex/Math")]
    [Description("입력한 Vector3의 길이(sqrMagnitude)를 Output에 전달합니다.")]
    public class GetVector3Length : ActionTask
    {
        public BBParameter<Vector3> Input;

        public BBParameter<float> Output;

        /// <summary>
        /// This task works in OnUpdate rather than OnExecute, so Output is written on its first
        /// update call, then the action ends.
        /// </summary>
        protected override void OnUpdate()
        {
            if (Input.isNoneOrNull)
            {
                Output.SetValue(0f);
            }
            else
            {
                Output.SetValue(Input.GetValue().sqrMagnitude);
            }
            EndAction(true);
        }
    }
}
