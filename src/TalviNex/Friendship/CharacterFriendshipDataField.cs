/*
 * Serialized friendship setup for one character: its ID, per-action point overrides, and a list
 * that, when non-empty, replaces the table's points-to-next-level values.
 */
using System;
using System.Collections.Generic;
using TalviNex.Core.ContentDatabase;
using UnityEngine;

namespace TalviNex.Friendship
{
    [System.Serializable]
    public class CharacterFriendshipDataField
    {
        public string Editor_ID => _id;
        [SerializeField]internal string _id;
        [SerializeField]internal List<FriendshipActionOverride> _friendshipActionOverrides;
        [SerializeField]internal List<int> _pointsToNextLevelOverrides;
    }
}
