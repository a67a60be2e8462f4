/*
 * Base for logs tied to a save file. It stamps wall-clock time and in-game time when built, unless
 * the caller passes either value.
 */
using TalviNex.Time;
using System;
using System.Globalization;

namespace TalviNex
{
    /// <summary>
    /// 세이브 파일 별 로그 스키마를 정의하는 추상 클래스.
    /// </summary>
    public abstract class InGameLogSchema : LogSchema
    {
        /// <summary>
        /// Left unset here; the in-game storage fills it in just before the log is serialized.
        /// </summary>
        public string CurrentSaveFileID;

        public string GameTime { get; set; }

        protected InGameLogSchema(string timestamp = null, string gameTime = null)
        {
            Timestamp = timestamp ?? DateTime.Now.ToString(CultureInfo.InvariantCulture);
            GameTime = gameTime ?? TimeManager.CurrentTime.ToStringWithPadding();
        }
    }
}
