using System;
using System.Collections;
using TalviNex.Save.Metadata;

namespace TalviNex.Save
{
    /// <summary>
    /// Moves the save cache to and from the platform's storage and reads the saves' metadata.
    /// </summary>
    public abstract class AbstractMultiplatformCacheSaver
    {
        public static AbstractMultiplatformCacheSaver CreateCacheSaverByCurrentPlatform()
        {
            return new FileCacheSaver();
        }

        /// <summary>
        /// Writes the cache at <paramref name="settingsPath"/> (the session's by default) into the
        /// save file, with its metadata.
        /// </summary>
        public abstract IEnumerator SaveIntoStorageFromCache(string filePath, string settingsPath = null);

        /// <summary>
        /// Replaces the cache at <paramref name="settingsPath"/> with the save file's content.
        /// </summary>
        public abstract IEnumerator LoadIntoCacheFromStorage(string filePath, string settingsPath = null);

        public abstract IEnumerator LoadIntoCacheFromStorage(byte[] bytes, string settingsPath = null);

        /// <summary>
        /// Hands the save's metadata to <paramref name="result"/>, or null when it has none.
        /// </summary>
        public abstract IEnumerator LoadMetadataBySaveFileNameAsync(string saveFileName, string settingsPath = null, Action<SaveMetadata> result = null);

        public IEnumerator LoadMetadataBySaveFileNameAsync(string saveFileName, Action<SaveMetadata> result)
        {
            return LoadMetadataBySaveFileNameAsync(saveFileName, null, result);
        }

        /// <summary>
        /// Writes the metadata of the save file from its content, for saves made without it.
        /// </summary>
        public abstract void ExtractMetadata(string filePath);

        public abstract bool HasMetadata(string filePath);
    }
}
