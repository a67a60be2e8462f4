/*
 * Generic node action that collects the T components under the agent whose tag matches Tag,
 * optionally counting the agent itself, through the GetComponentsWithTag extension, and saves the
 * array.
 */
using TalviNex.Utility;
using NodeCanvas.Framework;
using ParadoxNotion.Design;
using UnityEngine;

namespace TalviNex.NodeCanvas
{
    [Category("✫ TalviNex/Utility")]
    [Description("자식 컴포넌트 중 해당하는 Tag와 일치하는 컴포넌트를 모두 가져옵니다\n" +
                 "꺼져 있는 자식도 가져옵니다.\n" +
                 "Include Self: 찾는 대상에 자기 자신(에이전트 오브젝트)도 포함시킵니다.")]
    public class GetComponentsWithTag<T> : ActionTask<Transform> where T : Component
    {
        public BBParameter<string> Tag = "Untagged";
        
        public BBParameter<bool> IncludeSelf = true;

        [BlackboardOnly]
        public BBParameter<T[]> SaveAs;
      
        protected override string info => $"Get {typeof(T).Name} as {SaveAs} with {Tag} tag";
        
        protected override void OnExecute()
        {
            T[] components = agent.GetComponentsWithTag<T>(Tag.value, IncludeSelf.value);
            
            SaveAs.value = components;
            
            // Success tests only for a non-null array, so an empty array still counts as success.
            EndAction(components != null);
        }
    }
}
