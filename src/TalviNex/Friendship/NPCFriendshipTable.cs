/*
 * Friendship table asset for NPCs that keeps level thresholds and character entries and reads its
 * actions from NPCFriendshipActionTable.
 */
using System.Collections.Generic;
using TalviNex.Core.ContentDatabase;
using UnityEngine;
using UnityEngine.Serialization;

namespace TalviNex.Friendship
{
    public class NPCFriendshipTable : FriendshipTable
    {
        [SerializeField] private List<int> _pointsToNextLevel;
        [SerializeField] private List<CharacterFriendshipDataField> _characters;
        /// <summary>
        /// FormerlySerializedAs lets this field load data saved under the name _excludeIDs.
        /// </summary>
        [FormerlySerializedAs("_excludeIDs")] [SerializeField] private List<string> Editor_excludeIDs;

        public override IReadOnlyList<int> PointsToNextLevel => _pointsToNextLevel;

        /// <summary>
        /// Looked up through ContentDatabaseHandler on each read, not stored in this asset.
        /// </summary>
        public override IReadOnlyList<FriendshipAction> FriendshipActions =>
            ContentDatabaseHandler.GetTable<NPCFriendshipActionTable>().Actions;

        public override IReadOnlyList<CharacterFriendshipDataField> Characters => _characters;
    }
}
