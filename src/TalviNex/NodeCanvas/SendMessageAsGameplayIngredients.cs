/*
 * Action task that broadcasts a named message through GameplayIngredients' Messager with the
 * agent's GameObject or a chosen GameObject as instigator, then ends at once.
 */
using GameplayIngredients;
using NodeCanvas.Framework;
using ParadoxNotion.Design;
using UnityEngine;

namespace TalviNex.NodeCanvas {
    [Category("✫ Reflected")]
    [Description("GameplayIngredient 시스템을 이용해 Message를 보냅니다.\n" +
        "MessageToSend: 보낼 메시지 형식입니다.\n" +
        "UseSelfAsInstigator: 이 노드캔버스 agent를 메시지의 Instigator로 전달합니다. 설정된 Instigator 변수보다 우선합니다\n" +
        "Instigator: 전달할 Instigator를 지정합니다. UseSelfAsInstigator가 true인 경우에 무시합니다.")]
    public class SendMessageAsGameplayIngredients : ActionTask {
        public BBParameter<string> MessageToSend = "Message";
        public BBParameter<bool> UseSelfAsAInstigator = true;
        public BBParameter<GameObject> Instigator = null;

        protected override string info => $"[{MessageToSend}] 콜러블 시스템으로 메시지 전달";

        protected override void OnExecute() {
            // Setting both is allowed but warned about; the agent still wins.
            if (UseSelfAsAInstigator.value == true && Instigator.isNoneOrNull == false) {
                Debug.LogWarning($"[노드캔버스] {agent.name}에서 UseSelfAsInstigator 값이 true인데 Instigator가 다른 것이 입력되어있습니다. 둘 중 하나만 사용하세요.", agent.gameObject);
            }
            // Instigator.value is sent as it is, so it may be null when UseSelfAsAInstigator is
            // false and nothing is bound.
            GameplayIngredients.Messager.Send(MessageToSend.value, UseSelfAsAInstigator.value ? agent.gameObject : Instigator.value);
            EndAction();
        }
    }
}
