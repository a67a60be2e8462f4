/*
 * Lists the save files in the save directory, ordered by the time each file was last written. It
 * can also reorder a given list by the save time stored in each save's metadata, after first
 * writing any metadata that is missing. That ordering method is a coroutine and sorts the caller's
 * own list in place.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using TalviNex.Save.Metadata;

namespace TalviNex.Save.Utility
{
    /// <summary>
    /// Finds the save files, oldest first.
    /// </summary>
    public static class SaveFileGetter
    {
        public static List<string> GetAllSaveFiles()
        {
            var directory = SaveFileNameCreator.SaveDirectory;
            // A missing save directory means there are no saves yet, so the method returns an
            // empty list instead of calling GetFiles on it.
            if (!Directory.Exists(directory))
            {
                return new List<string>();
            }

            // Files with the same write time are then ordered by name, so repeated calls give the
            // same order.
            return Directory.GetFiles(directory, "*" + SaveFileNameCreator.SAVE_FILE_EXTENSION)
                .OrderBy(File.GetLastWriteTimeUtc)
                .ThenBy(Path.GetFileName, StringComparer.Ordinal)
                .ToList();
        }

        public static IEnumerable<string> QuickSaveFiles =>
            GetAllSaveFiles().Where(x => Path.GetFileName(x).StartsWith(SaveFileNameCreator.GetPrefix(SaveFileNameCreator.SaveMode.QuickSave)));

        /// <summary>
        /// Null when there is no save.
        /// </summary>
        public static string GetLatestSaveFile() => GetAllSaveFiles().LastOrDefault();

        /// <summary>
        /// Writes the metadata missing from any of <paramref name="files"/> (through the setup's
        /// extraction step), then orders the list by the time each save was made, oldest first.
        /// </summary>
        public static IEnumerator OrganizeByMetadataFileAsync(List<string> files)
        {
            var saver = AbstractMultiplatformCacheSaver.CreateCacheSaverByCurrentPlatform();
            var missing = files.Where(x => !saver.HasMetadata(x)).ToList();
            if (missing.Count > 0)
            {
                var handler = new ExtractAllSavesMetadataHandler(missing, saver);
                var extraction = CacheSaverSettings.Current.ExtractAllSavesMetadataCoroutine;
                // The setup's extraction coroutine, such as one behind a popup, is given the
                // handler; without one, the handler runs by itself.
                yield return extraction != null ? extraction(handler) : handler.RunAsync();
            }

            var ticks = new Dictionary<string, long>();
            foreach (var file in files)
            {
                SaveMetadata metadata = null;
                yield return saver.LoadMetadataBySaveFileNameAsync(file, result => metadata = result);
                // A save whose metadata still can't be read is placed by its file's last write
                // time instead.
                ticks[file] = metadata?.SystemTimeTick ?? File.GetLastWriteTime(file).Ticks;
            }

            // The sorted copy is written back into the same list, so the caller sees the new
            // order.
            var ordered = files.OrderBy(x => ticks[x]).ToList();
            files.Clear();
            files.AddRange(ordered);
        }
    }
}
