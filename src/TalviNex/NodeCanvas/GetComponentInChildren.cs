/*
 * Generic node action that stores the first T found on the agent or its children through Unity's
 * GetComponentInChildren and fails when there is none; the blackboard variable is overwritten with
 * null in that case.
 */
using NodeCanvas.Framework;
using ParadoxNotion.Design;
using UnityEngine;

namespace TalviNex.NodeCanvas
{
    [Category("✫ TalviNex/Utility")]
    public class GetComponentInChildren<T> : ActionTask<Transform> where T : Component
    {
        [BlackboardOnly]
        public BBParameter<T> SaveAs;
      
        protected override string info => $"Get {typeof(T).Name} as {SaveAs}";
        
        protected override void OnExecute()
        {
            var component = agent.GetComponentInChildren<T>();
            
            SaveAs.value = component;
            
            EndAction(component != null);
        }
    }
}
