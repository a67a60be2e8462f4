using System;
using System.Collections.Generic;
using UnityEngine;

namespace TalviNex.Core.ContentDatabase.Puzzle
{
    /// <summary>
    /// The colour each signal of the Starsea Cave puzzles is drawn in (buttons, cables, hubs, stone circles).
    /// </summary>
    [CreateAssetMenu(menuName = "TalviNex/콘텐츠 테이블/SignalTypeColorTable")]
    public class SignalTypeColorTableAsset : ContentTableBase
    {
        [Serializable]
        private struct Entry
        {
            public SignalType SignalType;
            public Color Color;
        }

        [SerializeField] private List<Entry> _entries = new List<Entry>
        {
            new Entry { SignalType = SignalType.None, Color = Color.white },
            new Entry { SignalType = SignalType.Blue, Color = new Color(0.35f, 0.65f, 1f) },
            new Entry { SignalType = SignalType.Yellow, Color = new Color(1f, 0.85f, 0.3f) },
        };

        /// <summary>
        /// The colour of the signal; white when the table or the entry is missing.
        /// </summary>
        public static Color GetSignalColor(SignalType signalType)
        {
            var table = Application.isPlaying
                ? ContentDatabaseHandler.GetTable<SignalTypeColorTableAsset>()
                : Resources.Load<SignalTypeColorTableAsset>(nameof(SignalTypeColorTableAsset));
            if (table == null)
                return Color.white;

            int index = table._entries.FindIndex(x => x.SignalType == signalType);
            return index >= 0 ? table._entries[index].Color : Color.white;
        }
    }
}
