/*
 * Action that hands the blackboard's WeaveAroundNodeSelector to the WeaveAroundMover agent and
 * ends successfully; a null selector is passed on as it is.
 */
using NodeCanvas.Framework;
using ParadoxNotion.Design;
using UnityEngine;

namespace TalviNex
{
    [Category("✫ TalviNex/Movement")]
    public class SetWeaveAroundNodeSelector : ActionTask<WeaveAroundMover>
    {
        public BBParameter<WeaveAroundNodeSelector> _selector;

        protected override void OnExecute()
        {
            agent.SetWeaveAroundNodeSelector(_selector.value);
            EndAction(true);
        }
    }
}
