/*
 * Turns pending log files into outbox files in the same folder, with Outbox_ in place of Pending_
 * in the name. In-game pending files are processed in parallel. Each is renamed into an outbox, or
 * appended to an existing outbox of the same name. The global pending file is always appended, so
 * its outbox accumulates across calls. Files reported as in use are skipped, and failures while
 * writing or moving are logged on the main thread instead of thrown.
 */
using TalviNex.Time;
using System;
using System.IO;
using System.Linq;
using System.Threading.Tasks;

namespace TalviNex
{
    public static class OutboxMaker
    {
        /// <summary>
        /// InG 보류 로그들을 아웃박스 로그로 변환하는 메서드.
        /// </summary>
        public static async System.Threading.Tasks.Task MakeInGameLogOutboxesAsync()
        {
            string[] pendingFilePaths = DataAnalyticsUtils.GetInGamePendingFiles();

            if (pendingFilePaths.Length == 0)
                return;

            // Waits for every file's task; one faulting task faults the whole await, though the
            // others still run to completion.
            await System.Threading.Tasks.Task.WhenAll(pendingFilePaths.Select(MovePendingFileAsOutboxFileAsync));
        }

        /// <summary>
        /// 글로벌 보류 로그를 아웃박스 로그로 변환하는 메서드.
        /// </summary>
        public static async System.Threading.Tasks.Task MakeGlobalLogOutboxAsync()
        {
            string globalLogPendingFilePath = DataAnalyticsUtils.GetGlobalLogPendingFile();

            if (!DataAnalyticsUtils.ValidateFilePath(globalLogPendingFilePath))
                return;

            await AppendPendingFileToOutboxFileAsync(globalLogPendingFilePath);
        }

        // 보류 로그 파일의 내용을 아웃박스 파일에 이어 붙인다
        private static async System.Threading.Tasks.Task AppendPendingFileToOutboxFileAsync(string pendingFilePath)
        {
            DataAnalyticsUtils.CheckAndThrowExceptionForFilePath(pendingFilePath);

            // A file still open elsewhere is left for a later call.
            if (DataAnalyticsUtils.IsFileInUse(pendingFilePath))
                return;

            byte[] pendingFileBytes =
                await File.ReadAllBytesAsync(pendingFilePath).ConfigureAwait(false);

            // An empty pending file is deleted without touching the outbox.
            if (pendingFileBytes.Length == 0)
            {
                File.Delete(pendingFilePath);
                return;
            }

            string outboxFilePath = GetOutboxFilePath(pendingFilePath);

            try
            {
                // Append mode creates the outbox if it is absent, and FileShare.None keeps other
                // handles out while the bytes are written.
                using (var outStream = new FileStream(
                    outboxFilePath,
                    FileMode.Append,
                    FileAccess.Write,
                    FileShare.None,
                    bufferSize: 4096,
                    useAsync: true))
                {
                    await outStream.WriteAsync(pendingFileBytes, 0, pendingFileBytes.Length)
                                   .ConfigureAwait(false);

                    await outStream.FlushAsync()
                                   .ConfigureAwait(false);
                }

                // Deleted only after the flush, so a failed write leaves the pending data in place
                // for a later attempt.
                DataAnalyticsUtils.TryDeleteFile(pendingFilePath);
            }
            catch (Exception e)
            {
                // After ConfigureAwait(false) this may no longer be the main thread, so Unity
                // logging is posted back to it.
                MainThreadDispatcher.Post(() =>
                {
                    UnityEngine.Debug.Log($"[{nameof(OutboxMaker)}] 아웃박스 파일 작성 중 예외 발생");
                    UnityEngine.Debug.LogException(e);
                });
            }
        }

        // 보류 로그 파일을 바로 발송하기 위해 옮긴다
        private static async System.Threading.Tasks.Task MovePendingFileAsOutboxFileAsync(string pendingFilePath)
        {
            DataAnalyticsUtils.CheckAndThrowExceptionForFilePath(pendingFilePath);

            if (DataAnalyticsUtils.IsFileInUse(pendingFilePath))
                return;

            string outboxPath = GetOutboxFilePath(pendingFilePath);

            // An outbox of the same save file not sent yet keeps its logs: the pending file is
            // appended to it instead.
            if (File.Exists(outboxPath))
            {
                await AppendPendingFileToOutboxFileAsync(pendingFilePath);
                return;
            }
            
            try
            {
                // The synchronous move runs on a thread-pool thread so that it does not block the
                // caller's thread.
                await System.Threading.Tasks.Task.Run(() =>
                {
                    File.Move(pendingFilePath, outboxPath);
                });
            }
            catch (Exception e)
            {
                MainThreadDispatcher.Post(() =>
                {
                    UnityEngine.Debug.Log($"[{nameof(OutboxMaker)}] 아웃박스 파일 생성 중 예외 발생");
                    UnityEngine.Debug.LogException(e);
                });
            }
        }

        private static string GetOutboxFilePath(string pendingFilePath)
        {
            string pendingFileName = Path.GetFileName(pendingFilePath);
            // GetDirectoryName gives null for a root path; the empty string then leaves just the
            // file name.
            string directoryPath = Path.GetDirectoryName(pendingFilePath) ?? string.Empty;

            // Example: Pending_1a2b3c4d.jsonl becomes Outbox_1a2b3c4d.jsonl. Replace acts on every
            // occurrence of the prefix in the name.
            string outboxFileName = pendingFileName.Replace("Pending_", "Outbox_");

            return Path.Combine(directoryPath, outboxFileName);
        }
    }
}
