/*
 * Performs the selected friendship action for the selected NPC by passing both inspector-set IDs
 * to FriendshipHandler when executed; the instigator is not used.
 */
using GameplayIngredients;
using GameplayIngredients.Actions;
using UnityEngine;
using UnityEngine.Rendering;

namespace TalviNex.Friendship
{
    public class PerformNPCFriendshipActionAction : ActionBase
    {
        [SerializeField]
        [NPCFriendshipCharacter]
        private string _characterID;

        [SerializeField]
        [NPCFriendshipAction]
        private string _friendshipActionID;

        public override void Execute(GameObject instigator = null)
        {
            FriendshipHandler.PerformFriendshipAction(_characterID, _friendshipActionID);
        }
    }
}
