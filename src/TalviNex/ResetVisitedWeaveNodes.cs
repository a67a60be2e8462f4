/*
 * Action that tells the WeaveAroundMover agent to reset its visited nodes and then ends
 * successfully in the same frame.
 */
using NodeCanvas.Framework;
using ParadoxNotion.Design;
using UnityEngine;

namespace TalviNex
{
    [Category("✫ TalviNex/Movement")]
    public class ResetVisitedWeaveNodes : ActionTask<WeaveAroundMover>
    {
        protected override void OnExecute()
        {
            agent.ResetVisitedNodes();
            EndAction(true);
        }
    }
}
