/*
 * Buffers logs that belong to no save file. Saved entries go under the GL group folder, and the
 * pending file sits in that same folder.
 */
using System.IO;
using UnityEngine;

namespace TalviNex
{
    /// <summary>
    /// 세이브 파일에 종속되지 않은 데이터를 로그를 기록하는 저장소.
    /// </summary>
    public class GlobalLogStorage : LogStorage
    {
        public override string Group => "GL";
        public override string PendingPath => Path.Combine(DirectoryPath, Group);

        public override string PendingFileName => "Pending_Global.jsonl";

        public override void Write(ILogSchema log)
        {
            _buffer.Add(log);
        }

        /// <summary>
        /// Global logs need no extra fields, so nothing is added to them before serialization.
        /// </summary>
        protected override void ProcessLog(ILogSchema log)
        {
            
        }
    }
}
