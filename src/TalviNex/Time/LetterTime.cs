/*
 * Holds a serializable time window with an id, a start and an end GameTime, and orders windows by
 * their start alone, so the end time plays no part in CompareTo or the comparison operators.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

namespace TalviNex.Time
{
    [Serializable]
    public class LetterTime : IComparable<LetterTime>
    {
        [SerializeField] private string _id;
        [SerializeField] private GameTime _startingTime;
        [SerializeField] private GameTime _endTime;
        
        public string Id { get => _id; private set => _id = value; }

        public GameTime StartingTime { get => _startingTime; private set => _startingTime = value; }

        public GameTime EndTime { get => _endTime; private set => _endTime = value; }

        public LetterTime(string id, int startingHour, int startingMinute, int endHour, int endMinute)
        {
            this.Id = id;
            // Seconds are fixed at zero, so windows built here have minute precision.
            this._startingTime = new GameTime(startingHour, startingMinute, 0);
            this._endTime = new GameTime(endHour, endMinute, 0);
        }
        
        public static bool operator >(LetterTime a, LetterTime b)
        {
            // True only when CompareTo returns exactly 1, not any other positive value; the <
            // operator likewise needs exactly -1.
            return a.CompareTo(b) == 1;
        }
        
        public static bool operator <(LetterTime a, LetterTime b)
        {
            return a.CompareTo(b) == -1;
        }

        public static bool operator >=(LetterTime a, LetterTime b)
        {
            return a.CompareTo(b) >= 0;
        }
        
        public static bool operator <=(LetterTime a, LetterTime b)
        {
            return a.CompareTo(b) <= 0;
        }

        public int CompareTo(LetterTime other)
        {
            // A null other counts as smaller, so in an ascending sort null entries come first.
            if (other == null)
            {
                return 1;
            }
            
            return _startingTime.CompareTo(other.StartingTime);
        }
    }
}
