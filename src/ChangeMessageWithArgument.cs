/*
 * Formats an argument into a template and sets the result as the referenced action's message name.
 */
using GameplayIngredients.Actions;
using UnityEngine;

public class ChangeMessageWithArgument : MonoBehaviour
{
    public SendMessageAction SendMessageAction;
    [Header("Use {0} to display argument.")]
    public string MessageWithArgument = "Message_{0}";

    public void ChangeMessage(string argument)
    {
        // A template index above {0} throws FormatException.
        SendMessageAction.SetMessageName(string.Format(MessageWithArgument, argument));
    }
}
