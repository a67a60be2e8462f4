using UnityEngine;

namespace TalviNex.Time
{
    /// <summary>
    /// Advances the game clock with the frame loop while game time is not paused: one game minute
    /// every <see cref="SecondsToIncreaseMinute"/> real seconds.
    /// </summary>
    public class TimeIncreaser : MonoBehaviour
    {
        public const float SecondsToIncreaseMinute = 1f;

        /// <summary>
        /// Game milliseconds per real second.
        /// </summary>
        public const double RealToGame = GameTime.MillisecondsPerMinute / SecondsToIncreaseMinute;

        /// <summary>
        /// Real seconds per game millisecond.
        /// </summary>
        public const double GameToReal = 1d / RealToGame;

        private double _pendingMilliseconds;

        [RuntimeInitializeOnLoadMethod(RuntimeInitializeLoadType.BeforeSceneLoad)]
        private static void Create()
        {
            var gameObject = new GameObject(nameof(TimeIncreaser));
            gameObject.AddComponent<TimeIncreaser>();
            DontDestroyOnLoad(gameObject);
        }

        private void Update()
        {
            if (PauseController.IsGameTimePaused)
            {
                return;
            }

            var deltaTime = UnityEngine.Time.deltaTime;
            TimeManager.TotalRealSeconds += deltaTime;
            _pendingMilliseconds += deltaTime * RealToGame;
            var milliseconds = (long)_pendingMilliseconds;
            if (milliseconds <= 0)
            {
                return;
            }

            _pendingMilliseconds -= milliseconds;
            TimeManager.Increase(new GameTime(milliseconds));
        }
    }
}
