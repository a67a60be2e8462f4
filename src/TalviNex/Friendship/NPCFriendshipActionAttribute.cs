/*
 * Marker attribute for serialized fields that carries no data of its own.
 */
using UnityEngine;

namespace TalviNex.Friendship
{
    public class NPCFriendshipActionAttribute : PropertyAttribute
    {
    }
}
