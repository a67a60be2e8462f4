// The game clock (LetterTime, TimeManager): the TimeIncreaser made at boot runs a game minute a real second (pausing it
// is the pause job's), and the letter-time slot follows the clock. The quill job's cooldown reads it: a creature drawn
// is not drawable again for 5 game hours, and the cooldowns are saved as System_QuillCoolTime.
using System.IO;
using TalviNex.Time;
using UnityEngine;

namespace TalviNex.Player
{
    public static class ClockJob
    {
        public static QuillCoolTimeController Quill;

        public static void Setup()
        {
            Boot.Start(null, null);
            Prepare();
        }

        /// <summary>The letter times and the quill's cooldown controller, on a booted game.</summary>
        public static void Prepare()
        {
            Resources.Unregister("LetterTimeSet");
            Resources.Register("LetterTimeSet", Rows.Asset<LetterTimeSet>("LetterTimeSet", "_letterTimes", new object[] {
                new LetterTime("Dawn", 4, 0, 6, 0), new LetterTime("Day", 6, 0, 18, 0), new LetterTime("Evening", 18, 0, 21, 0), new LetterTime("Night", 21, 0, 4, 0) }));
            Rows.Set(typeof(TimeManager), "_letterTimeSet", null);
            NewQuill();
        }

        public static void NewQuill()
        {
            var go = new GameObject("Quill");
            Quill = go.AddComponent<QuillCoolTimeController>();
            Rows.Set(go.AddComponent<QuillCoolTimeSaver>(), "_quillCoolTimeController", Quill);
        }

        public static string Clock() => $"{TimeManager.CurrentTime} ({TimeManager.CurrentLetterTime?.Id})";

        public static string Cooldown(string id) =>
            Quill.CheckCreatureDrawable(id, out var remain) ? $"{id} drawable" : $"{id} drawable again in {remain.Value.TotalMinutes} min";

        public static int Run(string[] args, TextReader input, TextWriter output)
        {
            Setup();
            int changes = 0;
            TimeManager.OnTimeChanged += () => changes++;
            TimeManager.SetCurrentTime(new GameDateTime(1000, 3, 7, 3, 58, 0));
            output.WriteLine("set: " + Clock());
            PlayerLoopRunner.RunSeconds(3);
            output.WriteLine($"after 3 s: {Clock()}, {changes} minute changes");

            Quill.StartCheckQuillCoolTime("Butterfly");
            output.WriteLine($"drawn Butterfly at {Clock()}: {Cooldown("Butterfly")}; {Cooldown("Beetle")}");
            TimeManager.SetCurrentHourAndMinute(7, 0);
            output.WriteLine($"{Clock()}: {Cooldown("Butterfly")}");
            Quill.GetComponent<QuillCoolTimeSaver>().Save();
            Object.Destroy(Quill.gameObject);
            NewQuill();
            output.WriteLine($"new controller: {Cooldown("Butterfly")}");
            Object.Destroy(Quill.gameObject);
            NewQuill();
            Quill.GetComponent<QuillCoolTimeSaver>().Load();
            output.WriteLine($"loaded: {Cooldown("Butterfly")}");
            TimeManager.SetCurrentHourAndMinute(9, 30);
            output.WriteLine($"{Clock()}: {Cooldown("Butterfly")}");
            return 0;
        }
    }
}
