using System;
using System.Collections.Generic;
using Newtonsoft.Json;

namespace TalviNex.Save
{
    /// <summary>
    /// The ids of the saves the current session came through, oldest first. It is kept in each
    /// save's metadata and read back when that save is loaded.
    /// </summary>
    public static class SaveHistory
    {
        private static readonly List<string> _list = new List<string>();

        public static List<string> List => _list;

        public static void Add(string saveFileID)
        {
            _list.Add(saveFileID);
        }

        public static void Clear()
        {
            _list.Clear();
        }

        /// <summary>
        /// Starts the history of a new game with the time it was entered.
        /// </summary>
        public static void InitializeAsNewGame()
        {
            _list.Clear();
            _list.Add($"NewGame_{DateTime.UtcNow:yyyyMMddHHmmss}");
        }

        /// <summary>
        /// Throws when the text is not a JSON list of strings.
        /// </summary>
        public static void InitializeFromJson(string json)
        {
            var list = JsonConvert.DeserializeObject<List<string>>(json) ?? throw new FormatException("Save history is empty.");
            _list.Clear();
            _list.AddRange(list);
        }

        public static string ToJson() => JsonConvert.SerializeObject(_list);
    }
}
