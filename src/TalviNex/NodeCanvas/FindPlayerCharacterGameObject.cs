/*
 * Node action that copies the player character GameObject from PlayerCharacterFinder onto the
 * blackboard and succeeds only when it is not null; a null result is still written, overwriting
 * any earlier value.
 */
using NodeCanvas.Framework;
using ParadoxNotion.Design;
using UnityEngine;

namespace TalviNex.NodeCanvas
{
    [Category("✫ TalviNex/Utility")]
    [Description("플레이어 캐릭터의 게임오브젝트를 찾습니다")]
    public class FindPlayerCharacterGameObject : ActionTask
    {
        public BBParameter<GameObject> SaveAs;

        protected override string info => $"플레이어 오브젝트를 가져와 {SaveAs}에 저장합니다";

        protected override void OnExecute()
        {
            var playerCharacter = PlayerCharacterFinder.GameObject;
            SaveAs.value = playerCharacter;
            EndAction(playerCharacter != null);
        }
    }    
}
