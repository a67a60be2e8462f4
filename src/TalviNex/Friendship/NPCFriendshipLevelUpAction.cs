/*
 * Raises the friendship level of the NPC whose character ID is set in the inspector, through
 * FriendshipHandler, when executed.
 */
using GameplayIngredients;
using GameplayIngredients.Actions;
using UnityEngine;
using UnityEngine.Rendering;

namespace TalviNex.Friendship
{
    public class NPCFriendshipLevelUpAction : ActionBase
    {
        [SerializeField]
        [NPCFriendshipCharacter]
        private string _characterID;

        public override void Execute(GameObject instigator = null)
        {
            FriendshipHandler.FriendshipLevelUp(_characterID);
        }
    }
}
