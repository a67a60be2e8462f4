/*
 * Runs world jobs with empty input and matches their printed lines: the parade line, the tear
 * light, the villager animator, footsteps and dust by terrain, object resets, fish ports, price
 * rules and teardown. The two continue tests first point TALVINEX_DATA at a new GUID-named temp
 * folder, so each starts without a save. The variable is process-wide, so later runs in the same
 * process keep the last folder set. The damaged-save test skips the job runner and calls
 * ContinueJob.Check directly on a save whose metadata file has been overwritten.
 */
using System.IO;
using TalviNex.Player;
using Xunit;

namespace TalviNex.Tests
{
    public class WorldTests
    {
        static string Run(string job)
        {
            var output = new StringWriter();
            Assert.Equal(0, Jobs.Run(job, new string[0], new StringReader(""), output));
            return output.ToString();
        }

        [Fact]
        public void ParadeNodesAndFollowersTrailTheLeader()
        {
            // Talking to Bob adds him behind Anna. The followers keep their gaps behind Ellie:
            // after 6 to the right, Anna is at 5.58 and Bob at 5.15. The Dog and the Cat follow as
            // well. A member who leaves stays where she stood at (6, 2.55) while Bob closes up
            // behind Ellie.
            var text = Run("parade");
            Assert.Contains("at Start: Ellie <- Anna; Dog follows: True", text);
            Assert.Contains("after talking to Bob: Ellie <- Anna <- Bob", text);
            Assert.Contains("walked 6 right: Ellie (6.00, 0.00), Anna (5.58, 0.00), Bob (5.15, 0.00), Dog (5.00, 0.00), Cat (4.00, 0.00)", text);
            Assert.Contains("walked 3 up: Ellie (6.00, 3.00), Anna (6.00, 2.55), Bob (5.99, 2.13), Dog (6.00, 2.00), Cat (6.00, 1.00)", text);
            Assert.Contains("Cat: unfollow event\nAnna leaves the parade: Ellie <- Bob; Anna follows nobody: True", text);
            Assert.Contains("walked 3 right: Ellie (9.00, 3.00), Anna (6.00, 2.55), Bob (8.54, 3.00), Dog (8.00, 3.00), Cat (6.00, 1.00)", text);
            // A destroyed follower leaves the line: the one behind it closes up.
            Assert.Contains("Cat follows again, Dog is destroyed, walked 3 right: Ellie (12.00, 3.00), Cat (11.00, 3.00)", text);
        }

        [Fact]
        public void TearLightFollowsPlayerDistanceAnimatorFollowsMovementFootstepsFollowTerrainAndObjectsReset()
        {
            var text = Run("world");
            // The light is 0 at 3.5 units from the tear and rises through 0.37 and 1.13 to 1.50 at
            // 0.3 units. Targeting flashes it to 2.00, after which it settles back to 1.50.
            Assert.Contains("player 3.5 from the tear: light 0.00\nplayer 2.0 from the tear: light 0.37\nplayer 1.0 from the tear: light 1.13\nplayer 0.3 from the tear: light 1.50", text);
            Assert.Contains("targeted: flash 2.00, then 1.50", text);
            Assert.Contains("villager walking down: Running True, look (0, -1)", text);
            Assert.Contains("villager stopped: Standing True", text);
            // The x position picks the terrain, grass or sand, and the speed picks the step sound:
            // 0.5 gives Light, 1.5 the plain step, and 3 gives Heavy. Dust appears only on sand.
            Assert.Contains("footsteps: x -2 speed 0.5: Step_Grass_Light; x -1 speed 1.5: Step_Grass; x 1.5 speed 3: Step_Sand_Heavy;", text);
            Assert.Contains("crates moved and reset: (0.00, 1.00, 0.00), (1.00, 1.00, 0.00)", text);
            Assert.Contains("sand dust: x -2 off, x -1 off, x 1.5 on; back on grass off", text);
            // Each port shows its fish image over water and reeds frames that advance a second
            // later. The Pike port has no fish image of its own and falls back to FallbackFish on
            // green frames.
            Assert.Contains("fish port FishPort_Carp: CarpImage over RainbowWater3 + RainbowReeds0, a second later RainbowWater1 + RainbowReeds2", text);
            Assert.Contains("fish port FishPort_Carp_Unique: GoldenCarpImage over RainbowWater1 + RainbowReeds2,", text);
            Assert.Contains("fish port FishPort_Pike: FallbackFish over GreenWater3 + GreenReeds1,", text);
        }

        [Fact]
        public void ContinueNeedsALastSaveThatHasNotExpired()
        {
            // A fresh folder each run means the first check finds no save at all.
            System.Environment.SetEnvironmentVariable("TALVINEX_DATA", Path.Combine(Path.GetTempPath(), "TalviNexContinue", System.Guid.NewGuid().ToString("N")));
            var text = Run("continue");
            Assert.Contains("no save: discontinuable\n", text);
            // A 4.29 save is continuable and proceeds. A 2.4 save is still reported continuable,
            // but continuing it shows the too-old popup.
            Assert.Contains("a save of 4.29.0.0: continuable, continue proceeds\n", text);
            Assert.Contains("the last save of 2.4.0.0: continuable; popup: This save was made by an older version and can no longer be loaded.\n", text);
        }

        [Fact]
        public void ALastSaveWhoseMetadataCannotBeReadIsNotContinuable()
        {
            System.Environment.SetEnvironmentVariable("TALVINEX_DATA", Path.Combine(Path.GetTempPath(), "TalviNexContinue", System.Guid.NewGuid().ToString("N")));
            // Writes unparsable text over the metadata of a save made with the current version.
            // The check then reports it as discontinuable. TrimEnd removes the trailing newline
            // before comparing.
            File.WriteAllText(TalviNex.Save.FileCacheSaver.GetMetadataPath(TitleJobs.MakeSave(TitleScene.Version)), "not metadata");
            var output = new StringWriter();
            ContinueJob.Check("a damaged save", output);
            Assert.Equal("a damaged save: discontinuable", output.ToString().TrimEnd());
        }

        [Fact]
        public void PriceRulesAreCheckedInOrderBeforeThePriceTable()
        {
            // Most items sell at half their WitchMoney price and cost five times it in Money: Gem
            // 160 gives 80 and 800. Herb, TempLadle, ListedBroom and HealPotion depart from this
            // pattern, and those are the rows where a rule must be applied before the table.
            var text = Run("pricerules");
            Assert.Contains("Gem: buy 160 WitchMoney, sell at 0.5 80, buy in Money 800", text);
            Assert.Contains("Herb: buy 10 WitchMoney, sell at 0.5 5, buy in Money 48", text);
            Assert.Contains("TempLadle: buy 120 WitchMoney, sell at 0.5 0, buy in Money 600", text);
            Assert.Contains("Carp: buy 20 WitchMoney, sell at 0.5 10, buy in Money 100\nGoldenCarp: buy 40 WitchMoney, sell at 0.5 20, buy in Money 200\n" +
                "OldBoot: buy 0 WitchMoney, sell at 0.5 0, buy in Money 0\nPortChair: buy 50 WitchMoney, sell at 0.5 25, buy in Money 250\n" +
                "LostChair: buy 0 WitchMoney, sell at 0.5 0, buy in Money 0\nChairRecipe: buy 10 WitchMoney, sell at 0.5 5, buy in Money 50\n" +
                "OakBroom: buy 1240 WitchMoney, sell at 0.5 620, buy in Money 6200\nOakBroom_Red: buy 1840 WitchMoney, sell at 0.5 920, buy in Money 9200\n" +
                "ListedBroom: buy 900 WitchMoney, sell at 0.5 300, buy in Money 4500\nHealPotion: buy 40 WitchMoney, sell at 0.5 24, buy in Money 200", text);
        }

        [Fact]
        public void TeardownDropsTheInGameLogsNotSavedYetAndReleasesTheLoadedAddressables()
        {
            // Logs that were saved once are not saved again after teardown, which leaves 0 lines.
            // Releasing all addressable loaders drops the held count to 0 and invalidates the old
            // handle. A quest accepted after the listener is finalized still shows among the
            // tracked ones.
            var text = Run("teardown");
            Assert.Contains("2 friendship logs written and saved: 2 lines in the save's log", text);
            Assert.Contains("saved again: 0 lines", text);
            Assert.Contains("prop sprite loaded True: 1 held, valid True", text);
            Assert.Contains("(ReleaseAllAddressableLoadersAction): 0 held, the old handle valid False", text);
            Assert.Contains("quest HUD, four accepted: tracked: Bread Fish Moss; untracked: Stars", text);
            Assert.Contains("(FinalizeQuestMessageListenerUIAction), Tea accepted: tracked: Bread Fish Moss Tea; untracked: Stars", text);
            Assert.Contains("info hub finalized, then a fish caught and a quest message: hub closed at y 0, dot off,", text);
        }
    }
}
