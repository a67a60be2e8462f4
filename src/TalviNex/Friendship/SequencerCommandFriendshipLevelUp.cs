/*
 * Raises the friendship level of the actor named by the first parameter, which is passed as the
 * raw string without Lua parsing, and then ends the command at once.
 */
using PixelCrushers.DialogueSystem;
using PixelCrushers.DialogueSystem.SequencerCommands;

namespace TalviNex.Friendship
{
    public class SequencerCommandFriendshipLevelUp : SequencerCommand
    {
        //---------------------------------------------------------------------------------------
        //
        //---------------------------------------------------------------------------------------
        private void Awake()
        {
            var actorName = GetParameter(0);
            FriendshipHandler.FriendshipLevelUp(actorName);

            Stop();
        }
    }
}
