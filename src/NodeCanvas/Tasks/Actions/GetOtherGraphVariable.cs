/*
 * Looks up a variable by name on the blackboard of the agent GraphOwner's graph and copies its
 * value into saveAs, failing when no variable has that name.
 */
using NodeCanvas.Framework;

using ParadoxNotion.Design;

namespace NodeCanvas.Tasks.Actions
{

    [Category("✫ Blackboard")]
    [Description("Use this to get a variable on any blackboard by overriding the agent")]
    public class GetOtherGraphVariable : ActionTask<GraphOwner>
    {

        [RequiredField]
        public BBParameter<string> targetVariableName;

        [BlackboardOnly]
        public Framework.Internal.BBObjectParameter saveAs;

        protected override string info
        {
            get { return string.Format("{0} = {1}", saveAs, targetVariableName); }
        }

        protected override void OnExecute()
        {
            // Reads from the agent's graph blackboard, not from this task's own blackboard.
            var target = agent.graph.blackboard.GetVariable(targetVariableName.value);
            if (target == null)
            {
                EndAction(false);
                return;
            }
            saveAs.value = target.value;
            EndAction(true);
        }
    }
}
