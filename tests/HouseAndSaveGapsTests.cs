/*
 * xUnit tests that run named jobs through Jobs.Run, or call job helpers directly, then check the
 * text lines those jobs print. They cover build mode, save migration, save and load ordering,
 * grabbing and snapping, the quick slot HUD, key guides, interaction search, the quest HUD and key
 * rebinding. Most assertions pick a printed line by its label prefix and compare only its start or
 * end, so the rest of the line may change freely.
 */
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using TalviNex.Player;
using TalviNex.Save;
using Xunit;

namespace TalviNex.Tests
{
    public class HouseAndSaveGapsTests
    {
        /// <summary>
        /// xUnit builds a new instance per test, so each test points TALVINEX_DATA at its own
        /// folder under the temp path. The GUID in "N" form is 32 hex digits with no dashes. The
        /// variable is process-wide, so it holds whatever value was set last.
        /// </summary>
        public HouseAndSaveGapsTests() => System.Environment.SetEnvironmentVariable("TALVINEX_DATA",
            Path.Combine(Path.GetTempPath(), "TalviNexTests", System.Guid.NewGuid().ToString("N")));

        /// <summary>
        /// Feeds the input string to the job as its standard input and fails the test unless the
        /// job returns 0. The output is split on '\n' only, so a line may keep a trailing '\r',
        /// which is why some callers TrimEnd before EndsWith. The array also ends with an empty
        /// string after the last newline.
        /// </summary>
        static string[] RunJob(string job, string input = "")
        {
            var output = new StringWriter();
            Assert.Equal(0, Jobs.Run(job, new string[0], new StringReader(input), output));
            return output.ToString().Split('\n');
        }

        [Fact]
        public void ThePropInventoryAndTheWallpaperComeBackWithTheRoomAndBuildModeHidesEllieAndTheHudUntilLeft()
        {
            var lines = RunJob("gridbuilding");
            // Single also fails the test if the job printed no line, or more than one line,
            // starting with "clear:"; here the cleared room must end with an empty inventory list.
            Assert.EndsWith("wallpaper default; inventory:", lines.Single(l => l.StartsWith("clear:")).TrimEnd());
            Assert.Contains("floor Oak, wallpaper Rose; inventory: Table 1/1, Vase 1/1, Rug 1/1, Clock 1/1, Oak 1/1, Rose 1/1", lines.Single(l => l.StartsWith("load:")));
            // Build mode switches the map to Playing.GridBuilding and hides Ellie and the HUD
            // without pausing input or game time; the leave line checks that both come back.
            Assert.EndsWith("Ellie shown False, map Playing.GridBuilding, input paused False, game time paused False, HUD shown False", lines.Single(l => l.StartsWith("mode:")).TrimEnd());
            Assert.EndsWith("Ellie shown True, map Playing, input paused False, game time paused False, HUD shown True", lines.Single(l => l.StartsWith("leave:")).TrimEnd());
        }

        [Fact]
        public void ASaveOfTheOldestBuildGoesThroughEveryScriptItsBroomMovesIntoTheEquipmentAndTheToolsItNeverHadAreMailed()
        {
            // The save is written in the oldest format the migration accepts, so loading it has to
            // pass through every migration step in turn.
            var loaded = MigrationJob.OldSaveAndLoad(SaveMigration.MinimumVersion);
            Assert.Contains("[\"System.ManufactureState_Desk\"]=2,", loaded);
            // The driver slot ends empty ([0 x0]) and the broom's entry sits once in the
            // equipment, while the three tools arrive only as migration mail.
            Assert.EndsWith("vehicle driver [0 x0], equipment [7 x1]; migration mail: WitchNet x1 WitchPickaxe x1 WitchTrowel x1", loaded);
        }

        [Fact]
        public void ALoadRunsTheLoadersByPriorityInTheOrderTheSaveRanTheirSavers()
        {
            TitleScene.Assets();
            // The save and load below need the booted game; Boot.Start is given null for both of
            // its arguments.
            Boot.Start(null, null);
            var runs = new List<string>();
            // Local iterator: the Add runs when the coroutine is first advanced, not when Record
            // is called, so runs records the order in which the handler actually steps each
            // operation.
            IEnumerator Record(string name) { runs.Add(name); yield break; }
            // Priorities are listed out of order (Low, VeryHigh, High), so a handler that ran
            // operations in registration order would fail the final assertion.
            var operations = new[] { OrderableOperation.Priority.Low, OrderableOperation.Priority.VeryHigh, OrderableOperation.Priority.High }
                .Select(p => (Save: new OrderableOperation(() => Record("save " + p), 1, p), Load: new OrderableOperation(() => Record("load " + p), 1, p))).ToArray();
            // Each saver is registered together with the loader of the same priority.
            foreach (var o in operations) SaveOperationHandler.RegisterOperationToEvent(o.Save, o.Load);
            try
            {
                var path = SaveJob.SaveSession();
                SaveJob.Load(path);
            }
            finally
            {
                foreach (var o in operations) SaveOperationHandler.UnregisterOperationToEvent(o.Save, o.Load);
            }
            // Savers run from highest to lowest priority, then loaders run in that same order.
            Assert.Equal(new[] { "save VeryHigh", "save High", "save Low", "load VeryHigh", "load High", "load Low" }, runs);
        }

        /// <summary>
        /// Returns the nth (zero-based) line that starts with the label and a colon; ElementAt
        /// throws when there are fewer matches, which fails the test.
        /// </summary>
        static string Line(IEnumerable<string> lines, string start, int nth = 0) => lines.Where(l => l.StartsWith(start + ":")).ElementAt(nth);

        [Fact]
        public void EllieGraphShowsTheIndicatorWhileTheReleaseKeyIsHeldAndTheCrateSnapsOntoThePedestal()
        {
            var lines = RunJob("grabtasks");
            Assert.EndsWith("guides PutDown", Line(lines, "guide"));
            Assert.Contains("indicator shown", Line(lines, "press space"));
            Assert.Contains("indicator hidden", Line(lines, "press escape"));
            // nth 1 is the second release of space: the crate is still carried because release is
            // not allowed yet.
            Assert.Contains("carrying Crate, allow release False, indicator hidden", Line(lines, "release space", 1));
            // The third release drops the crate at 1.00,0.25, and the pedestal snaps it.
            Assert.EndsWith("crate at 1.00,0.25, guides PutDown; released Crate, Crate will snap, snapped by Ellie", Line(lines, "release space", 2));
            Assert.EndsWith("guides Throw", Line(lines, "guide", 1));
            Assert.EndsWith("Ball lands on the porch", Line(lines, "wait 1.5"));
        }

        [Fact]
        public void ASnapperTakesOnlyWhatItsConditionNames()
        {
            // A custom script: grab the ball, press an unbound key, look right and release. The
            // job prints a refused line for each step it rejects and keeps running.
            var lines = RunJob("grabtasks", "grab Ball\nwait 0.3\npress foo\nlook 1 0\nrelease\nwait 1.5");
            Assert.StartsWith("press foo: refused", Line(lines, "press foo"));
            Assert.EndsWith("carrying Ball, allow release True, indicator hidden, crate at 1.00,0.00, guides PutDown Throw; release refused", Line(lines, "release"));
            // No line anywhere mentions a snap, because the snapper's condition does not name the
            // ball.
            Assert.DoesNotContain(lines, l => l.Contains("will snap"));
        }

        [Fact]
        public void TheHudsQuickSlotShowsTheSelectedItemItsCountFromTwoAndATurnThatCannotChangeIt()
        {
            var lines = RunJob("quickslothud");
            Assert.Equal("start: slot icon shown, name 'Heal Potion', count 5", lines[0]);
            // With the speed potion selected the count is hidden; the count is shown only from
            // two.
            Assert.Equal("next: slot icon shown, name 'Speed Potion', count hidden; changed", lines[1]);
            // lines[5] indexes the raw output, so the default script must print exactly five lines
            // before this removal.
            Assert.Equal("remove JumpPotion 2: slot icon shown, name 'Heal Potion', count 5", lines[5]);
            // A turn that leaves the selection as it was prints "could not change" instead of
            // "changed".
            Assert.Equal("next: slot icon shown, name 'Heal Potion', count 5; could not change", lines[6]);
            // A removal takes from both heal potion stacks (3 + 2); a mistaken line is refused and the next still runs.
            lines = RunJob("quickslothud", "remove HealPotion 4\nremove JumpPotion z\nnext");
            // Removing 4 of the 5 heal potions leaves 1, which is below two, so the count is
            // hidden.
            Assert.Equal("remove HealPotion 4: slot icon shown, name 'Heal Potion', count hidden", Line(lines, "remove HealPotion 4"));
            Assert.StartsWith("remove JumpPotion z: refused", Line(lines, "remove JumpPotion z"));
            Assert.Equal("next: slot icon shown, name 'Speed Potion', count hidden; changed", Line(lines, "next"));
        }

        [Fact]
        public void TheMoveGuideFollowsTheDeviceKindAKeyboardOverrideWinsOnTheKeyboardOnlyAndAScreensControllerShowsItsGroupWhileEnabled()
        {
            var output = new StringWriter();
            Assert.Equal(0, Jobs.Run("keyguides", new string[0], new StringReader(""), output));
            // Lines starting with "[" are dropped before indexing, so extra bracketed output does
            // not shift lines[0] and lines[1].
            var lines = output.ToString().Split('\n').Where(l => !l.StartsWith("[")).ToList();
            Assert.StartsWith("start: move wasd,", lines[0]);
            Assert.StartsWith("<Gamepad>/buttonSouth: move stick,", lines[1]);
            // nth 1 is the second press of space, where the keyboard override shows arrows.
            Assert.StartsWith("space: move arrows,", Line(lines, "space", 1));
            Assert.StartsWith("<Gamepad>/buttonSouth: move stick,", Line(lines, "<Gamepad>/buttonSouth", 2));
            // The text after "shown: " names the group on show. Opening the popup over the menu
            // shows Popup, closing it returns to Menu, and closing the menu leaves an empty
            // string.
            Assert.Equal(new[] { "Menu", "Popup", "Menu", "" }, new[] { "open Menu", "open Popup", "close Popup", "close Menu" }.Select(l => Line(lines, l).Split("shown: ")[1].Trim()));
        }

        [Fact]
        public void AOneShotSearcherWaitsForATargetInteractsWithItOnceAndStops()
        {
            var lines = RunJob("interaction").ToList();
            Assert.Equal("once: talk nothing, hand nothing;", Line(lines, "once").Trim());
            Assert.Equal("goto 1.5 0: talk nothing, hand Chest; Chest targeted by Hand; Chest: interaction by Hand (Hand)", Line(lines, "goto 1.5 0").Trim());
            // nth 1 is the second visit to -3 0. The hand still lists the Chest, but nothing is
            // targeted or interacted with, because the one-shot searcher has stopped.
            Assert.Equal("goto -3 0: talk nothing, hand Chest;", Line(lines, "goto -3 0", 1).Trim());
        }

        [Fact]
        public void TheQuestHudShowsOneBlockPerTrackedQuestAndTheSortKeyCyclesDateAndCategoryOrders()
        {
            var lines = RunJob("questhud").Where(l => !l.StartsWith("[")).ToList();
            // The HUD shows one block per tracked quest, in the current sort order.
            Assert.EndsWith("HUD: Moss(Side) Fish(Main) Bread(Side)", Line(lines, "accept Stars"));
            Assert.EndsWith("HUD: Tea(Side) Stars(Main) Moss(Side)", Line(lines, "track Fish"));
            // Four presses of the sort key cycle through oldest first, main first, side first and
            // newest first; each press shows its toast.
            Assert.Equal(new[] { "Moss(Side) Stars(Main) Tea(Side); toast 'Oldest first'", "Stars(Main) Moss(Side) Tea(Side); toast 'Main quests first'",
                "Moss(Side) Tea(Side) Stars(Main); toast 'Side quests first'", "Tea(Side) Stars(Main) Moss(Side); toast 'Newest first'" },
                Enumerable.Range(0, 4).Select(i => Line(lines, "sort", i).Split("HUD: ")[1].Trim()));
        }

        [Fact]
        public void ACommonKeyAsksBeforeTakingAFieldKeyAndAFieldKeyMayTakeNeitherACommonNorAReadOnlyKey()
        {
            // Returns the job's printed lines in order: the start state, one line per rebind
            // attempt, and the state on the next start.
            var lines = RebindJob.Conflicts();
            Assert.Equal("preset 3 of 2: preset 1, UI/Cancel on <Keyboard>/backspace, Player/Interact on <Keyboard>/space", lines[0]);
            Assert.Contains("NeedsConfirm; draft UI/Submit default, UI/Cancel <Keyboard>/backspace,", lines[1]);
            // The second line holds both the NeedsConfirm result and, at its end, the draft after
            // confirming. UI/Cancel takes space while Player/Interact keeps space, marked waiting.
            Assert.EndsWith("confirmed: draft UI/Submit default, UI/Cancel <Keyboard>/space, Player/Interact <Keyboard>/space (waiting), Broom/Mount default", lines[1]);
            Assert.StartsWith("Player/Interact -> <Keyboard>/enter: BlockedByCommonConflict;", lines[2]);
            // A field key is blocked by a read-only key of its current group, and the line names
            // that key (Broom/Mount).
            Assert.StartsWith("Player/Interact -> <Keyboard>/f: BlockedByCurrentGroupReadOnlyConflict by Broom/Mount;", lines[3]);
            // On the next start UI/Cancel keeps space and Player/Interact has moved to x.
            Assert.Equal("next start: preset 1, UI/Cancel on <Keyboard>/space, Player/Interact on <Keyboard>/x", lines.Last());
        }
    }
}
