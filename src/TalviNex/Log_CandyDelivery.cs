/*
 * Data record for one candy-delivery entry: four descriptive strings plus lists of item costs and
 * typed rewards, all set by one constructor call that forwards the optional timestamp and game
 * time to the InGameLogSchema base. The nested Cost and Reward classes are plain pairs filled the
 * same way.
 */
using System;
using System.Collections.Generic;

namespace TalviNex
{
    public class Log_CandyDelivery : InGameLogSchema
    {
        public string Status = string.Empty;
        public string LevelTheme = string.Empty;
        public string QuestGiver = string.Empty;
        public string Difficulty = string.Empty;
        public List<Cost> Costs = new();
        public List<Reward> Rewards = new();
        public Log_CandyDelivery(
            string status,
            string levelTheme,
            string questGiver,
            string difficulty,
            List<Cost> costs,
            List<Reward> rewards,
            string? timestamp = null,
            string? gameTime = null) : base(
                timestamp,
                gameTime)
        {
            Status = status;
            LevelTheme = levelTheme;
            QuestGiver = questGiver;
            Difficulty = difficulty;
            // The caller's list objects are stored, not copied, so items added to them later also
            // appear in this record.
            Costs = costs;
            Rewards = rewards;
        }

        /// <summary>
        /// An item ID with a count; this is separate from the Cost class in Log_CraftCollectible,
        /// whose count field is named ItemCount.
        /// </summary>
        public class Cost
        {
            public string ItemID = string.Empty;
            public int Count = 0;
            public Cost(
                string itemID,
                int count)
            {
                ItemID = itemID;
                Count = count;
            }
        }

        public class Reward
        {
            public string Type = string.Empty;
            public int Value = 0;
            public Reward(
                string type,
                int value)
            {
                Type = type;
                Value = value;
            }
        }
    }
}
