using UnityEngine;

namespace TalviNex
{
    /// <summary>
    /// 로그 데이터를 기반으로 로그 스키마를 구현한 클래스의 인터페이스.
    /// </summary>
    public interface ILogSchema
    {
        /// <summary>
        /// Settable so a log can carry a timestamp other than its construction time.
        /// </summary>
        public string Timestamp { get; set; }
        public string SchemaName { get; }
        public string GameVersion { get; }
        public string ID { get; }
    }

    /// <summary>
    /// LogManager.Clear&lt;T&gt; constrains T to this interface.
    /// </summary>
    public interface ILogStorage
    {
        /// <summary>
        /// 로그를 로그 저장소에 기록하는 메서드.
        /// </summary>
        public void Write(ILogSchema log);

        /// <summary>
        /// 타입 별 로그 파일을 생성하는 메서드.
        /// </summary>
        public void Save();

        /// <summary>
        /// 기록된 로그를 Clear하는 메서드.
        /// </summary>
        public void Clear();
    }
}
