using Newtonsoft.Json;
using UnityEngine;
using System;
using static TalviNex.LogSchema;

namespace TalviNex
{
    /// <summary>
    /// 로그 스키마를 정의하는 추상 클래스.
    /// </summary>
    public abstract class LogSchema : ILogSchema
    {
        /// <summary>
        /// Application.version is read once, when the type is first initialised, and then shared by
        /// every log.
        /// </summary>
        private static string _cachedGameVersion = Application.version;

        // 로그에서 사용할 Vector3 구조체.
        public struct Vector3
        {
            public float X;
            public float Y;
            public float Z;
        }

        /// <summary>
        /// 로그 수집된 날짜와 시간.
        /// </summary>
        public string Timestamp { get; set; }

        /// <summary>
        /// 로그 스키마의 구분 이름.
        /// <para>ex) 'Log_Load' 스키마의 이름은 'Load'다.</para>
        /// </summary>
        public string SchemaName
        {
            get
            {
                string className = GetType().Name;

                if (className.StartsWith("Log_"))
                {
                    // Strips the four-character prefix, so "Log_Load" becomes "Load"; this name is
                    // also used as the per-schema file name.
                    return className[4..];
                }

                UnityEngine.Debug.LogError($"[{GetType().Name}] 로그의 클래스 이름이 로그 이름 규칙과 맞지 않습니다. " +
                                            $"'Log_'로 시작하는지 다시 한번 확인해보세요.");
                // Falls back to the full class name, so the file name still comes out, only
                // without the convention.
                return className;
            }
        }

        /// <summary>
        /// 로그 수집 시점에 사용된 게임 버전.
        /// </summary>
        public string GameVersion { get; } = _cachedGameVersion;

        /// <summary>
        /// 로그의 고유 ID.
        /// </summary>
        public string ID { get; } = Guid.NewGuid().ToString();
    }
}
