using System;
using UnityEngine;
using UnityEngine.Localization;

namespace TalviNex
{
    /// <summary>
    /// A chapter a new game can start from: its name, summary and picture, and the save the chapter begins with.
    /// A chapter without a save file is shown but cannot be started.
    /// </summary>
    [Serializable]
    public class Chapter
    {
        [SerializeField] private LocalizedString _title;
        [SerializeField] private LocalizedString _description;
        [SerializeField] private Sprite _chapterImage;
        [SerializeField] private TextAsset _chapterSaveFile;

        public LocalizedString Title => _title;
        public LocalizedString Description => _description;
        public Sprite ChapterImage => _chapterImage;
        public TextAsset ChapterSaveFile => _chapterSaveFile;
    }
}
