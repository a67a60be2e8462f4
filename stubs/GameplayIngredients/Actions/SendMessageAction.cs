// Stand-in for GameplayIngredients.Actions.SendMessageAction (GameplayIngredients): sends a named message through the Messager.
using UnityEngine;

namespace GameplayIngredients.Actions
{
    public class SendMessageAction : ActionBase
    {
        public string MessageToSend = "Message";

        public void SetMessageName(string messageName) => MessageToSend = messageName;

        public override void Execute(GameObject instigator = null) => Messager.Send(MessageToSend, instigator);
    }
}
