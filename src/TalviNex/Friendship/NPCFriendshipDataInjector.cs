/*
 * Supplies NPC friendship data by binding the generic injector to NPCFriendshipTable and the NPC
 * type.
 */
using TalviNex.Core.ContentDatabase;
using UnityEngine;
using UnityEngine.EventSystems;

namespace TalviNex.Friendship
{
    public class NPCFriendshipDataInjector : FriendshipDataInjector<NPCFriendshipTable>
    {
        protected override FriendshipData.DataType Type => FriendshipData.DataType.NPC;
    }
}
