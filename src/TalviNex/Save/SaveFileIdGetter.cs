using System;

namespace TalviNex.Save
{
    /// <summary>
    /// The id of the save file being written, shared by its history entry and its in-game logs.
    /// </summary>
    public static class SaveFileIdGetter
    {
        public static string CurrentFileID { get; private set; }

        public static void AssignNewSaveFileID()
        {
            CurrentFileID = Guid.NewGuid().ToString("N");
        }
    }
}
