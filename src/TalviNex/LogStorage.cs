using System;
using System.Diagnostics;
using System.IO;
using UnityEngine;

namespace TalviNex
{
    /// <summary>
    /// 로그 파일 생성을 처리하는 저장소 추상 클래스.
    /// </summary>
    public abstract class LogStorage : ILogStorage
    {
        public abstract string Group { get; }
        public abstract string PendingPath { get; }
        public abstract string PendingFileName { get; }
        
        /// <summary>
        /// Read once when the storage is constructed; Unity only allows this on the main thread.
        /// </summary>
        private readonly string PERSISTENT_DATA_PATH = Application.persistentDataPath;

        /// <summary>
        /// 로그 파일을 저장하는 경로.<br/>
        /// PERSISTENT_DATA_PATH/Logs/{PlayerID}
        /// </summary>
        public string DirectoryPath => Path.Combine(PERSISTENT_DATA_PATH, "Logs", GetShortPlayerID());
        /// <summary>
        /// Logs/{player8}/{Group}, for example Logs/abcd1234/IG/ef567890.
        /// </summary>
        public string DirectoryPathWithGroup => Path.Combine(DirectoryPath, Group);

        /// <summary>
        /// 최근에 수집된 로그 중 저장되지 못한 데이터를 보관해 두는 버퍼.
        /// </summary>
        protected readonly LogBuffer _buffer = new();

        /// <summary>
        /// 로그를 저장소의 버퍼에 기록한다.
        /// </summary>
        public abstract void Write(ILogSchema log);
        protected abstract void ProcessLog(ILogSchema log);

        /// <summary>
        /// 로그 버퍼에 쌓인 내용을 로그 파일로 일괄 출력하는 메서드.
        /// </summary>
        public void Save()
        {
            try
            {
                // Creates the group folder first, because AppendJsonLineIntoFile does not create
                // it.
                Directory.CreateDirectory(DirectoryPathWithGroup);

                SaveLogic();
            }
            catch (PathTooLongException e)
            {
                UnityEngine.Debug.LogError($"[{nameof(LogStorage)}] 경로가 너무 길어 저장에 실패하였습니다.");
                UnityEngine.Debug.LogException(e);
            }
            catch (Exception e)
            {
                UnityEngine.Debug.LogError($"[{nameof(LogStorage)}] 로그 저장 도중 예외가 발생하였습니다.");
                UnityEngine.Debug.LogException(e);
            }
            finally
            {
                // Any logs still in the buffer after a failure go through a second save; logs
                // already taken out before the exception are not included.
                if (!_buffer.IsEmpty)
                    SaveLogsIntoFallbackPath();
            }
        }

        public void Clear()
        {
            _buffer.Clear();
        }

        private void SaveLogic(string filePath = null)
        {
            string pendingContext = string.Empty;
            // Each log is dequeued before it is written, so if a write throws, that one log is
            // lost and is not retried.
            while (_buffer.TryTakeOut(out var log))
            {
                // SaveFileId 등 로그에 추가해야 할 데이터들 처리
                ProcessLog(log);
                string logContext = Base64Encoder.Encode(JsonlLogWriter.ConvertToJsonLine(log));
                
                // If a path is passed, every log goes into that single file instead of a
                // per-schema file.
                AppendJsonLineIntoFile(filePath ?? log.SchemaName + ".jsonl", logContext);
                pendingContext += logContext + "\n";
            }

            // Runs even when nothing was taken out, which appends empty text and may create an
            // empty pending file.
            SavePendingFile(PendingFileName, pendingContext);
        }

        private void SavePendingFile(string fileName, string context)
        {
            Directory.CreateDirectory(PendingPath);
            File.AppendAllText(Path.Combine(PendingPath, fileName), context);
        }

        private void SaveLogsIntoFallbackPath()
        {
            try
            {
                string fallbackPathRoot = Path.Combine(Application.persistentDataPath, "Logs");

                Directory.CreateDirectory(fallbackPathRoot);

                string fallbackPath = Path.Combine(fallbackPathRoot, "fallback");
                
                // Pending file names and paths still come from the normal storage; only the
                // per-schema output is redirected.
                SaveLogic(fallbackPath);
            }
            catch (Exception e)
            {
                UnityEngine.Debug.LogError($"[{nameof(LogStorage)}] 실패한 로그를 마지막으로 정리하는 중에 예외가 발생했습니다.");
                UnityEngine.Debug.LogException(e);
            }
        }

        /// <summary>
        /// Json Line을 의미 단위 별 로그 파일에 추가한다.
        /// </summary>
        /// <param name="fileName">로그 파일 이름</param>
        /// <param name="jsonLine">추가할 Json Line</param>
        protected void AppendJsonLineIntoFile(string fileName, string jsonLine)
        {
            File.AppendAllText(Path.Combine(DirectoryPathWithGroup, fileName), jsonLine + "\n");
        }

        /// <summary>
        /// 로그 저장소에서 쓰이는 ID 반환.
        /// </summary>
        protected static string GetShortPlayerID()
        {
            // Throws if the ID is shorter than 8 characters. Both storages share this prefix as
            // the player folder.
            return CustomIDGetter.GetID()[..8];
        }
    }
}
