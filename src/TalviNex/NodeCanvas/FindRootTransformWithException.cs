/*
 * Node action that stores the agent's FindRootTransformWithException result on the blackboard and
 * always ends successfully, without checking that result for null.
 */
using NodeCanvas.Framework;
using ParadoxNotion.Design;
using UnityEngine;
using TalviNex.Utility;

namespace TalviNex.NodeCanvas
{
    [Category("✫ TalviNex/Utility")]
    public class FindRootTransformWithException : ActionTask<Transform>
    {
        public BBParameter<Transform> SaveAs;
      
        protected override string info => $"Save Root Transform to {SaveAs}";
        
        protected override void OnExecute()
        {
            var root = agent.FindRootTransformWithException();
            
            SaveAs.value = root;
            
            EndAction(true);
        }
    }
}
