/*
 * Holds the cat friendship actions as a content table asset and looks an action up by a name or ID
 * string.
 */
using System;
using System.Collections.Generic;
using TalviNex.Core.ContentDatabase;
using UnityEngine;

namespace TalviNex.Friendship
{
    [CreateAssetMenu(menuName = "TalviNex/콘텐츠 테이블/CatFriendshipActionTable")]
    public class CatFriendshipActionTable : ContentTableBase
    {
        [SerializeField] private FriendshipAction[] _actions;

        public IReadOnlyList<FriendshipAction> Actions => _actions;

        public FriendshipAction Editor_GetAction(string nameOrID)
        {
            // Returns the first action whose Equals accepts the string, or the element type's
            // default value when none matches.
            return Array.Find(_actions, action => action.Equals(nameOrID));
        }
    }
}
