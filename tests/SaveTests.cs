/*
 * Checks that sessions save, load and migrate, and the order in which savers run. It also checks
 * several systems whose jobs print their state: teleports, screen settings, rebinding, static
 * variables, sprite masks and spawning. Tests that hook a shared manager remove their handlers
 * before asserting.
 */
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using TalviNex.Player;
using TalviNex.Save;
using UnityEngine;
using Xunit;

namespace TalviNex.Tests
{
    public class SaveTests
    {
        /// <summary>
        /// xUnit makes a new instance for each test, so each test gets its own empty data folder
        /// under the temp path and saved files never carry over.
        /// </summary>
        public SaveTests() => System.Environment.SetEnvironmentVariable("TALVINEX_DATA",
            Path.Combine(Path.GetTempPath(), "TalviNexTests", System.Guid.NewGuid().ToString("N")));

        [Fact]
        public void ABlackboardKeepsItsDollarVariablesListsAndStringsThroughASave()
        {
            var output = new StringWriter();
            Assert.Equal(0, Jobs.Run("blackboardsave", new string[0], new StringReader(""), output));
            // The level is built anew on load, so the dollar variables, the bool list and the
            // string can only come from the save.
            Assert.Contains("the save loaded (the level built anew): $Visits 3, $Buckets [True, False], $Name Dry well, Mood 7", output.ToString());
        }

        [Fact]
        public void ALoadRunsTheWorkOfEveryHandlerOfItsStartEvents()
        {
            TitleScene.Assets();
            GlobalVariablesJob.Setup();
            // Each event gets the same handler twice. A count of 4 shows that every entry of both
            // invocation lists ran. The handlers are removed before the asserts, so a failed
            // assert leaves no handler on the shared loader.
            var path = SaveJob.SaveSession();
            var ran = 0;
            IEnumerator Mark(SavedDataSource source) { ran++; yield break; }
            var loader = GameplayIngredients.Manager.Get<SavedGameLoader>();
            loader.OnBeforeLoadingStart += Mark;
            loader.OnBeforeLoadingStart += Mark;
            loader.OnLoadingStart += Mark;
            loader.OnLoadingStart += Mark;
            var loaded = SaveJob.Load(path);
            loader.OnBeforeLoadingStart -= Mark;
            loader.OnBeforeLoadingStart -= Mark;
            loader.OnLoadingStart -= Mark;
            loader.OnLoadingStart -= Mark;
            Assert.True(loaded);
            Assert.Equal(4, ran);
        }

        [Fact]
        public void ASavedSessionOfAnOlderBuildLoadsBackWhatWasSavedThroughEveryMigrationStep()
        {
            var output = new StringWriter();
            // The argument makes the session look saved by 4.10.0.0. The first line is compared
            // only up to the minute, and the tail must list every later migration in order, ending
            // with the variables read back.
            Assert.Equal(0, Jobs.Run("save", new[] { "4.10.0.0" }, new StringReader(""), output));
            var lines = output.ToString().Split('\n').Select(l => l.TrimEnd()).Where(l => l.Length > 0).ToArray();
            Assert.StartsWith("saved 1000/3/7 21:00:00 as version 4.10.0.0; loaded back 1000/3/7 21:00:", lines[0]);
            Assert.Equal("migration to 4.12.0.0", lines[1].Split(':')[0]);
            Assert.Contains("migration to 4.17.0.0: Player_Inventory", lines);
            Assert.Equal(new[] { "migration to 4.23.0.0: Player_Dialogue", "migration to 4.25.0.0: nothing changed", "migration to 4.26.0.0: nothing changed",
                "migration to 4.28.0.0: nothing changed", "migration to 4.29.0.0: nothing changed", "variables after load: $0001 True, $0002 42, $0003 Rain" }, lines.TakeLast(6));
        }

        [Fact]
        public void SaversRunByPriorityThenByOrder()
        {
            TitleScene.Assets();
            Boot.Start(null, null);
            var runs = new List<string>();
            IEnumerator Record(string name) { runs.Add(name); yield break; }
            // The operations are registered out of order. They must run by priority first
            // (VeryHigh, then High, then Low) and by number within a priority. So High 1 runs
            // before High 2 even though it was registered later.
            var operations = new[] { ("Low 1", 1, OrderableOperation.Priority.Low), ("High 2", 2, OrderableOperation.Priority.High),
                    ("VeryHigh 9", 9, OrderableOperation.Priority.VeryHigh), ("High 1", 1, OrderableOperation.Priority.High) }
                .Select(o => new OrderableOperation(() => Record(o.Item1), o.Item2, o.Item3)).ToArray();
            foreach (var o in operations) SaveOperationHandler.RegisterOperationToEvent(o, o);
            var done = false;
            // The save runs as a coroutine on the session saver, and the player loop is stepped
            // until the coroutine sets done.
            IEnumerator Save() { yield return SaveFacade.Save(Path.Combine(Application.persistentDataPath, "order.save")); done = true; }
            GameplayIngredients.Manager.Get<CurrentGameSessionSaver>().StartCoroutine(Save());
            PlayerLoopRunner.RunUntil(() => done);
            foreach (var o in operations) SaveOperationHandler.UnregisterOperationToEvent(o, o);
            Assert.Equal(new[] { "VeryHigh 9", "High 1", "High 2", "Low 1" }, runs);
        }

        [Fact]
        public void TeleportsToMarkersAndPositionsWithinAndAcrossScenes()
        {
            // An unknown marker leaves Mira where she was and returns none. Across scenes Mira
            // ends under Forest/Environment at z 0, though the returned position has z 5. Ellie
            // goes under Forest and keeps z 5.
            var lines = TeleportJob.Run(TeleportJob.Setup());
            Assert.Equal(new[]
            {
                "to Well: Mira in Village at (3.00, 4.00, 0.00) (returned (3.00, 4.00, 0.00))",
                "to Forest's ForestGate: Mira in Forest/Environment at (10.00, -2.00, 0.00) (returned (10.00, -2.00, 5.00))",
                "to (1, 1) in Village: Mira in Village at (1.00, 1.00, 0.00) (returned (1.00, 1.00, 0.00))",
                "to Nowhere: Mira in Village at (1.00, 1.00, 0.00) (returned none)",
                "Ellie to Forest's ForestGate: Ellie in Forest at (10.00, -2.00, 5.00)",
            }, lines);
        }

        [Fact]
        public void ScreenSettingsAreKeptAndAppliedAtTheNextStart()
        {
            // The second line is a change that was made but not saved, so the next start still
            // uses 1280x720 windowed.
            var lines = ScreenSettingsJob.Run(1280, 720);
            Assert.Equal("next start: 1280x720 Windowed, brightness 0.25, stretch 1, vsync 0, 60 fps, gamma 0.25", lines.Last());
            Assert.StartsWith("changed, not saved: 1600x900 ExclusiveFullScreen", lines[1]);
        }

        [Fact]
        public void TheScreenSettingsPanelTakesThePlayersKeysRowByRowAndWraps()
        {
            var output = new StringWriter();
            // After the panel opens, each key adds one line, so index n is the state after the nth
            // key. Right from 1920x1080 gives 1280x720 and left gives it back. ScreenMode steps
            // from Borderless to Windowed to Full screen. Scaling goes from Stretch to Keep 16:9,
            // which sets stretch 0.
            Assert.Equal(0, Jobs.Run("screensettings", new string[0], new StringReader("right\ndown\nright\nright\ndown\nleft\nup\nup\nleft\n"), output));
            var lines = output.ToString().Split('\n').SkipWhile(l => !l.StartsWith("panel opened")).Select(l => l.TrimEnd()).ToArray();
            Assert.StartsWith("panel opened: > Resolution 1920 x 1080 The size of the game's window | ScreenMode Borderless How the game fills the screen | Scaling Stretch", lines[0]);
            Assert.StartsWith("right: > Resolution 1280 x 720 The size of the game's window | ScreenMode Borderless How the game fills the screen | Scaling Stretch Keep 16:9 or fill the screen; screen 1280x720 FullScreenWindow", lines[1]);
            Assert.Contains("> ScreenMode Windowed A window on the desktop | Scaling Stretch Keep 16:9 or fill the screen; screen 1280x720 Windowed", lines[3]);
            Assert.Contains("> ScreenMode Full screen How the game fills the screen | Scaling Stretch Keep 16:9 or fill the screen; screen 1280x720 ExclusiveFullScreen", lines[4]);
            Assert.Contains("> Scaling Keep 16:9 Keep 16:9 or fill the screen; screen 1280x720 ExclusiveFullScreen, brightness 0.25, stretch 0", lines[6]);
            Assert.StartsWith("left: > Resolution 1920 x 1080", lines[9]);
            // A new resolution keeps the exclusive full screen mode picked before.
            Assert.Contains("screen 1920x1080 ExclusiveFullScreen", lines[9]);
        }

        [Fact]
        public void AResolutionTheScreenDoesNotOfferFallsBackToTheLargest()
        {
            // 1000x500 is not offered, so the next start uses 1920x1080, the largest.
            Assert.StartsWith("next start: 1920x1080 Windowed", ScreenSettingsJob.Run(1000, 500).Last());
        }
    
        [Fact]
        public void RebindingAKeyAppliesItSavesItAndTakesItFromTheEntryThatHadIt()
        {
            // Binding Cancel to enter, which Submit holds, is accepted but leaves Submit waiting
            // for a new key. Resetting the draft drops that change, and the applied q binding is
            // what the next start loads.
            Assert.Equal(new[]
            {
                "preset 0: UI/Submit on <Keyboard>/enter, UI/Cancel on <Keyboard>/escape",
                "UI/Cancel -> <Keyboard>/q: Ok; waiting for a key: none; unsaved True",
                "applied: UI/Submit on <Keyboard>/enter, UI/Cancel on <Keyboard>/q",
                "UI/Cancel -> <Keyboard>/enter: Ok; waiting for a key: UI/Submit; unsaved True",
                "draft reset: UI/Submit on <Keyboard>/enter, UI/Cancel on <Keyboard>/q; unsaved False",
                "next start: UI/Submit on <Keyboard>/enter, UI/Cancel on <Keyboard>/q",
            }, RebindJob.Run());
        }
    
        [Fact]
        public void StaticVariablesHandOutTheAssetsValuesAndKeepTheirGlobalVariables()
        {
            // Setting the first S rank and the tutorial flag also writes global variables 1 and 2.
            Assert.Equal(new[]
            {
                "rank up text: Rank up!; coin icon: set",
                "before: first S rank '', tutorial played False",
                "after: first S rank 'Potion_Sunrise', tutorial played True; variables #1 True, #2 Potion_Sunrise",
            }, StaticVariablesJob.Run());
        }
    
        [Fact]
        public void ASpriteMaskAreaMasksTheBodyThatEntersOnlyWhileItIsInside()
        {
            // Neither the hat nor the sensor is masked on entering. Only Ellie's body is, and
            // leaving clears both the body and the recent state.
            Assert.Equal(new[]
            {
                "OnTriggerEnter2D by Hat: body None, recent None, sensor None",
                "OnTriggerEnter2D by Sensor: body None, recent None, sensor None",
                "OnTriggerEnter2D by Ellie: body VisibleInsideMask, recent VisibleInsideMask, sensor None",
                "OnTriggerExit2D by Ellie: body None, recent None, sensor None",
            }, SpriteMaskJob.Run());
        }
    
        [Fact]
        public void TheSpawnerCancelsBeyondItsMaximumAndCountsDownWhenASpawnDisappears()
        {
            // With a maximum of 2, the third spawn is canceled and returns false. Once one spawn
            // is gone the count drops to 1, and the fourth spawn succeeds.
            Assert.Equal(new[]
            {
                "spawn at 1: True Slime(Clone) at (1.00, 0.00, 0.00) under SlimeSpawner; count 1/2",
                "spawn at 2: True Slime(Clone) at (2.00, 0.00, 0.00) under SlimeSpawner; count 2/2",
                "canceled",
                "spawn at 3: False; count 2/2",
                "Slime(Clone) gone",
                "after one disappears: count 1",
                "spawn at 4: True Slime(Clone) at (4.00, 0.00, 0.00) under SlimeSpawner; count 2/2",
            }, SpawnerJob.Run());
        }
    }
}
