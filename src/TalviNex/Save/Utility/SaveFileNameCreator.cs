using System;
using System.IO;
using UnityEngine;

namespace TalviNex.Save.Utility
{
    /// <summary>
    /// Names save files by the moment they are made, so their names sort oldest first.
    /// </summary>
    public static class SaveFileNameCreator
    {
        public enum SaveMode
        {
            Normal,
            QuickSave,
        }

        public const string SAVE_FILE_EXTENSION = ".es3";

        public static string SaveDirectory => Path.Combine(Application.persistentDataPath, "Saves");

        public static string GetPrefix(SaveMode mode) => mode == SaveMode.QuickSave ? "QuickSave_" : "Save_";

        public static string GetFullSaveFilePathAsNew() => GetFullSaveFilePath(SaveMode.Normal);

        public static string GetFullSaveFilePath(SaveMode mode)
        {
            return Path.Combine(SaveDirectory, $"{GetPrefix(mode)}{DateTime.Now:yyyyMMdd_HHmmss_fff}{SAVE_FILE_EXTENSION}");
        }
    }
}
