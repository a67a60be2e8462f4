using System.Linq;
using TalviNex.Core.ContentDatabase;
using UnityEngine;

namespace TalviNex.Friendship
{
    public static partial class FriendshipHandler
    {
        /// <summary>
        /// The friendship table of the content database that lists the character (villagers and cats each have
        /// their own); false with a warning when none does.
        /// </summary>
        public static bool TryGetFriendshipTable(string characterID, out FriendshipTable table)
        {
            table = ContentDatabaseHandler.QueryTable<FriendshipTable>().FirstOrDefault(t => t.ContainsCharacter(characterID));
            if (table == null)
                Debug.LogWarning($"[Friendship] '{characterID}'를 가진 FriendshipTable이 없습니다.");
            return table != null;
        }
    }
}
