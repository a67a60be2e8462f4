/*
 * Node action that stores the result of the agent's FindObjectParent extension on the blackboard
 * and always ends successfully, even when that result is null.
 */
using NodeCanvas.Framework;
using ParadoxNotion.Design;
using UnityEngine;
using TalviNex.Utility;

namespace TalviNex.NodeCanvas
{
    [Category("✫ TalviNex/Utility")]
    public class FindObjectParent : ActionTask<Transform>
    {
        public BBParameter<Transform> SaveAs;
      
        protected override string info => $"Save Object Parent to {SaveAs}";
        
        protected override void OnExecute()
        {
            var parent = agent.FindObjectParent();
            
            SaveAs.value = parent;
            
            EndAction(true);
        }
    }
}
