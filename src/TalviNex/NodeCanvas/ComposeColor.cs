/*
 * Builds a UnityEngine Color from four float blackboard values and writes it to a blackboard-only
 * Color variable, ending on the same execution.
 */
using ParadoxNotion.Design;
using NodeCanvas.Framework;
using UnityEngine;

namespace TalviNex.NodeCanvas
{
    [Category("✫ TalviNex/Utility")]
    [Description("RGBA값으로 Color를 조립합니다.")]
    public class ComposeColor : ActionTask
    {
        public BBParameter<float> Red;
        public BBParameter<float> Green;
        public BBParameter<float> Blue;
        public BBParameter<float> Alpha;
        
        [BlackboardOnly]
        public BBParameter<Color> Color;

        protected override string info
        {
            get
            {
                return "RGBA값으로 Color를 조립합니다.";
            }
        }

        protected override void OnExecute()
        {
            // Components are passed through unclamped, e.g. Red 0.5, Green 1, Blue 0, Alpha 1
            // gives Color(0.5, 1, 0, 1).
            Color.SetValue(new Color(Red.value, Green.value, Blue.value, Alpha.value));
            EndAction();
        }
    }
}
