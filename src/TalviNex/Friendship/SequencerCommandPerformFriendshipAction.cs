/*
 * Passes the first two raw parameters, an action name and a conversation name, to
 * FriendshipHandler.PerformFriendshipAction, and ends the command as soon as that call returns.
 */
using PixelCrushers.DialogueSystem.SequencerCommands;

namespace TalviNex.Friendship
{
    public class SequencerCommandPerformFriendshipAction : SequencerCommand
    {
        //---------------------------------------------------------------------------------------
        //
        //---------------------------------------------------------------------------------------
        private void Awake()
        {
            string actionName = GetParameter(0);
            string conversationName = GetParameter(1);
            FriendshipHandler.PerformFriendshipAction(actionName, conversationName);

            Stop();
        }
    }
}
