using UnityEngine;

namespace TalviNex
{
    /// <summary>
    /// The mouse cursor is hidden and locked during play (the game is played with keys or a pad); debug tools
    /// show it while they are open.
    /// </summary>
    public static class CursorController
    {
        public static void ShowCursor()
        {
            Cursor.visible = true;
            Cursor.lockState = CursorLockMode.None;
        }

        public static void HideCursor()
        {
            Cursor.visible = false;
            Cursor.lockState = CursorLockMode.Locked;
        }
    }
}
