// The debug save keys: with the cheats enabled, F5 quick-saves the session (a "QuickSave_" file) and F9
// loads the newest quick save back; with the cheats off both keys do nothing. F4 (the save list) is compiled out here.
using System.IO;
using System.Linq;
using TalviNex.Cheat;
using TalviNex.Save.Utility;
using TalviNex.Time;
using UnityEngine;

namespace TalviNex.Player
{
    public static class QuickSaveJob
    {
        public static void Setup()
        {
            TitleScene.Assets();
            Boot.Start(null, null);
            Object.FindObjectOfType<GlobalVariableHandler>().gameObject.AddComponent<GlobalVariableSaver>();
            foreach (var file in SaveFileGetter.QuickSaveFiles.ToList()) File.Delete(file);
            CheatController.Enable = false;
            PlayerLoopRunner.RunFrames(1);
        }

        public static void Press(KeyCode key)
        {
            UnityEngine.Input.SetKey(key, true);
            PlayerLoopRunner.RunFrames(1);
            UnityEngine.Input.SetKey(key, false);
            PlayerLoopRunner.RunSeconds(1);
        }

        static object Setup_Get(object target, string field) => TalviNex.Player.Setup.Get(target, field);

        public static int Run(string[] args, TextReader input, TextWriter output)
        {
            Setup();
            TimeManager.SetCurrentTime(new GameDateTime(1000, 2, 3, 14, 0, 0));
            Press(KeyCode.F5);
            output.WriteLine($"cheats off, F5: quick saves {SaveFileGetter.QuickSaveFiles.Count()}");
            CheatController.Enable = true;
            Press(KeyCode.F5);
            output.WriteLine($"cheats on, F5 at {TimeManager.CurrentTime}: quick saves {SaveFileGetter.QuickSaveFiles.Count()} ({Path.GetFileName(SaveFileGetter.QuickSaveFiles.Last()).Split('_')[0]}_...)");
            TimeManager.SetCurrentTime(new GameDateTime(1000, 2, 9, 6, 30, 0));
            CheatController.Enable = false;
            Press(KeyCode.F9);
            output.WriteLine($"cheats off, F9: clock {TimeManager.CurrentTime}");
            CheatController.Enable = true;
            Press(KeyCode.F9);
            PlayerLoopRunner.RunSeconds(2);
            output.WriteLine($"cheats on, F9: clock {TimeManager.CurrentTime}");
            // The F4 save list reads its key only in editor and development builds (#if UNITY_EDITOR || DEVELOPMENT_BUILD);
            // the player is neither, so F4 leaves it closed even with the cheats on.
            var menu = GameplayIngredients.Manager.Get<DebugSaveLoadMenu>();
            Press(KeyCode.F4);
            output.WriteLine($"cheats on, F4: save list open {Setup_Get(menu, "_isOpen")}");
            CheatController.Enable = false;
            return 0;
        }
    }
}
