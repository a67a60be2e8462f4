/*
 * Drives the game's dialogue sequencer commands and Lua functions through DialogueCommandsJob,
 * with one job method per fact. Each method returns the lines it logged while a conversation ran,
 * and the facts compare those lines exactly and in order, so the order of steps inside a job is
 * part of what is checked. Each test class's constructor points TALVINEX_DATA at a new folder
 * under the temp path; xUnit builds a new instance for every fact, so each fact gets its own data
 * folder.
 */
using System.IO;
using TalviNex.Player;
using Xunit;

namespace TalviNex.Tests
{
    // The game's sequencer commands, each run as a conversation line's sequence on the dialogue manager.
    public class DialogueSequencerCommandsTests
    {
        /// <summary>
        /// A new Guid in N format gives a folder name without dashes that no other fact shares.
        /// </summary>
        public DialogueSequencerCommandsTests() => System.Environment.SetEnvironmentVariable("TALVINEX_DATA",
            Path.Combine(Path.GetTempPath(), "TalviNexTests", System.Guid.NewGuid().ToString("N")));

        /// <summary>
        /// Moving an NPC changes which scenes are loaded. SetPlayerPositionY only changes height
        /// and leaves Ellie in DontDestroyOnLoad, either from a number or from a marker's y.
        /// </summary>
        [Fact]
        public void MoveCommandsCarryNpcsAndThePlayerBetweenLevelsOntoMarkersAndPoints()
        {
            // The Stump and ForestGate markers give the same points, (7, 5) and (10, -2), whether
            // an NPC or Ellie moves there. A missing NPC and an unknown scene named Nowhere both
            // still report done without moving anyone. The destination can be read from a Lua
            // variable, and that move also leaves the HUD shown.
            Assert.Equal(new[]
            {
                "MoveScene(Mira, Forest, Stump): done; Mira in Forest at (7, 5); scenes Village, Forest",
                "TeleportNPCWithTag(Tom, Forest, ForestGate): done; Tom in Forest at (10, -2)",
                "MoveScene(Nobody, Forest, Stump): done; scenes Village, Forest",
                "SetPlayerPositionY(2.5): done; Ellie in DontDestroyOnLoad at (0, 2.5)",
                "SetPlayerPositionY(Well): done; Ellie in DontDestroyOnLoad at (0, 4)",
                "TeleportPlayer(Village, 1, 1): done; Ellie in Village at (1, 1); scenes Village",
                "PlayerMoveScene(Forest, Stump): done; Ellie in Forest at (7, 5); scenes Untitled, Forest",
                "TeleportPlayer(Village, -4, 2): done; Ellie in Village at (-4, 2); scenes Untitled, Village",
                "TeleportPlayerCharacter($Variable[\"Destination\"], ForestGate): done; Ellie in Forest at (10, -2); scenes Untitled, Forest; HUD shown True",
                "TeleportPlayerCharacter(Forest, 6, 3, false): done; Ellie in Forest at (6, 3)",
                "TeleportPlayerCharacter(Nowhere, 1, 1): done; Ellie in Forest at (6, 3)",
            }, DialogueCommandsJob.Moves());
        }

        /// <summary>
        /// While the delivery page is open, the line is held and the dialogue panel's alpha is 0;
        /// leaving the page ends the conversation and restores alpha 1.
        /// </summary>
        [Fact]
        public void DeliveryCommandsHoldTheLineWhileThePageIsOpenReportTheResultCompleteTheQuestAndTheStashLoadsBack()
        {
            // The shared tail of every line logged once the page has shut.
            const string closed = "page open False, conversation ended, dialogue panel alpha 1";
            // Handing in 3 of 5 twigs leaves 2 in the bag and 3 of 4 in the stash, so
            // DeliveryResult stays false. The stash survives a save under Delivery_Rosa and a load
            // after being emptied. Topping it up to 4 twigs and 2 oil makes the result true. The
            // quest version marks the quest successful and counts one more delivery.
            Assert.Equal(new[]
            {
                "OpenDeliveryUI(RosaFence, Rosa, false): page open True, conversation held, dialogue panel alpha 0; rows Twig 0 (bag 5, stash 0/4), Lamp oil 0 (bag 2, stash 0/2)",
                "3 twigs handed in, page left: done; " + closed + "; stash twig 3, oil 0, bag twig 2, oil 2; DeliveryResult false",
                "saved under Delivery_Rosa, stash emptied: twig 0, oil 0",
                "loaded: stash twig 3, oil 0",
                "opened again, filled: done; " + closed + "; stash twig 4, oil 2, bag twig 1, oil 0, money +0; DeliveryResult true",
                "OpenDeliveryUI(RosaFence, Rosa, false); CloseDeliveryViewer()@1: done; " + closed + "; DeliveryResult false",
                "OpenDeliveryUIWithQuest(Q_RosaFence, Rosa): rows Twig 4 (bag 4, stash 0/4), Lamp oil 2 (bag 2, stash 0/2); filled and handed in: done; " + closed +
                    "; bag twig 0, oil 0; quest Successful, deliveries counted +1",
            }, DialogueCommandsJob.Delivery());
        }

        [Fact]
        public void DeliveryViewerLinesShowTheOrderOnThePreviewAndViewerPagesAndClose()
        {
            // Both openers show the same order text and differ only in which page opens. Closing
            // clears both the page name and the on-screen text.
            const string shown = "; on screen 'Apples for the pie | Apple x5 | 100 Coins'", closed = "CloseDeliveryViewer(): done; open ''; on screen ''";
            Assert.Equal(new[]
            {
                "OpenDeliveryViewer(AppleOrder): done; open 'DeliveryPreview'" + shown, closed,
                "OpenDeliveryViewerWithQuest(Q_AppleOrder, Mira): done; open 'DeliveryViewer'" + shown, closed,
            }, DialogueCommandsJob.Viewer());
        }

        [Fact]
        public void FriendshipActionsFromDialogueStopAtTodaysAllowanceUntilTheNightsReset()
        {
            // Each Talk adds 4 and uses one of Talk's two daily allowances, so the third Talk is
            // refused. The reset message restores Talk to 2. Gift uses its own allowance. Across
            // +18 points Anna stays at level 0.
            Assert.Equal(new[]
            {
                "PerformFriendshipAction(Anna, Talk): done; [Anna Talk +4] Anna level 0, Talk left 1",
                "PerformFriendshipAction(Anna, Talk): done; [Anna Talk +4] Anna level 0, Talk left 0",
                "PerformFriendshipAction(Anna, Talk): done; [Anna Talk refused] Anna level 0, Talk left 0",
                "SendMessage(ResetAllFriendshipActionPerformAllowances, , FriendshipReset): done; [] Anna level 0, Talk left 2",
                "PerformFriendshipAction(Anna, Gift): done; [Anna Gift +10] Anna level 0, Talk left 2",
            }, DialogueCommandsJob.Friendship());
        }

        [Fact]
        public void ScreenCommandsShakeTheCameraCoverTheScreenNameTheZoneAndHoldOnAPopup()
        {
            // The shake's noise is read mid-shake at 0.5 s and is back to 0 once done. Both iris
            // transitions, including TransitionIn without a duration, have finished by 0.6 s.
            Assert.Equal(new[]
            {
                "ShakeCamera(CloseUpCam, 2, 1.5): noise 2 after 0.5 s; done, noise 0",
                "TransitionOut(Iris, 0.5): done; screen covered 1 after 0.6 s",
                "TransitionIn(Iris): done; screen covered 0 after 0.6 s",
                "ShowZoneEnterText(Forest): done; on screen 'Whispering Forest'",
                "ShowStaticPopup(Popups/Notice): popup shown True; closed: done",
            }, DialogueCommandsJob.Screen());
        }

        [Fact]
        public void CutsceneLinesShowThePanelsCutsceneByNameTheAdoptedCatsAndHideThem()
        {
            // The state where both panels are hidden with no cutscene named, logged at the start
            // and after every hide.
            const string none = "CutscenePanel hidden []; CustomCutscene Panel hidden []";
            // The adopt command shows a cutscene named Adopt_ plus the adopted cat on the main
            // panel. Custom cutscenes use a separate panel, and each hide returns both panels to
            // the shared hidden state.
            Assert.Equal(new[]
            {
                "at first: " + none,
                "ShowCutscene(Opening): done; CutscenePanel shown [Opening]; CustomCutscene Panel hidden []",
                "HideCutscene(): done; " + none,
                "ShowAdoptCatCutscene() (adopted Milo): done; CutscenePanel shown [Adopt_Milo]; CustomCutscene Panel hidden []",
                "HideCutscene(): done; " + none,
                "ShowCustomCutscene(Fireworks): done; CutscenePanel hidden []; CustomCutscene Panel shown [Fireworks]",
                "HideCustomCutscene(Fireworks): done; " + none,
                "ShowCustomCutscene(Lanterns): done; CutscenePanel hidden []; CustomCutscene Panel shown [Lanterns]",
                "HideCustomCutscene(Lanterns): done; " + none,
            }, DialogueCommandsJob.Cutscenes());
        }

        [Fact]
        public void HoldAndReleaseLinesMakeEllieCarryACopyAndLetItGo()
        {
            // HoldObject spawns a clone, so the lantern count goes to 1 and release is blocked
            // while Ellie holds it. ReleaseObject removes the clone. PrepareStore with nothing
            // held changes nothing.
            Assert.Equal(new[]
            {
                "at first: carrying nothing, allow release True, lanterns 0",
                "HoldObject(Ellie, Lantern): done; carrying Lantern(Clone), allow release False, lanterns 1",
                "ReleaseObject(Ellie): done; carrying nothing, allow release True, lanterns 0",
                "PrepareStore(): done; carrying nothing, allow release True, lanterns 0",
            }, DialogueCommandsJob.Holding());
        }

        [Fact]
        public void CraftingLuaReadsUnlocksAndRecipesAndTheCatalogueHoldsTheLineUntilLeftOrTheChairIsCrafted()
        {
            // The three flags and counts are read through Lua before and after the chair recipe is
            // registered. The catalogue lists the chair and 11 blanks, and it holds the line until
            // left. A held submit spends 3 wood and 50 money (5→2, 80→30). Only confirming the
            // result popup ends the line and sends Craft_Chair. ForceUIClose shuts the open
            // catalogue without recording any exit.
            Assert.Equal(new[]
            {
                "at first: crafting open false, false, false; recipes 0, 0, 0",
                "chair recipe registered, crafting opened: crafting open true, true, true; recipes 1, 0, 0",
                "OpenCollectiblesCraftingUI(): open 'GridCatalogUI', Chair + 11 blank, dialogue panel alpha 0, conversation held True",
                "left the catalogue: done; open '', dialogue panel alpha 1",
                "again, the chair picked: open 'NewDelivery'; wood 5, money 80, chairs 0",
                "held submit: wood 2, money 30, chairs 1; result popup shown",
                "popup confirmed: done; sent [Craft_Chair], open '', dialogue panel alpha 1",
                "ForceUIClose() with 'GridCatalogUI' open: done; open '', exits []",
            }, DialogueCommandsJob.Crafting());
        }

        [Fact]
        public void OpenLoadUIHoldsTheLineWithThePanelHiddenUntilTheListCloses()
        {
            // The line is held, with the dialogue panel hidden, until the player closes the save
            // list; only then does the conversation end.
            Assert.Equal(new[]
            {
                "OpenLoadUI(): save list open True, dialogue panel alpha 0, conversation held",
                "the player closes the list: done; save list open False, dialogue panel alpha 1, conversation ended",
            }, DialogueCommandsJob.LoadUI());
        }

        [Fact]
        public void OpenItemTradingCatalogPausesAndHoldsTheLineThroughATradeUntilCancelled()
        {
            // The catalogue pauses the game and hides the HUD until it is cancelled. The offer
            // reads pebbles offered over the price of 5: seven pebbles allow one brooch (7 / 5,
            // ×1), and after the trade 2 / 5 allows none. Leaving a trade returns to the catalogue
            // with the line still held; cancel alone ends the conversation and unpauses the game.
            Assert.Equal(new[]
            {
                "OpenItemTradingCatalog(Nell): open True, paused True, HUD shown False; bag 0; info 'Brooch'; phrase 'Anything catch your eye?'; events []; conversation held",
                "brooch picked: open True; offer ×0 (0 / 5); bag Pebble x7, Bread x3, -, -, -, -",
                "all the pebbles offered: offer ×1 (7 / 5)",
                "held submit: bag Brooch x1, Bread x3, -, -, -, -; offer ×0 (2 / 5); popup shown",
                "trade left, back to the catalogue: open True, paused True, HUD shown False; bag 0; info 'Brooch'; phrase 'Anything catch your eye?'; events []; conversation held",
                "cancel: done; open False, paused False, HUD shown True; bag 0; info 'Brooch'; phrase 'Anything catch your eye?'; events []; conversation ended",
            }, DialogueCommandsJob.Trading());
        }

        [Fact]
        public void TheBubbleSizerPicksTheBubbleByLineCountOnceTheTypewriterHasShownTheLine()
        {
            // The first logged line is checked only at its end; the next two are compared exactly.
            var lines = DialogueCommandsJob.Bubble();
            Assert.EndsWith("after the screen woke True", lines[0]);
            // One line of text gets the Small bubble, and three lines get the Medium one. In both
            // cases the text is hidden on the frame the size is chosen and shown afterwards, with
            // the same frame offsets.
            Assert.Equal(new[]
            {
                "'Good morning!': bubble Small, text hidden that frame True, shown after True; frame offsets (2.00, 3.00) (-2.00, -3.00)",
                "'The lantern went out. / The well is dark. / Could you bring oil?': bubble Medium, text hidden that frame True, shown after True; frame offsets (2.00, 3.00) (-2.00, -3.00)",
            }, lines.GetRange(1, 2));
        }

        [Fact]
        public void OpenManagementUIOpensTheEquippedBroomsticksRepairPageAndHoldsTheLineUntilClosed()
        {
            // The repair page lists one repair kit row at 0 of 2 and pauses input. The line is
            // held until the page closes, which unpauses input and ends the conversation.
            Assert.Equal(new[]
            {
                "OpenManagementUI(): page open True, dialogue panel alpha 0, input paused True, conversation held; rows RepairKit_Name 0/2",
                "closed: done; page open False, dialogue panel alpha 1, input paused False, conversation ended",
            }, DialogueCommandsJob.Management());
        }
    }

    // The game's Lua functions and their data, each run from a conversation line's script on the dialogue manager.
    public class DialogueLuaFunctionsTests
    {
        /// <summary>
        /// The same per-fact data folder as the sequencer tests; it matters here because one fact
        /// counts save files.
        /// </summary>
        public DialogueLuaFunctionsTests() => System.Environment.SetEnvironmentVariable("TALVINEX_DATA",
            Path.Combine(Path.GetTempPath(), "TalviNexTests", System.Guid.NewGuid().ToString("N")));

        [Fact]
        public void TimeFunctionsSetKeepAndAddTimeUnlessPausedAndAManualSaveLoadsBack()
        {
            var lines = DialogueCommandsJob.LuaTime();
            // A -1 in SetDateTime keeps that field, so only the day (to 8) and the minute (to 0)
            // change. AddTime(3, 50, false) from 20:15 gives 24:05, which rolls over to 0:05 on
            // the 9th, with the day of week wrapping from 6 to 0. The next AddTime with false
            // leaves the clock as it was, while the same call with true adds the hour.
            Assert.Equal(new[]
            {
                "SetDateTime(1000, 3, 7, 9, 30): 1000/3/7 9:30, day of week 5; light (1.00, 0.92, 0.83)",
                "SetDateTime(-1, -1, 8, -1, 0): 1000/3/8 9:0, day of week 6; light (1.00, 0.90, 0.80)",
                "SetTime(20, 15): 1000/3/8 20:15, day of week 6; light (0.35, 0.39, 0.60)",
                "AddTime(3, 50, false): 1000/3/9 0:5, day of week 0; light (0.61, 0.55, 0.60)",
                "AddTime(1, 0, false): 1000/3/9 0:5, day of week 0; light (0.61, 0.55, 0.60)",
                "AddTime(1, 0, true): 1000/3/9 1:5, day of week 0; light (0.67, 0.60, 0.60)",
                "SaveManually(): 1000/3/9 1:5, day of week 0; light (0.67, 0.60, 0.60)",
                "save files +1",
                "SetDateTime(1001, 1, 1, 6, 0): 1001/1/1 6:0, day of week 4; light (1.00, 0.80, 0.60)",
            }, lines.GetRange(0, 9));
            // Only the start of the load line is pinned. It must bring the clock back from
            // 1001/1/1 to the manual save taken at 1:05 on 1000/3/9; the minutes are left free.
            Assert.StartsWith("LoadLatestManualSaveFile(): clock 1000/3/9 01:", lines[9]);
        }

        [Fact]
        public void PlayerFunctionsGrowTheBagSwitchToolsAndSendTheConversantAnEvent()
        {
            // AddInventorySlotSize(2.9) adds 2 slots, so the fraction is dropped, and the Apple
            // takes one of the 6. Tool names match case-sensitively: 'quill' returns false. The
            // FSM event only reaches Mira while she is the conversant, after which she is no
            // longer there.
            Assert.Equal(new[]
            {
                "at first: 4 slots, 4 free",
                "GiveItem('Apple', 2); AddInventorySlotSize(2.9): 6 slots, 5 free",
                "AddInventorySlotSize(-1): 5 slots, 4 free",
                "SetToolAvailable('Quill', false): false, fishing rod true",
                "SetToolAvailable('quill', true): false",
                "SetToolAvailable('Quill', true): true",
                "SendEventForFSM('Greeted') with no conversant: Mira there True",
                "SendEventForFSM('Greeted') talking to Mira: Mira there False",
                "logs: expand Garden East; save auto False by Bed, Gold 250, LunaCoin 0, Ritoring 0",
            }, DialogueCommandsJob.LuaPlayer());
        }

        [Fact]
        public void WorldFunctionsRevealPresentsOnceReadThePotsRepairContextAndTheNoticeBoard()
        {
            const string note = "Anna's note level updated False, name updated False, unread presents ";
            // Revealing the same present twice still lists it once among the unread presents. The
            // unlock reward reads false until it is marked received.
            Assert.Equal(new[]
            {
                "RevealPeoplePresent('Anna', 'Cake'): " + note + "[Cake], unlocked [], unread memos []",
                "RevealPeoplePresent('Anna', 'Cake'): " + note + "[Cake], unlocked [], unread memos []",
                "asked: false, reward received false",
                "MarkAsReceivedPeoplePresentUnlockReward('Anna'): false, reward received true",
                "NotifyNoteUIUnlockMessage('Anna'): " + note + "[Cake, Cake, Trout], unlocked [Cake, Trout], unread memos []",
                "pot durability: 6/20 (0.30000001192092896); after that conversation: -1/-1 (-1)",
                "NotifyQuestHeaderMessage('Q_Lantern'): header 'Find the lantern | Main quest'",
                "herb quest posted: false; after the night's posts true",
            }, DialogueCommandsJob.LuaWorld());
        }

        [Fact]
        public void PotionDeliveryFunctionsGenerateCheckAbandonFailAndLogAndACorruptQuestIsDroppedOnLoad()
        {
            const string offers = "Diane offers [Diane_Daily_0 WaitingToStart, Diane_Daily_1 WaitingToStart], journal []";
            // A format string with the outcome in {0}, shared by the Abandoned and Failed log
            // lines.
            const string log = "delivery {0} for Diane (GreenForest, Easy): SpeedPotion x2, HealPotion x1 for Money 120";
            // Accepting one daily quest disables the other offer, since only one may be accepted
            // at a time. Abandoning puts the quest back as WaitingToStart after the other offer.
            // Each failed quest is logged once when destroyed. A loaded quest that has lost its
            // delivery data is dropped from the offers.
            Assert.Equal(new[]
            {
                "GeneratePotionDeliveryQuests('Diane'): " + offers,
                "may accept Diane_Daily_1: true",
                "Diane_Daily_0 accepted (one at most): may accept another false; Diane offers [Diane_Daily_1 Disabled], journal [Diane_Daily_0 Active]",
                "AbandonPotionDeliveryQuest('Diane_Daily_0'): logs: " + string.Format(log, "Abandoned") + "; Diane offers [Diane_Daily_1 WaitingToStart, Diane_Daily_0 WaitingToStart], journal []",
                "both accepted, FailPotionDeliveryQuests('Diane'): failed Diane_Daily_1, Diane_Daily_0",
                "DestroyAllFailedPotionDeliveryQuest('Diane'): logs: " + string.Format(log, "Failed") + "; " + string.Format(log, "Failed") + "; Diane offers [], journal []",
                "DestroyPotionDeliveryQuests, GeneratePotionDeliveryQuests: " + offers,
                "a save loaded while Diane_Daily_0 has lost its delivery data: Diane offers [Diane_Daily_1 WaitingToStart], journal []",
            }, DialogueCommandsJob.LuaPotions());
        }
    }
}
