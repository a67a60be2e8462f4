using System;
using System.Globalization;

namespace TalviNex
{
    /// <summary>
    /// 세이브 파일과 무관한 로그 스키마를 정의하는 추상 클래스.
    /// </summary>
    public abstract class GlobalLogSchema : LogSchema
    {
        /// <summary>
        /// 생성자
        /// </summary>
        /// <param name="timestamp">글로벌 로그의 기록 시점.
        /// 명시하지 않으면 로그 기록 시점을 현재 시각으로 기록한다.</param>
        protected GlobalLogSchema(string timestamp = null)
        {
            // Uses the local clock formatted with the invariant culture, so the text does not
            // change with the device locale.
            Timestamp = timestamp ?? DateTime.Now.ToString(CultureInfo.InvariantCulture);
        }
    }
}
