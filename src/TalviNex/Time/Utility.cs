namespace TalviNex.Time
{
    public static class Utility
    {
        public static double GetElapsedDay(this GameDateTime startTime, GameDateTime endTime) => (endTime - startTime).TotalDays;

        public static double GetElapsedHour(GameDateTime startTime, GameDateTime endTime) => (endTime - startTime).TotalHours;

        public static double GetElapsedMinute(this GameDateTime startTime, GameDateTime endTime) => (endTime - startTime).TotalMinutes;

        /// <summary>
        /// Reads a date written by GameDateTime.ToString; an unreadable one gives the default date.
        /// </summary>
        public static GameDateTime StringToDateTime(string text)
        {
            GameDateTime.TryParse(text, out var result);
            return result;
        }

        /// <summary>
        /// Whether the letter time <paramref name="currentId"/> lies from <paramref name="startId"/>
        /// to <paramref name="endId"/> (both included) in the day's order, wrapping past midnight;
        /// e.g. "Evening" to "Dawn" holds the night. Ids missing from the set give false.
        /// </summary>
        public static bool IsBetweenLetterTime(string currentId, string startId, string endId)
        {
            var set = TimeManager.LetterTimeSet;
            if (set == null)
            {
                return false;
            }

            int current = set.IndexOf(currentId), start = set.IndexOf(startId), end = set.IndexOf(endId);
            if (current < 0 || start < 0 || end < 0)
            {
                return false;
            }

            return start <= end ? start <= current && current <= end : current >= start || current <= end;
        }

        /// <summary>
        /// Whether the time of day of <paramref name="time"/> lies in [start, end), wrapping past
        /// midnight when end is before start.
        /// </summary>
        public static bool IsBetweenTime(GameDateTime time, double startHour, double startMinute, double endHour, double endMinute)
        {
            var start = GameTime.FromHours(startHour + startMinute / 60d);
            var end = GameTime.FromHours(endHour + endMinute / 60d);
            return time.TimeOfDay.IsBetween(start, end);
        }
    }
}
