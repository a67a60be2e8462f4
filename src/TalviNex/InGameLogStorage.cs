/*
 * Buffers save-file logs and, while saving, tags each one with the current save file ID.
 */
using System.IO;

namespace TalviNex
{
    /// <summary>
    /// 세이브 파일 식별자를 기반으로 로그를 기록하는 저장소.
    /// </summary>
    public class InGameLogStorage : LogStorage
    {
        public string SaveFileID;
        
        private string _groupName = "IG";
        
        /// <summary>
        /// Saved files go under IG plus the first eight characters of the ID, while the pending
        /// file stays directly in IG, one per save file.
        /// </summary>
        public override string Group => Path.Combine(_groupName, _shortSaveFileID);
        public override string PendingPath => Path.Combine(DirectoryPath, _groupName);

        public override string PendingFileName => $"Pending_{_shortSaveFileID}.jsonl";

        /// <summary>
        /// Takes the first eight characters of the ID. A null ID yields TBD, and an ID shorter than
        /// eight characters throws.
        /// </summary>
        private string _shortSaveFileID => SaveFileID != null ? SaveFileID[..8] : "TBD";

        public override void Write(ILogSchema log)
        {
            _buffer.Add(log);
        }

        protected override void ProcessLog(ILogSchema log)
        {
            if (log is InGameLogSchema inGameLog)
                inGameLog.CurrentSaveFileID = SaveFileID;
        }
    }
}
