/*
 * Moves save data between the ES3 cache and files on disk, and keeps a JSON metadata file beside
 * each save. Saving writes the cached raw bytes to the path, then reads the version, in-game time
 * and top quest from the same settings to build the metadata. Loading replaces the cache with a
 * file's bytes. ExtractMetadata builds metadata for an existing file by loading it under a
 * separate settings path, reading it, then deleting that cache. Every coroutine does its work
 * synchronously and ends in its first step.
 */
using System;
using System.Collections;
using System.IO;
using TalviNex.Save.Metadata;
using TalviNex.Time;
using UnityEngine;

namespace TalviNex.Save
{
    /// <summary>
    /// Saves as files on the local file system, the metadata in a ".meta" file beside each save.
    /// </summary>
    public class FileCacheSaver : AbstractMultiplatformCacheSaver
    {
        /// <summary>
        /// Appended to the save's full path, so "slot1.es3" gets "slot1.es3.meta".
        /// </summary>
        private const string METADATA_EXTENSION = ".meta";
        /// <summary>
        /// Settings path used only by ExtractMetadata, so reading another file never overwrites the
        /// cache the game is using.
        /// </summary>
        private const string EXTRACTION_SETTINGS_PATH = "metadata_extraction";

        public static string GetMetadataPath(string filePath) => filePath + METADATA_EXTENSION;

        public override IEnumerator SaveIntoStorageFromCache(string filePath, string settingsPath = null)
        {
            var settings = ES3SettingsCache.Get(settingsPath);
            var directory = Path.GetDirectoryName(filePath);
            // A bare file name yields an empty directory, on which CreateDirectory would throw, so
            // that case is skipped.
            if (!string.IsNullOrEmpty(directory))
            {
                Directory.CreateDirectory(directory);
            }

            File.WriteAllBytes(filePath, ES3.LoadRawBytes(settings));
            // Metadata is written only after the save bytes, so if the save write throws, the old
            // metadata stays.
            WriteMetadata(filePath, settings, SaveHistory.ToJson(), DateTime.Now.Ticks);
            yield break;
        }

        public override IEnumerator LoadIntoCacheFromStorage(string filePath, string settingsPath = null)
        {
            // A missing file throws from ReadAllBytes when the coroutine is first advanced.
            yield return LoadIntoCacheFromStorage(File.ReadAllBytes(filePath), settingsPath);
        }

        public override IEnumerator LoadIntoCacheFromStorage(byte[] bytes, string settingsPath = null)
        {
            LoadIntoCache(bytes, ES3SettingsCache.Get(settingsPath));
            yield break;
        }

        private static void LoadIntoCache(byte[] bytes, ES3Settings settings)
        {
            // The cached file is cleared first, then the bytes are written as its whole content.
            ES3.DeleteFile(settings);
            ES3.SaveRaw(bytes, settings);
        }

        public override IEnumerator LoadMetadataBySaveFileNameAsync(string saveFileName, string settingsPath = null, Action<SaveMetadata> result = null)
        {
            SaveMetadata metadata = null;
            var metadataPath = GetMetadataPath(saveFileName);
            if (File.Exists(metadataPath))
            {
                try
                {
                    // Corrupt JSON is logged and leaves metadata null, so callers get null for
                    // both a missing file and an unreadable one.
                    metadata = JsonUtility.FromJson<SaveMetadata>(File.ReadAllText(metadataPath));
                }
                catch (Exception exception)
                {
                    Debug.LogError($"[FileCacheSaver] The metadata of {saveFileName} could not be read: {exception.Message}");
                }
            }

            // The callback is invoked on every path, with null when nothing could be read.
            result?.Invoke(metadata);
            yield break;
        }

        public override bool HasMetadata(string filePath) => File.Exists(GetMetadataPath(filePath));

        public override void ExtractMetadata(string filePath)
        {
            var settings = ES3SettingsCache.Get(EXTRACTION_SETTINGS_PATH);
            LoadIntoCache(File.ReadAllBytes(filePath), settings);
            // Dates the metadata by the file's last write time rather than now, and stores no
            // history because none is known for the file.
            WriteMetadata(filePath, settings, null, File.GetLastWriteTime(filePath).Ticks);
            // Deletes the temporary cache so the extracted data does not linger under that
            // settings path.
            ES3.DeleteFile(settings);
        }

        private static void WriteMetadata(string filePath, ES3Settings settings, string history, long systemTimeTick)
        {
            // Every value is loaded from the cache under these settings, so the cache must already
            // hold the save being described. Missing keys fall back to null or the type's default,
            // which is serialized as it is.
            var metadata = new SaveMetadata
            {
                Version = ES3.Load<string>("System_SavedGameVersion", null, settings),
                InGameTime = JsonUtility.ToJson(ES3.Load<GameDateTime>("System_GameTime", default, settings)),
                QuestData = JsonUtility.ToJson(ES3.Load<CurrentTopPriorityQuestData>("Player_Quest_Current_TopPriority_Title", default, settings)),
                SystemTimeTick = systemTimeTick,
                SaveFileHistory = history,
            };
            File.WriteAllText(GetMetadataPath(filePath), JsonUtility.ToJson(metadata));
        }
    }
}
