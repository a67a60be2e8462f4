/*
 * Sets the unlock global variable for each tutorial the save has already reached. OnMigrate loads
 * TutorialDataTable on first use and keeps it in a field. It first unlocks each record marked
 * UnlockedByConversation whose conversation entry has been displayed. It then checks named records
 * against saved tool flags, global variables and lists of dialogue entries, skipping any name the
 * table lacks. Every unlock goes through SetTutorialUnlockData, which writes a flag only while it
 * is still false, so a tutorial matched by several checks ends up set once.
 */
using TalviNex.Core.ContentDatabase;

namespace TalviNex.SaveMigrations
{
    public class _4_29_0_0_TutorialMigration: MigrationScript
    {
        public override string Version => "4.29.0.0";
        
        /// <summary>
        /// Loaded by the first OnMigrate call; later runs on the same instance reuse the cached
        /// table.
        /// </summary>
        private TutorialDataTable _tutorialDataTable;
        
        // Conversation Dialogue ID
        #region Tutoiral
        private const int ALVIN_FRIENDSHIP_STORE_UNLOCK_DIALOGUE_ID = 1532;         // 튜토리얼 친구상점,     NPC 1,            초코 42개 선물 이벤트,     마을
        private const int ALVIN_FRIENDSHIP_STORE_UNLOCK_DIALOGUE_ENTRY = 27;
        
        private const int KYLA_FRIENDSHIP_STORE_UNLOCK_DIALOGUE_ID = 123;           // 튜토리얼 친구상점,     NPC 2,            마을 인사,                마을
        private const int KYLA_FRIENDSHIP_STORE_UNLOCK_DIALOGUE_ENTRY = 9;
        
        private const int ROY_FRIENDSHIP_STORE_UNLOCK_DIALOGUE_ID = 198;            // 튜토리얼 친구상점,     NPC 3,            이끼 석판 이벤트,           자연공원
        private const int ROY_FRIENDSHIP_STORE_UNLOCK_DIALOGUE_ENTRY = 13;
        
        private const int RUBRUM_FRIENDSHIP_STORE_UNLOCK_DIALOGUE_ID = 10;          // 튜토리얼 친구상점,     NPC 4,            주루마루,                  주루마루
        private const int RUBRUM_FRIENDSHIP_STORE_UNLOCK_DIALOGUE_ENTRY = 19;
        
        private const int VINCH_FRIENDSHIP_STORE_UNLOCK_DIALOGUE_ID = 1508;         // 튜토리얼 친구상점,     NPC 5,            거울 이벤트,              빈브룩호수 밑
        private const int VINCH_FRIENDSHIP_STORE_UNLOCK_DIALOGUE_ENTRY = 29;
         
        private const int ARDEN_FRIENDSHIP_STORE_UNLOCK_DIALOGUE_ID = 38;           // 튜토리얼 친구상점,     NPC 6,            아더 첫 만남               재단
        private const int ARDEN_FRIENDSHIP_STORE_UNLOCK_DIALOGUE_ENTRY = 155;
         
        private const int CLALA_FRIENDSHIP_STORE_UNLOCK_DIALOGUE_ID = 6608;         // 튜토리얼 친구상점,     NPC 7,            밤에 보길래 이벤트,        별빛동산
        private const int CLALA_FRIENDSHIP_STORE_UNLOCK_DIALOGUE_ENTRY = 165;
        
        private const int BADGRASSPOTION_WISHLIST_UNLOCK_DIALOGUE_ID = 153400;            // 튜토리얼 위시리스트(배드그라스 포션), NPC 주루마루,         마을
        private const int BADGRASSPOTION_WISHLIST_UNLOCK_DIALOGUE_ENTRY = 2;

        private const int REMOVE_HONEYPUMPKIN_WISHLIST_UNLOCK_DIALOGUE_ID = 397;    // 튜토리얼 위시리스트(허니펌킨 제거),   NPC 프랑수와,         갈대마을 초입
        private const int REMOVE_HONEYPUMPKIN_WISHLIST_UNLOCK_DIALOGUE_ENTRY = 3;
        #endregion
        
        protected override void OnMigrate()
        {
            if (_tutorialDataTable == null)
            {
                _tutorialDataTable = ContentDatabaseHandler.GetTable<TutorialDataTable>("TutorialDataTable");
            }
            
            // Only records marked UnlockedByConversation are handled in this loop; the rest depend
            // on the named checks below.
            foreach (TutorialDataRecord record in _tutorialDataTable.Values)
            {
                if (!record.UnlockedByConversation)
                    continue;
                    
                int conversationID = record.ConversationID;
                int conversationEntry = record.ConversationEntry;
                // The record unlocks only if the conversation ID and entry it names have
                // WasDisplayed status.
                if (!CheckSimStatus(conversationID, conversationEntry, SimStatus.WasDisplayed))
                    continue;
                    
                SetTutorialUnlockData(record);
            }
            
            // 그물 - walk
            if (_tutorialDataTable.TryGetRecord("walk", out TutorialDataRecord walkTutorialRecord)
                && Load<bool>("Player_Tool_ButterflyNet", false))
            {
                // The walk tutorial unlocks when the saved butterfly-net tool flag is true; false
                // is passed as the fallback for a save without that key.
                SetTutorialUnlockData(walkTutorialRecord);
            }
            
            // 피켈 - witchpickaxe
            if (_tutorialDataTable.TryGetRecord("witchpickaxe", out TutorialDataRecord witchpickaxeTutorialRecord)
                && Load<bool>("Player_Tool_Pickaxe", false))
            {
                // Same pattern as walk: the saved pickaxe tool flag unlocks the witchpickaxe
                // tutorial.
                SetTutorialUnlockData(witchpickaxeTutorialRecord);
            }
            
            // 삽 - witchtrowel
            if (_tutorialDataTable.TryGetRecord("witchtrowel", out TutorialDataRecord witchtrowelTutorialRecord)
                && Load<bool>("Player_Tool_Trowel", false))
            {
                // Same pattern again: the saved trowel tool flag unlocks the witchtrowel tutorial.
                SetTutorialUnlockData(witchtrowelTutorialRecord);
            }
            
            // 게시판 - noticeboard
            if (_tutorialDataTable.TryGetRecord("noticeboard", out TutorialDataRecord noticeboardTutorialRecord)
                && GetGlobalVariable(ARDEN_FRIENDSHIP_STORE_UNLOCK_DIALOGUE_ENTRY, false))
            {
                SetTutorialUnlockData(noticeboardTutorialRecord);
            }
            
            // 수영 튜토리얼 - swimming
            if (_tutorialDataTable.TryGetRecord("swimming", out TutorialDataRecord swimmingTutorialRecord)
                && GetGlobalVariable(154, false))
            {
                // Unlocks when global variable 154 reads true, with false passed as the fallback.
                SetTutorialUnlockData(swimmingTutorialRecord);
            }
            
            // 튜토리얼 친구 상점 열림
            if (_tutorialDataTable.TryGetRecord("friendshipstore", out TutorialDataRecord friendshipStoreUnlockTutorialRecord))
            {
                // Any one of seven displayed dialogue entries unlocks the friendship store
                // tutorial; the || chain stops checking at the first match.
                if (CheckSimStatus(ALVIN_FRIENDSHIP_STORE_UNLOCK_DIALOGUE_ID, ALVIN_FRIENDSHIP_STORE_UNLOCK_DIALOGUE_ENTRY, SimStatus.WasDisplayed)
                    || CheckSimStatus(KYLA_FRIENDSHIP_STORE_UNLOCK_DIALOGUE_ID, 9, SimStatus.WasDisplayed)
                    || CheckSimStatus(ROY_FRIENDSHIP_STORE_UNLOCK_DIALOGUE_ID, ROY_FRIENDSHIP_STORE_UNLOCK_DIALOGUE_ENTRY, SimStatus.WasDisplayed)
                    || CheckSimStatus(RUBRUM_FRIENDSHIP_STORE_UNLOCK_DIALOGUE_ID, RUBRUM_FRIENDSHIP_STORE_UNLOCK_DIALOGUE_ENTRY, SimStatus.WasDisplayed)
                    || CheckSimStatus(VINCH_FRIENDSHIP_STORE_UNLOCK_DIALOGUE_ID, VINCH_FRIENDSHIP_STORE_UNLOCK_DIALOGUE_ENTRY, SimStatus.WasDisplayed)
                    || CheckSimStatus(ARDEN_FRIENDSHIP_STORE_UNLOCK_DIALOGUE_ID, ARDEN_FRIENDSHIP_STORE_UNLOCK_DIALOGUE_ENTRY, SimStatus.WasDisplayed)
                    || CheckSimStatus(CLALA_FRIENDSHIP_STORE_UNLOCK_DIALOGUE_ID, CLALA_FRIENDSHIP_STORE_UNLOCK_DIALOGUE_ENTRY, SimStatus.WasDisplayed))
                {
                    SetTutorialUnlockData(friendshipStoreUnlockTutorialRecord);
                }
            }
            
            // 튜토리얼 위시리스트 감지
            if (_tutorialDataTable.TryGetRecord("wishlist", out TutorialDataRecord wishListTutorialRecord))
            {
                // Either of the two wishlist dialogue entries, once displayed, unlocks the
                // wishlist tutorial.
                if (CheckSimStatus(BADGRASSPOTION_WISHLIST_UNLOCK_DIALOGUE_ID, 2, SimStatus.WasDisplayed)
                    || CheckSimStatus(REMOVE_HONEYPUMPKIN_WISHLIST_UNLOCK_DIALOGUE_ID, 3, SimStatus.WasDisplayed))
                {
                    SetTutorialUnlockData(wishListTutorialRecord);
                }
            }
        }
            
        // 변수 업데이트
        private void SetTutorialUnlockData(TutorialDataRecord record)
        {
            // Each record names its own global variable. Writing only when that variable reads
            // false leaves an already-unlocked flag untouched.
            int tutorialUnlockFlag = record.UnlockTutorialGlobalVariable;
            if (!GetGlobalVariable(tutorialUnlockFlag, false))
            {
                SetGlobalVariable(tutorialUnlockFlag, true);
            }
        }
    }
}
