// Zone music and ambience by time of day. The controller plays the music and ambience the zone's audio
// profile gives the current letter time when the player enters the zone and on each clock tick; a Lua PlayMusic holds
// the zone music off until StopMusic hands it back, as an event area's global audio player does with its music and
// ambience. A priority player lets a sound cut in only over a lower priority. A cutscene's audio track plays its clip's
// sound when it starts (at 1 s), at its 1.5x speed, following the player.
using System.IO;
using System.Linq;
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
            // Registers a builder for Village so the transition in Run has a scene by that name to
            // load.
            UnityEngine.SceneManagement.SceneManager.RegisterSceneBuilder("Village", _ => { });
            Boot.Start("Title", _ => { });
            // Day covers 06:00–18:00 and Night 18:00–06:00. Their keys must match the audio
            // dictionary keys on the next line: 10:00 falls in Day (Village_Day, Birds) and 18:30
            // falls in Night (Village_Night, Crickets).
            var times = Rows.Asset<LetterTimeSet>("VillageTimes", "_letterTimes", new object[] { new LetterTime("Day", 6, 0, 18, 0), new LetterTime("Night", 18, 0, 6, 0) });
            var audios = new StringGlobalAudioDictionary { ["Day"] = new GlobalAudio("Village_Day", "Birds"), ["Night"] = new GlobalAudio("Village_Night", "Crickets") };
            var sunny = Rows.Asset<LetterTimeDefinedGlobalAudios>("VillageSunny", "_letterTimeSet", times, "_globalAudios", audios);
            // The zone's only set of time-defined audios is stored under the key Sunny.
            var zone = Rows.Asset<ZoneGlobalAudio>("VillageAudio", "_letterTimeDefinedGlobalAudiosSet", new StringLetterTimeDefinedGlobalAudiosDictionary { ["Sunny"] = sunny });
            var go = new GameObject("GlobalAudio");
            go.SetActive(false);
            // The controller's key Village must match the scene the transition enters, or no
            // profile is found for it.
            UIJobs.Add<GlobalAudioController>(go, "_zoneGlobalAudios", new StringZoneGlobalAudioDictionary { ["Village"] = zone });
            go.SetActive(true);
            // Kept across scene loads so the controller still exists after the transition to
            // Village.
            Object.DontDestroyOnLoad(go);
            Player = TalviNex.Player.Setup.Player("Player");
            var priority = new GameObject("Bell");
            priority.SetActive(false);
            var player = priority.AddComponent<LocationalAudioPlayer>();
            // The priority asset maps Chime to 1 and Alarm to 5. Each entry is a nested Entry row
            // built by Entry.
            Priority = UIJobs.Add<PriorityAudioPlayer>(priority, "_locationalAudioPlayer", player, "_priorityAsset",
                Rows.Asset<StringToIntAsset>("BellPriorities", "_entries", new object[] { Entry("Chime", 1), Entry("Alarm", 5) }));
            priority.SetActive(true);
            // Every Lua function found is registered with Lua, which is how PlayMusic and
            // StopMusic can be run through Lua.Run later.
            foreach (var (key, _, method) in LuaUtility.FindAllLuaFunction(false)) Lua.RegisterFunction(key, null, method);
        }

        /// <summary>
        /// Builds one StringToIntAsset.Entry, a nested type looked up by name, with its Key and
        /// Value set.
        /// </summary>
        static object Entry(string key, int value) => Rows.Make(Rows.Nested(typeof(StringToIntAsset), "Entry"), "Key", key, "Value", value);

        /// <summary>
        /// When there is no current music or ambience the null-conditional yields null, which
        /// prints as none.
        /// </summary>
        static string Playing() => $"music {AudioController.GetCurrentMusic()?.audioID ?? "none"}, ambience {AudioController.GetCurrentAmbienceSound()?.audioID ?? "none"}";

        public static int Run(string[] args, TextReader input, TextWriter output)
        {
            Setup();
            // 10:00 lies inside Day's window, so entering the zone should pick Day's pair.
            TimeManager.SetCurrentTime(new GameDateTime(1000, 3, 7, 10, 0, 0));
            Manager.Get<GameLevelTransistor>().StartTransition(new GameLevelTransitionData(new[] { "Village" }, "Village", Player, Vector3.zero, false), out _);
            // Three seconds of frames let the transition finish and the zone audio start before it
            // is read.
            PlayerLoopRunner.RunSeconds(3);
            output.WriteLine($"entered Village at 10:00: {Playing()}");
            // 18:30 is past Day's 18:00 end, so the clock tick moves the controller to Night's
            // entry.
            TimeManager.SetCurrentTime(new GameDateTime(1000, 3, 7, 18, 30, 0));
            PlayerLoopRunner.RunSeconds(3);
            output.WriteLine($"18:30: {Playing()}");
            // Festival is started from Lua before the clock jumps to 07:00 on the next day, which
            // is a Day time again.
            Lua.Run("PlayMusic(\"Festival\")");
            TimeManager.SetCurrentTime(new GameDateTime(1000, 3, 8, 7, 0, 0));
            PlayerLoopRunner.RunSeconds(3);
            output.WriteLine($"Lua PlayMusic(\"Festival\"), then 07:00: {Playing()}");
            Lua.Run("StopMusic()");
            PlayerLoopRunner.RunSeconds(3);
            output.WriteLine($"Lua StopMusic(): {Playing()}");

            // Chime twice at priority 1, then Alarm at 5, then Chime again below the Alarm's
            // priority. The printed list of playing IDs shows which of these calls took effect.
            Priority.PlayGlobalByPriority("Chime");
            Priority.PlayGlobalByPriority("Chime");
            Priority.PlayGlobalByPriority("Alarm");
            Priority.PlayGlobalByPriority("Chime");
            output.WriteLine($"Chime, Chime, Alarm, Chime by priority: playing {string.Join(", ", System.Linq.Enumerable.Select(AudioController.GetPlayingAudioObjects(), a => a.audioID))}");

            // A GlobalAudioPlayer on a new object, with its music and ambience names set in code.
            // PlayMusic and PlayAmbienceSound play those names.
            var area = new GameObject("ShrineArea").AddComponent<GlobalAudioPlayer>();
            area.MusicName = "Shrine";
            area.AmbienceSoundName = "Wind";
            area.PlayMusic();
            area.PlayAmbienceSound();
            PlayerLoopRunner.RunSeconds(1);
            output.WriteLine($"the shrine area's player plays: {Playing()}");
            area.StopMusic();
            area.StopAmbienceSound();
            PlayerLoopRunner.RunSeconds(1);
            output.WriteLine($"it stops them: {Playing()}");

            var timeline = ScriptableObject.CreateInstance<UnityEngine.Timeline.TimelineAsset>();
            var clip = timeline.CreateTrack<AudioControlTrack>("Sounds").CreateClip<AudioControlClip>();
            // The clip starts 1 s into the timeline, lasts 2 s, begins 0.5 s into its source and
            // runs at 1.5x. The printed pitch shows whether that speed reached the audio source.
            clip.start = 1;
            clip.duration = 2;
            clip.clipIn = 0.5;
            clip.timeScale = 1.5;
            // Template is the sound setup the clip carries. Its AudioID picks Thunder, and it
            // fades out over 0.5 s.
            var sound = ((AudioControlClip)clip.asset).Template;
            sound.AudioID = "Thunder";
            sound.UseFadeOutEffect = true;
            sound.FadeOutTime = 0.5f;
            var director = new GameObject("Cutscene").AddComponent<UnityEngine.Playables.PlayableDirector>();
            // With None the director stops at the end instead of holding or looping.
            director.extrapolationMode = UnityEngine.Playables.DirectorWrapMode.None;
            director.playableAsset = timeline;
            director.Play();
            // Waits at most 300 frames for a Thunder object. The director's time printed next
            // shows when that happened relative to the clip's 1 s start.
            PlayerLoopRunner.RunUntil(() => AudioController.GetPlayingAudioObjects("Thunder").Count > 0, 300);
            var thunder = AudioController.GetPlayingAudioObjects("Thunder").FirstOrDefault();
            // The Unity bool test is false when nothing played, giving "no Thunder". A Thunder
            // object without a parent prints none.
            output.WriteLine($"cutscene at {director.time:0.0} s: " + (thunder ? $"Thunder on {thunder.transform.parent?.name ?? "none"}, pitch {thunder.primaryAudioSource.pitch}" : "no Thunder"));
            return 0;
        }
    }
}
