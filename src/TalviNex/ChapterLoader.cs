using GameplayIngredients;

namespace TalviNex
{
    /// <summary>
    /// Starts a chapter by loading the save it ships with, the same way a save file is loaded.
    /// </summary>
    public static class ChapterLoader
    {
        public static void Load(Chapter chapter)
        {
            if (chapter == null || chapter.ChapterSaveFile == null)
                return;

            Manager.Get<SavedGameLoader>().LoadGame(out _, new SavedDataSource(chapter.ChapterSaveFile.bytes),
                GameInputManager.ActivatePlayerInput);
        }
    }
}
