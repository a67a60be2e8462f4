/*
 * Friendship table asset for cats that keeps its own level thresholds and character entries but
 * reads its actions from another table.
 */
using System.Collections.Generic;
using TalviNex.Core.ContentDatabase;
using UnityEngine;

namespace TalviNex.Friendship
{
    [CreateAssetMenu(menuName = "TalviNex/콘텐츠 테이블/CatFriendshipTable")]
    public class CatFriendshipTable : FriendshipTable
    {
        [SerializeField] private List<int> _pointsToNextLevel;
        [SerializeField] private List<CharacterFriendshipDataField> _characters;

        public override IReadOnlyList<int> PointsToNextLevel => _pointsToNextLevel;

        /// <summary>
        /// Stores no actions itself and fetches CatFriendshipActionTable from
        /// ContentDatabaseHandler on every read.
        /// </summary>
        public override IReadOnlyList<FriendshipAction> FriendshipActions =>
            ContentDatabaseHandler.GetTable<CatFriendshipActionTable>().Actions;

        public override IReadOnlyList<CharacterFriendshipDataField> Characters => _characters;
    }
}
