// Job J8 (008): zone music and ambience by time of day. The controller plays the music and ambience the zone's audio
// profile gives the current letter time when the player enters the zone and on each clock tick; a Lua PlayMusic holds
// the zone music off until StopMusic hands it back. A priority player lets a sound cut in only over a lower priority.
using System.IO;
using ClockStone;
using GameplayIngredients;
using PixelCrushers.DialogueSystem;
using TalviNex.AudioControl;
using TalviNex.Core.DataAsset;
using TalviNex.Time;
using UnityEngine;

namespace TalviNex.Player
{
    public static class AudioJob
    {
        public static GameObject Player;
        public static PriorityAudioPlayer Priority;

        public static void Setup()
        {
            UnityEngine.SceneManagement.SceneManager.RegisterSceneBuilder("Village", _ => { });
            Boot.Start("Title", _ => { });
            var times = Rows.Asset<LetterTimeSet>("VillageTimes", "_letterTimes", new object[] { new LetterTime("Day", 6, 0, 18, 0), new LetterTime("Night", 18, 0, 6, 0) });
            var audios = new StringGlobalAudioDictionary { ["Day"] = new GlobalAudio("Village_Day", "Birds"), ["Night"] = new GlobalAudio("Village_Night", "Crickets") };
            var sunny = Rows.Asset<LetterTimeDefinedGlobalAudios>("VillageSunny", "_letterTimeSet", times, "_globalAudios", audios);
            var zone = Rows.Asset<ZoneGlobalAudio>("VillageAudio", "_letterTimeDefinedGlobalAudiosSet", new StringLetterTimeDefinedGlobalAudiosDictionary { ["Sunny"] = sunny }, "_currentKey", "Sunny");
            var go = new GameObject("GlobalAudio");
            go.SetActive(false);
            UIJobs.Add<GlobalAudioController>(go, "_zoneGlobalAudios", new StringZoneGlobalAudioDictionary { ["Village"] = zone });
            go.SetActive(true);
            Object.DontDestroyOnLoad(go);
            Player = TalviNex.Player.Setup.Player("Player");
            var priority = new GameObject("Bell");
            priority.SetActive(false);
            var player = priority.AddComponent<LocationalAudioPlayer>();
            Priority = UIJobs.Add<PriorityAudioPlayer>(priority, "_locationalAudioPlayer", player, "_priorityAsset",
                Rows.Asset<StringToIntAsset>("BellPriorities", "_entries", new object[] { Entry("Chime", 1), Entry("Alarm", 5) }));
            priority.SetActive(true);
            foreach (var (key, _, method) in LuaUtility.FindAllLuaFunction(false)) Lua.RegisterFunction(key, null, method);
        }

        static object Entry(string key, int value) => Rows.Make(Rows.Nested(typeof(StringToIntAsset), "Entry"), "Key", key, "Value", value);

        static string Playing() => $"music {AudioController.GetCurrentMusic()?.audioID ?? "none"}, ambience {AudioController.GetCurrentAmbienceSound()?.audioID ?? "none"}";

        public static int Run(string[] args, TextReader input, TextWriter output)
        {
            Setup();
            TimeManager.SetCurrentTime(new GameDateTime(1000, 3, 7, 10, 0, 0));
            Manager.Get<GameLevelTransistor>().StartTransition(new GameLevelTransitionData(new[] { "Village" }, "Village", Player, Vector3.zero, false), out _);
            PlayerLoopRunner.RunSeconds(3);
            output.WriteLine($"entered Village at 10:00: {Playing()}");
            TimeManager.SetCurrentTime(new GameDateTime(1000, 3, 7, 18, 30, 0));
            PlayerLoopRunner.RunSeconds(3);
            output.WriteLine($"18:30: {Playing()}");
            Lua.Run("PlayMusic(\"Festival\")");
            TimeManager.SetCurrentTime(new GameDateTime(1000, 3, 8, 7, 0, 0));
            PlayerLoopRunner.RunSeconds(3);
            output.WriteLine($"Lua PlayMusic(\"Festival\"), then 07:00: {Playing()}");
            Lua.Run("StopMusic()");
            PlayerLoopRunner.RunSeconds(3);
            output.WriteLine($"Lua StopMusic(): {Playing()}");

            Priority.PlayGlobalByPriority("Chime");
            Priority.PlayGlobalByPriority("Chime");
            Priority.PlayGlobalByPriority("Alarm");
            Priority.PlayGlobalByPriority("Chime");
            output.WriteLine($"Chime, Chime, Alarm, Chime by priority: playing {string.Join(", ", System.Linq.Enumerable.Select(AudioController.GetPlayingAudioObjects(), a => a.audioID))}");
            return 0;
        }
    }
}
