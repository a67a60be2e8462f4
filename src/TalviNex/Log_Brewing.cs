/*
 * Holds one brewing log record in public fields, filled from the constructor's arguments, and
 * passes the optional timestamp and game time on to the InGameLogSchema base constructor.
 */
namespace TalviNex
{
    public class Log_Brewing : InGameLogSchema
    {
        // Session
        public int TotalItemCount;
        public int BonusItemCount;
        public bool IsAutoBrewed;
        public bool IsSucceed;
        public int Score;

        // Pot
        public string ItemID = string.Empty;
        public string PotID = string.Empty;//PotID
        public string PotStat = string.Empty;
        public int PotStatLevel;//PotionStatLevel
        public int Difficulty;//Difficulty

        // World
        public string LevelTheme = string.Empty;//LevelTheme
        /// <summary>
        /// The timestamp and gameTime arguments default to null and go unchanged to the base
        /// constructor. The string fields start empty, but the constructor assigns its arguments as
        /// given, so passing null leaves that field null.
        /// </summary>
        public Log_Brewing(string itemID, int totalItemCount, int bonusItemCount, bool isAutoBrewed, bool isSucceed, int score, string potID, string potStat, int potStatLevel, int difficulty, string levelTheme, string timestamp = null, string gameTime = null) : base(timestamp, gameTime)
        {
            ItemID = itemID;
            TotalItemCount = totalItemCount;
            BonusItemCount = bonusItemCount;
            IsAutoBrewed = isAutoBrewed;
            IsSucceed = isSucceed;
            Score = score;
            PotID = potID;
            PotStat = potStat;
            PotStatLevel = potStatLevel;
            Difficulty = difficulty;
            LevelTheme = levelTheme;
        }
    }
}
