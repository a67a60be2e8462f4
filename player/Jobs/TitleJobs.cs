// The title's jobs: the title scene with the saves the game's own saver made first (none, a current one, or one made by
// an older build, which the title treats as expired).
using System.IO;
using UnityEngine;

namespace TalviNex.Player
{
    public static class TitleJobs
    {
        /// <summary>A build older than the oldest save version the game still loads.</summary>
        public const string OldVersion = "2.4.0.0";

        /// <summary>Saves the current session through CurrentGameSessionSaver.SaveSession as a build of <paramref name="version"/>.</summary>
        public static string MakeSave(string version)
        {
            TitleScene.Assets();
            Boot.Start(null, null);
            var current = Application.version;
            Application.version = version;
            var path = SaveJob.SaveSession();
            Application.version = current;
            return path;
        }

        public static int Saved(string[] args, TextReader input, TextWriter output) => Title(TitleScene.Version, input, output);

        public static int Expired(string[] args, TextReader input, TextWriter output) => Title(OldVersion, input, output);

        static int Title(string saveVersion, TextReader input, TextWriter output)
        {
            output.WriteLine($"saved {Path.GetFileName(MakeSave(saveVersion))} as version {saveVersion}");
            TitleScene.Start();
            Program.Play(input, output);
            return 0;
        }
    }
}
