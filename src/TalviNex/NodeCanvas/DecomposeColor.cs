/*
 * Splits a Color parameter into its r, g, b and a floats, the reverse of ComposeColor. Each
 * component goes to its own blackboard-only variable, and the action ends immediately.
 */
using ParadoxNotion.Design;
using NodeCanvas.Framework;
using UnityEngine;

namespace TalviNex.NodeCanvas
{
    [Category("✫ TalviNex/Utility")]
    [Description("Color를 RGBA값으로 분해합니다.")]
    public class DecomposeColor : ActionTask
    {
        public BBParameter<Color> Color;
        
        [BlackboardOnly]
        public BBParameter<float> Red;
        [BlackboardOnly]
        public BBParameter<float> Green;
        [BlackboardOnly]
        public BBParameter<float> Blue;
        [BlackboardOnly]
        public BBParameter<float> Alpha;

        protected override string info
        {
            get
            {
                return "Color를 RGBA값으로 분해합니다.";
            }
        }

        protected override void OnExecute()
        {
            // Color is a struct, so it is read once into a local copy, and all four writes come
            // from the same value.
            Color color = Color.value;

            Red.SetValue(color.r);
            Green.SetValue(color.g);
            Blue.SetValue(color.b);
            Alpha.SetValue(color.a);
            EndAction();
        }
    }
}
