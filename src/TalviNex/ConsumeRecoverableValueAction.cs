/*
 * Action that consumes ConsumeValue once from the RecoverableValue held on the blackboard and ends
 * in the same frame. ForceConsume is passed unchanged as the second argument of Consume.
 */
using NodeCanvas.Framework;
using ParadoxNotion.Design;
using TalviNex;

namespace TalviNex
{
    [Category("✫ TalviNex/RecoverableValue")]
    public class ConsumeRecoverableValueAction : ActionTask
    {
        public BBParameter<float> ConsumeValue;
        public BBParameter<RecoverableValue> RecoverableValue;
        public bool ForceConsume = false;

        protected override string info
        {
            get
            {
                // The two branches differ only in the node label text; execution passes
                // ForceConsume straight through either way.
                if (ForceConsume == false)
                    return $"{RecoverableValue}을 {ConsumeValue.value}({ConsumeValue}) 만큼 소모";
                else
                    return $"{RecoverableValue}을 {ConsumeValue.value}({ConsumeValue}) 만큼 강제로 소모";
            }
        }

        protected override void OnExecute()
        {
            RecoverableValue.value.Consume(ConsumeValue.value, ForceConsume);
            EndAction();
        }
    }
}
