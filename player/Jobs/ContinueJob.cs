// The title's continue check (ContinueGameChecker) on a fresh data folder: no save, then a save made by
// this build, then one made by an older build (expired: the check finds it, but a request to continue shows the
// checker's expired-save popup instead of proceeding).
using System;
using System.IO;
using TalviNex.Save.Utility;
using UnityEngine;
using UnityEngine.Localization;

namespace TalviNex.Player
{
    public static class ContinueJob
    {
        public static int Run(string[] args, TextReader input, TextWriter output)
        {
            Check("no save", output);
            TitleJobs.MakeSave(TitleScene.Version);
            Check("a save of " + TitleScene.Version, output);
            TitleJobs.MakeSave(TitleJobs.OldVersion);
            Check("the last save of " + TitleJobs.OldVersion, output);
            return 0;
        }

        public static void Check(string saves, TextWriter output)
        {
            TitleScene.Assets();
            Boot.Start(null, null);
            var checker = new GameObject("ContinueGameChecker").AddComponent<ContinueGameChecker>();
            checker.SaveFileExpiredPopup = checker.gameObject.AddComponent<OneButtonPopupHelper>();
            Rows.Set(checker.SaveFileExpiredPopup, "_contentsText", new LocalizedString(TitleScene.Table, "ExpiredSave"));
            var line = saves + ":";
            checker.OnContinuable.AddListener(() => line += " continuable");
            checker.OnDiscontinuable.AddListener(() => line += " discontinuable");
            checker.OnContinueProceed.AddListener(() => line += ", continue proceeds");
            checker.CheckGameIsContinuable();
            PlayerLoopRunner.RunSeconds(1);
            checker.RequestContinueGame();
            PlayerLoopRunner.RunSeconds(1);
            var texts = Program.ScreenTexts();
            output.WriteLine(texts.Length > 0 ? $"{line}; popup: {string.Join(" | ", texts)}" : line);
        }
    }
}
