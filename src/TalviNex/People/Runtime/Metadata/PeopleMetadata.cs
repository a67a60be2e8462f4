using System;
using System.Collections.Generic;

namespace TalviNex.People.Runtime.Metadata
{
    /// <summary>
    /// What the player's note on one villager holds beyond the tables: presents found out (revealed) and
    /// confirmed (unlocked), what is new since the note was last read, and whether the all-presents reward was
    /// taken.
    /// </summary>
    [Serializable]
    public class PeopleMetadata
    {
        public string CharacterID;

        public List<string> RevealedPresentList = new List<string>();
        public List<string> UnlockedPresentList = new List<string>();
        public List<string> UnreadPresentList = new List<string>();
        public List<string> UnreadMemoList = new List<string>();

        public bool HasReceivedPresentUnlockReward;
        public bool IsLevelUpdated;
        public bool IsNameUpdated;
        public bool IsPersonalityUpdated;

        public PeopleMetadata()
        {
        }

        public PeopleMetadata(string characterID)
        {
            CharacterID = characterID;
        }

        public bool HasUnread => IsLevelUpdated || IsNameUpdated || IsPersonalityUpdated
                                 || UnreadPresentList.Count > 0 || UnreadMemoList.Count > 0;
    }
}
