/*
 * Record wrapping a list of strings, stored by reference, with timestamp and game time forwarded
 * to the InGameLogSchema base.
 */
using System.Collections.Generic;

namespace TalviNex
{
    public class Log_SaveHistory : InGameLogSchema
    {
        public List<string> SaveHistory;

        public Log_SaveHistory(
            List<string> saveHistory,
            string? timestamp = null,
            string? gameTime = null) : base(
                timestamp,
                gameTime)
        {
            SaveHistory = saveHistory;
        }
    }
}
