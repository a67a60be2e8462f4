using System;
using System.IO;

namespace TalviNex
{
    /// <summary>
    /// File helpers of the log collection: where the pending logs are, and safe checks and deletes that may run
    /// off the main thread (no Unity calls here).
    /// </summary>
    public static class DataAnalyticsUtils
    {
        private const string PENDING_FILE_PATTERN = "Pending_*.jsonl";

        /// <summary>
        /// The pending in-game log files (one per save file); empty when there are none.
        /// </summary>
        public static string[] GetInGamePendingFiles()
        {
            string directory = LogManager.InGameLogPendingPath;
            if (string.IsNullOrEmpty(directory) || !Directory.Exists(directory))
                return Array.Empty<string>();

            return Directory.GetFiles(directory, PENDING_FILE_PATTERN, SearchOption.TopDirectoryOnly);
        }

        public static string GetGlobalLogPendingFile()
        {
            if (string.IsNullOrEmpty(LogManager.GlobalLogPendingPath) || string.IsNullOrEmpty(LogManager.GlobalLogPendingFileName))
                return string.Empty;

            return Path.Combine(LogManager.GlobalLogPendingPath, LogManager.GlobalLogPendingFileName);
        }

        /// <summary>
        /// Whether the path names an existing file.
        /// </summary>
        public static bool ValidateFilePath(string filePath)
        {
            return !string.IsNullOrEmpty(filePath) && File.Exists(filePath);
        }

        public static void CheckAndThrowExceptionForFilePath(string filePath)
        {
            if (string.IsNullOrEmpty(filePath))
                throw new ArgumentException("로그 파일 경로가 비어 있습니다.", nameof(filePath));

            if (!File.Exists(filePath))
                throw new FileNotFoundException("로그 파일이 존재하지 않습니다.", filePath);
        }

        /// <summary>
        /// Whether another writer holds the file open (it cannot be opened exclusively now).
        /// </summary>
        public static bool IsFileInUse(string filePath)
        {
            try
            {
                using (new FileStream(filePath, FileMode.Open, FileAccess.ReadWrite, FileShare.None))
                {
                }

                return false;
            }
            catch (IOException)
            {
                return true;
            }
            catch (UnauthorizedAccessException)
            {
                return true;
            }
        }

        public static bool TryDeleteFile(string filePath)
        {
            try
            {
                if (File.Exists(filePath))
                    File.Delete(filePath);
                return true;
            }
            catch (IOException)
            {
                return false;
            }
            catch (UnauthorizedAccessException)
            {
                return false;
            }
        }
    }
}
