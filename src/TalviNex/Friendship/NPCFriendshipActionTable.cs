/*
 * Content table of NPC friendship actions with a string lookup used by editor code.
 */
using System;
using System.Collections.Generic;
using TalviNex.Core.ContentDatabase;
using UnityEngine;

namespace TalviNex.Friendship
{
    public class NPCFriendshipActionTable: ContentTableBase
    {
        [SerializeField] private FriendshipAction[] _actions;

        public IReadOnlyList<FriendshipAction> Actions => _actions;

        public FriendshipAction Editor_GetAction(string nameOrID)
        {
            // Returns the first action that Equals the string, else the default value.
            return Array.Find(_actions, action => action.Equals(nameOrID));
        }
    }
}
