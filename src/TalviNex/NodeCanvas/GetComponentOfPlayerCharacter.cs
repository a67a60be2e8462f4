/*
 * Generic node action that asks PlayerCharacterFinder for a component of type T on the player
 * character. It writes the result to the blackboard even when that is null, and succeeds only when
 * a component was found.
 */
using NodeCanvas.Framework;
using ParadoxNotion.Design;
using UnityEngine;

namespace TalviNex.NodeCanvas
{
    [Category("✫ TalviNex/Utility")]
    [Description("플레이어 캐릭터가 가진 컴포넌트를 찾습니다. 자식도 포함합니다")]
    public class GetComponentOfPlayerCharacter<T> : ActionTask where T : Component
    {
        [BlackboardOnly]
        public BBParameter<T> SaveAs;
      
        protected override string info => $"플레이어 캐릭터가 지닌 {typeof(T)}를 찾아 {SaveAs}에 저장합니다";
        
        protected override void OnExecute()
        {
            var component = PlayerCharacterFinder.GetComponentOfPC<T>();
            SaveAs.value = component;
            EndAction(component != null);
        }
    }
}
