using System.Collections.Generic;
using UnityEngine;

namespace TalviNex
{
    /// <summary>
    /// The ID'd assets of the game: every loaded asset of a type, and how many single item IDs there are.
    /// </summary>
    public static class IDDatabase
    {
        public static uint SingleItemIDCount { get; set; }

        public static IEnumerable<T> GetAll<T>() where T : Object => Resources.LoadAll<T>("");
    }
}
