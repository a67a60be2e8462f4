/*
 * Per-character point that replaces an action's base point; _id matches the action's ID or name.
 */
using System;
using UnityEngine;

namespace TalviNex.Friendship
{
    [Serializable]
    internal class FriendshipActionOverride
    {
        [SerializeField]internal string _id;
        [SerializeField]internal int _overridePoint;
    }
}
