/*
 * Sums the friendship levels of saved friendship records that match a character in
 * NPCFriendshipTable and stores the total in global variable 2160. If nothing is loaded or nothing
 * matches, the variable is left untouched.
 */
using System.Linq;
using TalviNex.Friendship;
using TalviNex.Core.ContentDatabase;

namespace TalviNex.SaveMigrations
{
    public class _4_25_0_0_MigrateLandmarkUpgrade : MigrationScript
    {
        private const string FRIENDSHIP_DATA_SAVE_KEY = "System_FriendshipData";
        private const int BEFORE_UNLOCK_LANDMARK_QUEST_FRIENDSHIP_VALUE_GLOBAL_VARIABLE_ID = 2160;
        public override string Version => "4.25.0.0";

        protected override void OnMigrate()
        {
            // A missing or unreadable save becomes an empty array, which leads to the early return
            // below.
            if (!TryLoad<FriendshipDataContainerSaver.SaveData[]>(FRIENDSHIP_DATA_SAVE_KEY, out var friendshipDatas))
                friendshipDatas = new FriendshipDataContainerSaver.SaveData[0];

            var fsTable = ContentDatabaseHandler.GetTable<NPCFriendshipTable>("NPCFriendshipTable");
            var npcIDs = fsTable.Characters.Select(x => x.Editor_ID);
            // Records whose CheckID matches no Editor_ID are dropped; e.g. matching levels 2, 3
            // and 5 store 10.
            var levels = friendshipDatas.Where(x => npcIDs.Any(x.CheckID)).Select(x => x.ToFriendshipData().Level);

            if (!levels.Any())
                return;

            SetGlobalVariable(BEFORE_UNLOCK_LANDMARK_QUEST_FRIENDSHIP_VALUE_GLOBAL_VARIABLE_ID, levels.Sum());
        }
    }
}
