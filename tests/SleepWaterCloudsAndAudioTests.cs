/*
 * Runs game jobs without a window and checks what they print, covering locale choice, the camera
 * rig, sleep and forced sleep, fades, zone audio, the save list and water clouds. Most tests hand
 * a job name to Jobs.Run with empty input, require exit code 0 and search the captured report for
 * exact fragments. The others build objects through a job class's static helpers (Setup, Bed,
 * Near, Lake) and then advance time themselves with PlayerLoopRunner. Several fragments end
 * mid-number, such as "08:" or "06:3", so the test still passes when a few seconds of game time
 * pass while the job runs.
 */
using System.IO;
using TalviNex.Player;
using Xunit;

namespace TalviNex.Tests
{
    public class SleepWaterCloudsAndAudioTests
    {
        /// <summary>
        /// Feeds the job an empty reader, so it runs its built-in script and asks for no input. Any
        /// exit code other than 0 fails the test before any text is checked. Carriage returns are
        /// kept here, so fragments containing \n only match if the job writes bare newlines.
        /// </summary>
        static string Run(string job, params string[] args)
        {
            var output = new StringWriter();
            Assert.Equal(0, Jobs.Run(job, args, new StringReader(""), output));
            return output.ToString();
        }

        [Fact]
        public void TheSavedLanguageThenTheSystemOnePicksTheLocaleAndSetLocaleSwitchesTextAndDialogue()
        {
            var text = Run("locale");
            // The saved language wins at start. The jump from size 24 with auto False to auto True
            // with a range of 18-26 after switching to Korean shows that each locale brings its
            // own text settings.
            Assert.Contains("at start (saved 'ja'): locale ja, dialogue ja; text size 24 auto False", text);
            Assert.Contains("SetLocale(\"ko\"): locale ko, dialogue ko; text size 24 auto True (18-26), colour RGBA(0.000, 0.000, 0.000, 1.000)", text);
            // An unavailable locale falls back to English, not to the Korean that was current, and
            // takes English's size of 30.
            Assert.Contains("SetLocale(\"fr\"), not available: locale en, dialogue en; text size 30", text);
            Assert.Contains("nothing saved, system language Korean: locale ko, dialogue ko", text);
            Assert.Contains("alignment Center, font Font_en (FontMaterial_en)", text);
            Assert.Contains("alignment TopLeft, font Font_ko (FontMaterial_ko)", text);
        }

        [Fact]
        public void TheCameraRigFollowsResolutionCutsToThePlayerOnEntryAndPlaysSequences()
        {
            var text = Run("camera");
            Assert.Contains("resolution 1280x576 (reference 320x180); UI camera rect (x:0.00, y:0.10, width:1.00, height:0.80)", text);
            // A look-ahead time of 0 on entry makes the camera cut straight to the player. The
            // next fragment shows look-ahead back at 0.5 one second later.
            Assert.Contains("player entered Forest: follow camera at (30.00, 12.00, 0.00), look-ahead time 0\n", text);
            Assert.Contains("a second later: look-ahead time 0.5, smoothing 10\n", text);
            Assert.Contains("sequence begins; step Bridge begins (priority 20); step Bridge ends; step Tower begins (priority 20); step Tower ends; sequence ends\n", text);
            // No "step Bridge ends" follows the cancel, and the empty list after "still active"
            // means no sequence camera is left running.
            Assert.Contains("cancelled in the first step: sequence begins; step Bridge begins (priority 20); sequence cancelled; cameras still active \n", text);
            Assert.Contains("cancelled during the warm-up: events 0, blends forced to cuts False, cameras still active \n", text);
            // Playing while running cancels the current run partway through, after Tower has
            // begun, and restarts from the first step, Bridge.
            Assert.Contains("played again while running: sequence begins; step Bridge begins (priority 20); step Bridge ends; step Tower begins (priority 20); sequence cancelled; sequence begins; step Bridge begins (priority 20); step Bridge ends; step Tower begins (priority 20); step Tower ends; sequence ends\n", text);
        }

        [Fact]
        public void SleepPassesTimeSavesAsleepAndALoadedSleepingSaveWakesUpKeepingTheStopFlag()
        {
            var text = Run("sleep");
            // 23:30 plus 8 h 30 is 32:00, which is 08:00 on the following day, the 8th.
            Assert.Contains("slept at 23:30 for 8 h 30: now 1000/3/8 08:", text);
            Assert.Contains("ForceSleep False; sleeping flag saved False\n", text);
            // The save made on sleeping is written as JSON and tagged with its trigger. The gold
            // entry is checked to show that inventory values go into it.
            Assert.Contains("\"SaveTrigger\":\"ManualSleep\"", text);
            Assert.Contains("{\"Type\":\"Gold\",\"Value\":120}", text);
            Assert.Contains("OnSleeping\nOnAwake\n", text);
            // Loading a save made while asleep raises OnAwake and leaves the player awake, but it
            // keeps the stop flag and writes it back when saving again.
            Assert.Contains("loaded a save made asleep: OnAwake; sleep stopped True, saved again as stopped True, asleep False\n", text);
            // Forced sleep starting at 23:00 ends at 02:00 on the next day.
            Assert.Contains("forced sleep time from 23:00: 1000/3/9 02:00:00", text);
        }

        [Fact]
        public void TheBedOffersSleepUntilEightAndAYesSleepsThereWithFatigueFullByTheBed()
        {
            // Bed returns the report lines in order. The second argument answers the offer: false
            // is "no".
            var early = SleepJob.Bed(new TalviNex.Time.GameDateTime(1000, 3, 9, 6, 30, 0), false);
            Assert.Equal("06:30, the bed: Sleep until 08:00?", early[0]);
            // After "no" the clock keeps running, so three seconds later it still reads 06:3x.
            Assert.StartsWith("no, 3 s: clock 1000/3/9 06:3", early[1]);
            // After 23:30 the offer names tomorrow. "Yes" jumps to 08:00 on the 10th with fatigue
            // full, and the last line puts the player at (4, 2).
            var late = SleepJob.Bed(new TalviNex.Time.GameDateTime(1000, 3, 9, 23, 30, 0), true);
            Assert.Equal(new[] { "23:30, the bed: Sleep until 08:00 tomorrow?", "wake-up event: clock 1000/3/10 08:00:00, fatigue 100/100" }, System.Linq.Enumerable.Take(late, 2));
            Assert.EndsWith("fatigue 100/100, player at (4.00, 2.00, 0.00)", late[2]);
        }

        [Fact]
        public void AFadeCutOffByHidingItsObjectLetsTheNextFadeRun()
        {
            SleepJob.Setup();
            var go = new UnityEngine.GameObject("Fader");
            // Sets a 0.1 s start delay, a 0.1 s end delay and a 0.2 s wait on the helper's private
            // fields.
            var fade = UIJobs.Add<FadeInOutHelper>(go, "_startDelay", 0.1f, "_endDelay", 0.1f, "_waitTime", 0.2f);
            var fadedOut = 0;
            ((UnityEngine.Events.UnityEvent)Setup.Get(fade, "_onFadeOut")).AddListener(() => fadedOut++);
            fade.Fade();
            // Hiding the object 0.05 s in, still inside the start delay, cuts the first fade off.
            // The second Fade must then run all the way, and a count of exactly 1 shows that only
            // one fade-out fired.
            UnityEngine.PlayerLoopRunner.RunSeconds(0.05f);
            go.SetActive(false);
            go.SetActive(true);
            fade.Fade();
            UnityEngine.PlayerLoopRunner.RunSeconds(3f);
            Assert.Equal(1, fadedOut);
        }

        [Fact]
        public void ZoneMusicFollowsTheLetterTimeUntilLuaHoldsItAndPrioritySoundsCutInOnlyOverLowerOnes()
        {
            var text = Run("audio");
            Assert.Contains("entered Village at 10:00: music Village_Day, ambience Birds\n", text);
            Assert.Contains("18:30: music Village_Night, ambience Crickets\n", text);
            // A Lua PlayMusic holds the track through the 07:00 change, while ambience keeps
            // following the time of day. StopMusic then returns music to the zone's daytime track.
            Assert.Contains("Lua PlayMusic(\"Festival\"), then 07:00: music Festival, ambience Birds\n", text);
            Assert.Contains("Lua StopMusic(): music Village_Day, ambience Birds\n", text);
            // Only the Alarm is left playing, so the Chime that came after it did not cut in.
            Assert.Contains("Chime, Chime, Alarm, Chime by priority: playing Birds, Village_Day, Alarm\n", text);
            Assert.Contains("the shrine area's player plays: music Shrine, ambience Wind\nit stops them: music Village_Day, ambience Birds\n", text);
            Assert.Contains("cutscene at 1.0 s: Thunder on Player, pitch 1.5", text);
        }

        [Fact]
        public void AnAreaAmbienceStoppedForARelayPlaysAgainWhenTheAreaAsksForItAgain()
        {
            AudioJob.Setup();
            var area = new UnityEngine.GameObject("RelayArea").AddComponent<TalviNex.AudioControl.GlobalAudioPlayer>();
            area.AmbienceSoundName = "Wind";
            // With the zone ambience kept from returning after a stop, the only way back to Wind
            // is this area asking again.
            area.PlayZoneAmbienceSoundAfterStop = false;
            area.PlayAmbienceSound();
            UnityEngine.PlayerLoopRunner.RunSeconds(1);
            area.StopAmbienceSound();
            area.PlayAmbienceSound();
            UnityEngine.PlayerLoopRunner.RunSeconds(1);
            Assert.Equal("Wind", global::AudioController.GetCurrentAmbienceSound()?.audioID);
        }

        [Fact]
        public void TheSaveListMakesASlotPerFileAndSubmittingOneClosesTheListAndLoadsIt()
        {
            var text = Run("savelist");
            // The save list only shows slots for files the game recognises as its own. The first
            // slot is selected once the UI action map is active.
            Assert.Contains("the last two one of ours, one of ours, action map UI, first selected True\n", text);
            Assert.Contains("cancel: opened False, slots left 0, action map Gameplay\n", text);
            Assert.Contains("down to the last slot: selected True\n", text);
            // Submitting a slot closes the list, gives Gameplay input back and loads that file's
            // clock.
            Assert.Contains("submit on True: opened False, action map Gameplay, loaded time 1000/4/2 15:30:0", text);
        }

        [Fact]
        public void AWaterCloudSinksWhenBoardedAndRoamsAgainOnlyOnceItHasRisenNearTheSurface()
        {
            var text = Run("watercloud");
            // After boarding, the cloud is still sinking and frozen at depth -2 when 2.5 s have
            // passed. By 6.5 s it has sunk.
            Assert.Contains("boarded, 2.5 s: Sinking (depth -2.00, frozen True)\n6.5 s: Sank", text);
            Assert.Contains("left, 3 frames: Rising", text);
            Assert.Contains("0.3 s: Roaming", text);
            // After rising, the cloud roams and then idles. A push also returns it to Idle.
            Assert.Contains("states Roaming > Idle > Sinking > Sank > Rising > Roaming > Idle > Pushed > Idle\n", text);
        }

        [Fact]
        public void AForcedSleepStopsTimeForTheDummyThenWakesEllieAtTheWitchHouse()
        {
            var text = Run("forcesleep");
            Assert.Contains("up at 2 a.m.: UI open [Note], HUD shown True, notifications on screen ['Bag is full' 1]\n", text);
            // Falling asleep stops time and swaps Ellie for the dummy. It also empties the open UI
            // list, hides the HUD and clears the notifications on screen.
            Assert.Contains("falling asleep: time scale 0, dummy shown, Ellie at (-3.00, 1.00, 0.00); UI open [], HUD shown False, notifications on screen []\n", text);
            Assert.Contains("time scale 1, dummy none, Ellie at (12.00, 4.00, 0.00), ForceSleep True;", text);
            // The 'Bag is full' notification, cleared when sleep began, appears only once in the
            // list of notifications ever shown.
            Assert.EndsWith("OnSleeping, OnAwake\n4 s later: notifications ever shown [Bag is full]\n", text);
        }

        [Fact]
        public void KnockedCloudsWearOutTearAndTheirSectionSpawnsAnotherFarFromThePlayer()
        {
            var text = Run("waterwear");
            // Spots within 10 of Ellie at x0 are skipped when the lake is filled.
            Assert.Contains("lake filled (Ellie at x0, spots within 10 left alone): near 2 [x20:4 x20:4], far 1\n", text);
            // After four knocks the first cloud reads 0. The fifth tears it and its section spawns
            // a replacement reading 4, while the near and far totals stay 2 and 1.
            Assert.Contains("knock 4: near 2 [x20:0 x20:4], far 1\nknock 5, torn and faded: near 2 [x20:4 x20:4], far 1", text);
        }

        [Fact]
        public void ACloudIgnoresThePlayersKnocksAndKnocksWithinASecondOfTheLastWear()
        {
            WaterWearJob.Setup();
            var cloud = WaterWearJob.Near.GetComponentInChildren<WaterPlatformDurability>();
            // The Player's knock is ignored and the first Rock wears the cloud. The second Rock
            // lands within a second of that wear, so the cloud ends at 3 rather than 2.
            foreach (var by in new[] { "Player", "Rock", "Rock" })
            {
                // The hand-made Collision2D only carries a collider, so an object without one gets
                // a BoxCollider2D added.
                var collider = UnityEngine.GameObject.Find(by).GetComponent<UnityEngine.Collider2D>() ?? UnityEngine.GameObject.Find(by).AddComponent<UnityEngine.BoxCollider2D>();
                cloud.OnCollisionEnter2D(new UnityEngine.Collision2D { collider = collider });
            }
            Assert.Equal("near 2 [x20:3 x20:4], far 1", WaterWearJob.Lake());
        }
    }
}
