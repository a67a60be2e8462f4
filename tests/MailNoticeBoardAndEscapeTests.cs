/*
 * Checks mail delivery, the notice board, emergency escape, name formatters, log packing, movers,
 * theme candy rewards and retries. Most tests run a job helper that returns text lines and compare
 * those lines with expected strings. The rest drive MailBoxData, PostManager, OutboxMaker and
 * RetryHelper directly, and advance the simulated player loop with PlayerLoopRunner between calls
 * so that deferred work finishes before each assertion. The constructor gives every test its own
 * data location.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Opsive.UltimateInventorySystem.Core;
using Opsive.UltimateInventorySystem.Core.DataStructures;
using TalviNex.MailSystem;
using TalviNex.Player;
using TalviNex.Time;
using UnityEngine;
using Xunit;

namespace TalviNex.Tests
{
    public class MailNoticeBoardAndEscapeTests
    {
        /// <summary>
        /// xUnit builds a new instance for every [Fact], so this runs before each test and points
        /// TALVINEX_DATA at a folder named by a fresh GUID in "N" format (32 hex digits, no dashes)
        /// under the temp path's TalviNexTests directory. Only the process environment is changed
        /// here, and the folder itself is not created.
        /// </summary>
        public MailNoticeBoardAndEscapeTests() => System.Environment.SetEnvironmentVariable("TALVINEX_DATA",
            Path.Combine(Path.GetTempPath(), "TalviNexTests", System.Guid.NewGuid().ToString("N")));

        [Fact]
        public void MailArrivesOnSleepIsReceivedRemovedSavedAndFriendshipLettersWaitThreeDays()
        {
            var lines = MailJob.Run();
            // The first sleep delivers two mails, and both carry items and the ReceivedToday flag.
            // The mailbox counts as unread, and the count of sent scripts matches the two mails.
            Assert.Equal("sleep 1: Welcome [ContainsItem, ReceivedToday] Herb x3, FriendshipRewardMail_Anna_01 [ContainsItem, ReceivedToday] Cookie x2; mailbox: unread True, letters OneLetter, boxes none; sent scripts 2", lines[0]);
            // EndsWith leaves the start of the line unchecked. After the parcel is received, its
            // amounts drop to zero while the bag gains the Ribbon, so receiving moves items out of
            // the mail.
            Assert.EndsWith("Parcel [Seen, ReceivedToday] Ribbon x0 Money x0; mailbox: unread False, letters none, boxes none; bag Herb x3, Cookie x2, Ribbon x1; money 150", lines[2]);
            // Removing the parcel unloads its asset, but Welcome's asset stays loaded because
            // Welcome is still in the box.
            Assert.Equal("parcel removed: its asset loaded False, welcome's True", lines[3]);
            // After the load, Welcome and Anna's letter come back Seen with zero amounts, so the
            // received state goes through the save.
            Assert.Equal("loaded, first checked: Welcome [Seen] Herb x0, FriendshipRewardMail_Anna_01 [Seen, ReceivedToday] Cookie x0, Festival [ReceivedToday]; mailbox: unread True, letters OneLetter, boxes none", lines[5]);
            Assert.DoesNotContain("Bob", lines[6]);
            Assert.Contains("FriendshipRewardMail_Bob_01 [ContainsItem, ReceivedToday] Herb x1", lines[7]);
        }
        [Fact]
        public void TheNoticeBoardDrawsPostsBySleepDropsClosedQuestsAndKeepsItsSlotsInTheSave()
        {
            // The steps of the job are checked one line at a time, in order.
            var lines = NoticeBoardJob.Run(3);
            // With nothing saved, level 0 allows 2 posts. Each post is listed as slot:ID, and the
            // slots need not be contiguous.
            Assert.Equal("first day (nothing saved): level 0 (max 2): 4:LostCat, 5:Weather; board sprite Few", lines[0]);
            // A sleep at level 1 raises the cap to 4. All 4 slots are filled, so the board sprite
            // becomes Full.
            Assert.Equal("after a sleep at level 1: level 1 (max 4): 1:LostCat, 2:Concert, 3:Bakery, 5:HerbRequest; board sprite Full; herb quest posted True", lines[1]);
            // Accepting LostCat and closing the herb quest take both posts off, and two posts
            // bring the sprite back to Few.
            Assert.Equal("lost cat accepted, herb quest closed, board seen again: level 1 (max 4): 2:Concert, 3:Bakery; board sprite Few", lines[2]);
            // The loaded board keeps the same slot numbers, 2 and 3, and not only the same IDs.
            Assert.Equal("loaded: level 1 (max 4): 2:Concert, 3:Bakery; board sprite Few; same as saved True", lines[3]);
        }

        [Fact]
        public void EscapingTeleportsToTheLastGateExitSpendsUsesThenForcesSleepAndTheStuckZoneOffersASafePlace()
        {
            var lines = EscapeJob.Run();
            // Traced uses and cooldown: the first escape uses 2 to 1 and sets cooldown 3, which
            // counts down 3 2 1 0. The second escape leaves 0 uses and cooldown 2. Both escapes
            // land at (8, 2, 0), the gate exit, and not at the stuck point (30, -12, 0). The popup
            // opens with No selected and Yes to its right.
            Assert.Equal(new[]
            {
                "start: exit known False",
                "through the gate and stuck: exit known True; Forest at (30.00, -12.00, 0.00), uses left 2, cooldown 0",
                "menu open True, popup: Uses left: <color=#000000>2</color> | Wait: <color=#000000>0</color> s | Escape to the last gate?; selected No, right of it Yes",
                "yes: menu open False; escaped: Forest at (8.00, 2.00, 0.00), uses left 1, cooldown 3",
                "cooldown steps 3 2 1 0",
                "escaped again: Forest at (8.00, 2.00, 0.00), uses left 0, cooldown 2",
            }, lines.GetRange(0, 6));
            // StartsWith leaves the minutes of the clock unchecked. With no uses left the position
            // stays the same, and the clock has moved on.
            Assert.StartsWith("no uses left: Forest at (8.00, 2.00, 0.00), uses left 0, cooldown 2, clock 1000/6/11 02:", lines[6]);
            // The sleep refills the uses to 2.
            Assert.Equal("after the sleep: uses left 2", lines[7]);
            // The first unstuck log records the spot where the player was stuck, (30, -12) in
            // Forest, and not the escape target.
            Assert.StartsWith("unstuck logs: 3, first {\"Location\":\"Forest\",\"Coordinate\":{\"X\":30.0,\"Y\":-12.0", lines[8]);
            // The stuck-zone popup is absent at 2.5 s and shown at 4.5 s. A refusal hides it
            // through the next 5 s, and it is back 8 s after the refusal. Accepting moves the
            // player in two stages: (7, -3) after 0.5 s, then (0, 5) after 1.5 s.
            Assert.Equal(new[]
            {
                "in the zone 2.5 s: popup ''",
                "4.5 s: popup '> Yes | Not yet | Stuck? | Move to a safe place?'",
                "refused, 5 s later: popup ''",
                "8 s after refusing: popup '> Yes | Not yet | Stuck? | Move to a safe place?'",
                "accepted, 0.5 s: at (7.00, -3.00, 0.00)",
                "1.5 s: at (0.00, 5.00, 0.00)",
            }, EscapeJob.StuckZone());
        }

        [Fact]
        public void FormatterAssetsNameBoxesRecipesPropsAndBroomsFromTheirData()
        {
            // Missing text falls back to the key with a suffix such as "_Description". A box with
            // no name part still keeps the leading space before "Box #2".
            Assert.Equal(new[]
            {
                "FishBox: 'Carp Box #7', 'Holds one of pool Box_Lucky_Fish_Carp_7'",
                "GemBox: ' Box #2', 'GemBox_Description'",
                "ChairRecipe: 'Chair Recipe', 'ChairRecipe_Description'",
                "Letter: 'A Sealed Letter', 'Letter_Description'",
            }, FormattersJob.Run());
            // Single() asserts that the job returns exactly one line. A "_Red" variant gets a
            // trailing '*', a frame names its content's ID and category, and Ghost falls back to
            // "Ghost_Name".
            Assert.Equal("Chair01: 'Forest Chair'; Chair01_Red: 'Forest Chair*'; Lamp01: 'Lamp of the Forest'; CarpFrame: 'Frame with Fish_Carp (Fish)'; Ghost: 'Ghost_Name'",
                FormattersJob.PropNames().Single());
            // Only the Oak brooms get a formatted name. PineBroom and PlainBroom fall back to
            // their "_Name" keys.
            Assert.Equal("OakBroom: 'Oak Broom'; OakBroom_Red: 'Oak Broom*'; PineBroom: 'PineBroom_Name'; PlainBroom: 'PlainBroom_Name'", FormattersJob.BroomNames());
        }
        [Fact]
        public void LogsAreSavedPerSchemaAndPendingThenPackedIntoOutboxes()
        {
            // Global logs go under GL, and in-game logs go under IG plus the first 8 characters of
            // the save file ID "5a7e11d2c0ffee00". Packing turns only the Pending files into
            // Outbox files, and the per-schema files stay. On the second round Outbox_Global
            // reaches 3 lines, which is the earlier 2 plus 1 new pending line, and Consent reaches
            // 2, so both files are appended to.
            Assert.Equal(new[]
            {
                "written: Consent, RuntimePlatform, UnstuckTeleport, UnstuckTeleport",
                "saved: GL/Consent.jsonl (1), GL/Pending_Global.jsonl (2), GL/RuntimePlatform.jsonl (1), IG/5a7e11d2/UnstuckTeleport.jsonl (2), IG/Pending_5a7e11d2.jsonl (2)",
                "outboxes made: GL/Consent.jsonl (1), GL/Outbox_Global.jsonl (2), GL/RuntimePlatform.jsonl (1), IG/5a7e11d2/UnstuckTeleport.jsonl (2), IG/Outbox_5a7e11d2.jsonl (2)",
                "first in-game outbox line decoded: {\"Location\":\"Village\",\"Coordinate\":{\"X\":1.0,\"Y\":2.0,\"Z\":0.0},\"CurrentSaveFileID\":\"5a7e11d2c0ffee00\"",
                "another global save and outbox: Consent.jsonl (2), Outbox_Global.jsonl (3), RuntimePlatform.jsonl (1)",
            }, LogUploadJob.Run());
        }
        [Fact]
        public void MoversStopAtAvoidedBlockersPlayPathsFromWhereTheyStandAndWeaveThroughUnvisitedNodes()
        {
            // At 4/s, 0.5 s covers 2 units, so once the wall no longer blocks, x goes from 1.82 to
            // 3.82. Before that the mover stops at 1.68, short of the wall. The path starts from
            // where the mover stands, at (1, 0). The weave picks Near, Side and Far, goes back to
            // Near once every node has been visited, and starts again at Near after a reset.
            Assert.Equal(new[]
            {
                "right at 4/s for 1 s toward the wall: (1.68, 0.00)",
                "up and right for 0.5 s: (1.82, 1.41)",
                "wall tag no longer avoided, right for 0.5 s: (3.82, 1.41)",
                "disabled: (3.82, 1.41)",
                "path from (1, 0) after 1 s: (1.95, 2.00)",
                "after 2.5 s: (5.00, 2.00)",
                "played again at double speed, 0.5 s: (6.00, 4.00)",
                "disabled (tween killed) 1 s later: (6.00, 4.00)",
                "weave-around picks toward (10, 0): Near, Side, Far, Near; after a reset: Near",
            }, MoversJob.Run());
        }
        [Fact]
        public void AThemesCandyRewardRaisesCandyPricesByItsMultiplierNeverBelowOneAndIsReceivedAsABool()
        {
            // Tier 2 (2/4 = 50%) is under the 60% reward, so the price stays 20. At tiers 3 and 4
            // both rewards count as reached, and BerryCandy becomes 20 × 1.5 = 30. Rainbow
            // Forest's multiplier of 1 leaves RainbowCandy at 20.
            Assert.Equal(new[]
            {
                "Green Forest candy rewards: greenforest-candy-60 at 60%, greenforest-candy-100 at 100%; multipliers: Green Forest 1.5, Rainbow Forest 1",
                "no candy research: BerryCandy sells for 20, RainbowCandy sells for 20",
                "berry candy task tier 2 (2/4): reached False; BerryCandy sells for 20",
                "tiers 3 and 4 (3/4, 4/4): reached True, True; BerryCandy sells for 30, RainbowCandy sells for 20",
                "Lua: received False; marked, received True; rainbow received False",
            }, ThemesJob.Run());
        }
        [Fact]
        public void AMailsAssetIsReleasedOnlyWithTheLastMailOfItsCatalog()
        {
            MailJob.Setup();
            // Two mails share one catalog ID, and so one asset.
            MailBoxData.SendMail("Welcome");
            MailBoxData.SendMail("Welcome");
            // Two frames pass before any index is used, as after every send in these tests.
            PlayerLoopRunner.RunFrames(2);
            // Index 0 is removed twice because each removal moves the next mail down to index 0.
            MailBoxData.TryRemoveMailAtIndex(0);
            var keptWhileOneRemains = MailBoxData.TryGetMailAssetByCatalogID("Welcome", out _);
            MailBoxData.TryRemoveMailAtIndex(0);
            // The first result was saved before the second removal. The asset lasts while one mail
            // remains, and goes only with the last one.
            Assert.True(keptWhileOneRemains);
            Assert.False(MailBoxData.TryGetMailAssetByCatalogID("Welcome", out _));
            MailBoxData.SendMail("Welcome");
            PlayerLoopRunner.RunFrames(2);
            Assert.True(MailBoxData.TryGetMailAssetByCatalogID("Welcome", out _));
            // Disabled and enabled again, the mail system still has the asset of the mail it keeps.
            MailJob.MailObject.SetActive(false);
            // The next assertion checks that the kept asset is still there after the mail object
            // is switched off and on again.
            MailJob.MailObject.SetActive(true);
            Assert.True(MailBoxData.TryGetMailAssetByCatalogID("Welcome", out _));
            // A later send of the same catalog still finds the asset.
            MailBoxData.SendMail("Welcome");
            PlayerLoopRunner.RunFrames(2);
            Assert.True(MailBoxData.TryGetMailAssetByCatalogID("Welcome", out _));
        }

        [Fact]
        public void AMailReceivedIntoAFullBagKeepsWhatDidNotFitForTheNextTry()
        {
            MailJob.Setup();
            // Stone and Shell are registered first, because CreateItem looks them up by name on
            // the next lines.
            foreach (var name in new[] { "Stone", "Shell" }) InventorySystemManager.RegisterItemDefinition(ItemDefinition.Create(name, null));
            var inventory = InventoryUtility.PlayerInventory;
            // One each of four items fills the bag, so the three Herbs of Welcome do not fit.
            foreach (var name in new[] { "Cookie", "Ribbon", "Stone", "Shell" })
                InventoryUtility.AddItem(inventory, new ItemInfo(InventorySystemManager.CreateItem(InventorySystemManager.GetItemDefinition(name)), 1));
            MailBoxData.SendMail("Welcome");
            PlayerLoopRunner.RunFrames(2);
            // The receive reports a partial result, and the mail keeps its 3 Herbs and the
            // ContainsItem flag.
            MailBoxData.TryReceiveMailItemAtIndex(0, out var fullyWhenFull);
            MailBoxData.TryGetMailDataFromIndex(0, out var mail);
            Assert.False(fullyWhenFull);
            Assert.Equal(3, mail.ItemIDWithAmount[0].Amount);
            Assert.True(mail.State.HasFlag(Mail.MailState.ContainsItem));
            var stone = inventory.MainItemCollection.GetAllItemStacks().First(stack => stack.Item?.ItemDefinition.name == "Stone");
            // Removing one Stone makes room, so the second receive takes all 3 Herbs, sets the
            // amount to 0 and clears the flag.
            inventory.RemoveItem(stone.Item, 1);
            MailBoxData.TryReceiveMailItemAtIndex(0, out var fullyWithRoom);
            Assert.True(fullyWithRoom);
            Assert.Equal(0, mail.ItemIDWithAmount[0].Amount);
            Assert.False(mail.State.HasFlag(Mail.MailState.ContainsItem));
            Assert.Equal(3, InventoryUtility.GetItemCount(null, "Herb"));
        }

        [Fact]
        public void FriendshipLettersCycleThroughEveryCandidateThenRestartWithoutRepeatingTheLast()
        {
            MailJob.Setup();
            // Only Anna gets a friendship level. The assertions show that Bob_01 and the ID
            // without a suffix are never picked.
            Friendship.FriendshipHandler.SetFriendshipLevel("Anna", 2);
            var container = Rows.Asset<MailCatalogContainer>("Letters", "_catalogs", new object[] {
                new MailCatalog("FriendshipRewardMail_Anna_01"), new MailCatalog("FriendshipRewardMail_Anna_02"), new MailCatalog("FriendshipRewardMail_Bob_01"),
                new MailCatalog("FriendshipRewardMail_Anna") });
            TimeManager.SetCurrentTime(new GameDateTime(1000, 1, 1, 6, 0, 0));
            var picks = new List<string>();
            // A fixed seed makes the random picks the same on every run.
            Random.InitState(11);
            // Each pass moves the clock 3 days ahead, with at most 200 passes, until 4 picks have
            // been made.
            for (int day = 0; day < 200 && picks.Count < 4; day++)
            {
                if (FriendshipRewardMailHandler.TryGetRandomMail(container, out var catalog)) picks.Add(catalog.ID);
                TimeManager.SetCurrentTime(TimeManager.CurrentTime + GameTime.FromHours(24 * 3));
            }
            Assert.Equal(4, picks.Count);
            Assert.All(picks, id => Assert.StartsWith("FriendshipRewardMail_Anna_0", id));
            // There are only two candidates, Anna_01 and Anna_02, so four picks where no two
            // neighbours match must alternate, like A B A B.
            Assert.NotEqual(picks[0], picks[1]);
            Assert.NotEqual(picks[1], picks[2]);
            Assert.NotEqual(picks[2], picks[3]);
        }

        [Fact]
        public void WithMorePreferentialPostsThanTheBoardHoldsOnlyPreferentialOnesArePosted()
        {
            NoticeBoardJob.Setup();
            foreach (var id in new[] { "Festival", "Wedding" })
                Resources.Register("Post/" + id, Rows.Asset<Post>(id, "ID", id, "Type", Post.PostType.Normal, "IsPreferential", true));
            // The private static Initialize is called by reflection so that PostManager reloads
            // after the two posts are registered.
            typeof(PostManager).GetMethod("Initialize", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Static).Invoke(null, null);
            var posted = PostManager.GetPublishablePostsWithIndex(2).Select(post => post.ID).ToList();
            Assert.Equal(2, posted.Count);
            // Asking for 2 posts returns exactly 2. Both come from LostCat and the two new
            // preferential posts, and the setup's other posts are left out.
            Assert.All(posted, id => Assert.Contains(id, new[] { "LostCat", "Festival", "Wedding" }));
        }

        [Fact]
        public void AnEmptyGlobalPendingFileIsRemovedWithoutAnOutbox()
        {
            Boot.Start(null, null);
            var folder = LogManager.GlobalLogPendingPath;
            void Pack() { var task = OutboxMaker.MakeGlobalLogOutboxAsync(); PlayerLoopRunner.RunUntil(() => task.IsCompleted, 600); }
            // The first save and pack leave an outbox, which is then deleted so that the second
            // round starts without one.
            LogManager.SaveGlobalLogs();
            Pack();
            File.Delete(Path.Combine(folder, "Outbox_Global.jsonl"));
            // A save with nothing new still writes the pending file.
            LogManager.SaveGlobalLogs();
            Assert.True(File.Exists(Path.Combine(folder, LogManager.GlobalLogPendingFileName)));
            Pack();
            // Packing an empty pending file deletes it and creates no Outbox_Global.
            Assert.False(File.Exists(Path.Combine(folder, LogManager.GlobalLogPendingFileName)));
            Assert.False(File.Exists(Path.Combine(folder, "Outbox_Global.jsonl")));
        }
        [Fact]
        public void AnInGamePendingFileIsAddedToItsSaveFilesOutboxNotSentYet()
        {
            Boot.Start(null, null);
            // Earlier in-game logs are cleared and any old outbox is deleted, so the final line
            // count comes only from this loop.
            LogManager.Clear<InGameLogStorage>();
            var outbox = Path.Combine(LogManager.InGameLogPendingPath, $"Outbox_{LogUploadJob.SaveFileID[..8]}.jsonl");
            if (File.Exists(outbox)) File.Delete(outbox);
            foreach (var place in new[] { "Village", "Forest" })
            {
                LogManager.Write(new Log_UnstuckTeleport(place, new LogSchema.Vector3()));
                LogManager.SaveInGameLogs(LogUploadJob.SaveFileID);
                var task = OutboxMaker.MakeInGameLogOutboxesAsync();
                PlayerLoopRunner.RunUntil(() => task.IsCompleted, 600);
            }
            // Two rounds of write, save and pack give 2 lines, so the second pack adds to the
            // outbox that already exists instead of replacing it.
            Assert.Equal(2, File.ReadAllLines(outbox).Length);
        }
        [Fact]
        public void TheEscapePopupLocksYesDuringTheCooldownAndUnlocksItWhenTheCooldownEnds()
        {
            EscapeJob.Setup();
            GatesJob.Pass();
            EscapeJob.Manager.Escape();
            // The popup opens 1.5 s after the escape, while the cooldown is still running. In the
            // earlier trace the first escape set a cooldown of 3.
            PlayerLoopRunner.RunSeconds(1.5f);
            Object.FindObjectOfType<TalviNex.Core.EmergencyEscape.EmergencyEscapePopupCaller>().OpenPopup();
            PlayerLoopRunner.RunSeconds(0.5f);
            var no = UnityEngine.EventSystems.EventSystem.current.currentSelectedGameObject.GetComponent<SelectableUiElement>();
            // During the cooldown, No has no right neighbour, so Yes cannot be reached.
            Assert.Null(no.navigation.selectOnRight);
            Assert.Contains("Still cooling down.", Program.ScreenTexts());
            // By 4.5 s after the escape the cooldown is over, and Yes can be reached again with
            // the normal prompt.
            PlayerLoopRunner.RunSeconds(2.5f);
            Assert.Equal("Yes", no.navigation.selectOnRight?.name);
            Assert.Contains("Escape to the last gate?", Program.ScreenTexts());
            Assert.Contains("Wait: <color=#000000>0</color> s", Program.ScreenTexts());
        }
        [Fact]
        public void RetriesRunUntilTheActionSucceedsAndRethrowTheLastFailureOnceAttemptsRunOut()
        {
            Boot.Start(null, null);
            int calls = 0;
            // Flaky throws at once on calls 1 and 2 instead of returning a faulted task, and
            // returns calls on call 3.
            System.Threading.Tasks.Task<int> Flaky() => ++calls < 3 ? throw new IOException("busy " + calls) : System.Threading.Tasks.Task.FromResult(calls);
            T Wait<T>(System.Threading.Tasks.Task<T> task) { PlayerLoopRunner.RunUntil(() => task.IsCompleted, 600); return task.GetAwaiter().GetResult(); }
            // With 3 attempts the third call succeeds, and 3 is returned.
            Assert.Equal(3, Wait(RetryHelper.RunAsync(Flaky, 3, 10)));
            calls = 0;
            // With 2 attempts both calls fail, and the second failure, "busy 2", is rethrown.
            var failure = Assert.Throws<IOException>(() => Wait(RetryHelper.RunAsync(Flaky, 2, 10)));
            Assert.Equal("busy 2", failure.Message);
            // An attempt count of 0 is rejected with ArgumentOutOfRangeException.
            Assert.Throws<System.ArgumentOutOfRangeException>(() => Wait(RetryHelper.RunAsync(Flaky, 0, 10)));
        }
    }
}
