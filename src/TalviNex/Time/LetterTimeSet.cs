using UnityEngine;

namespace TalviNex.Time
{
    /// <summary>
    /// The named parts of a day ("Dawn", "Evening", ...) in the order they follow each other.
    /// </summary>
    [CreateAssetMenu(menuName = "TalviNex/Time/Letter Time Set")]
    public class LetterTimeSet : ScriptableObject
    {
        [SerializeField] private LetterTime[] _letterTimes = new LetterTime[0];

        public int Length => _letterTimes.Length;

        public LetterTime this[int index] => _letterTimes[index];

        /// <summary>
        /// The letter time whose window holds <paramref name="gameTime"/>, or null.
        /// </summary>
        public LetterTime this[GameTime gameTime]
        {
            get
            {
                var index = IndexOf(gameTime);
                return index < 0 ? null : _letterTimes[index];
            }
        }

        public int IndexOf(GameTime gameTime)
        {
            return System.Array.FindIndex(_letterTimes, x => gameTime.IsBetween(x.StartingTime, x.EndTime));
        }

        public int IndexOf(string id)
        {
            return System.Array.FindIndex(_letterTimes, x => x.Id == id);
        }

        /// <summary>
        /// The letter time after the one holding <paramref name="gameTime"/>, the first after the
        /// last; null when none holds it.
        /// </summary>
        public LetterTime NextLetterTimeOf(GameTime gameTime)
        {
            var index = IndexOf(gameTime);
            return index < 0 ? null : _letterTimes[(index + 1) % _letterTimes.Length];
        }
    }
}
