/*
 * Drives the player-side jobs for conversations, the encyclopedia, item drops, durability,
 * sequencer commands, keywords, deliveries, potion quests and the Lua bridge, and pins their
 * printed results. Most tests call a job's Run method, which returns lines or writes to a
 * StringWriter, and compare the text exactly, so any change in a job's wording fails here. A few
 * tests call the encyclopedia and delivery APIs directly after a job's Setup, to reach cases the
 * scripted runs don't print. Every test works in its own data folder, which the constructor sets
 * up.
 */
using System.IO;
using System.Linq;
using TalviNex.Player;
using Xunit;

namespace TalviNex.Tests
{
    public class DialogueDeliveriesAndEncyclopediaTests
    {
        /// <summary>
        /// xUnit builds a new instance for each test, so every test points TALVINEX_DATA at a fresh
        /// folder under the temp path, named by a hyphen-free GUID; state written there by one test
        /// is not seen by another.
        /// </summary>
        public DialogueDeliveriesAndEncyclopediaTests() => System.Environment.SetEnvironmentVariable("TALVINEX_DATA",
            Path.Combine(Path.GetTempPath(), "TalviNexTests", System.Guid.NewGuid().ToString("N")));

        [Fact]
        public void ConversationLinesSetAnnasFaceAndEllie_sFaceWithHerHatAndAnUnknownFaceOrActorIsRefused()
        {
            var output = new StringWriter();
            // Jobs.Run takes the job name, the arguments, an input reader and the output writer;
            // the test expects it to return 0.
            Assert.Equal(0, Jobs.Run("faces", new string[0], new StringReader(""), output));
            var text = output.ToString();
            // Setting Anna's face must leave Ellie's face and hat at none.
            Assert.Contains("[SetFace(Anna, Smile)]: Anna's face Smile; Ellie's face none, hat none", text);
            // SetPlayerFace takes a face and a hat and applies both to Ellie.
            Assert.Contains("Ellie: \"I can't eat pie...\" [SetPlayerFace(Sad, Straw)]: Anna's face Smile; Ellie's face Sad, hat Straw", text);
            // An unknown face name is only a warning, tagged with the panel, and Anna keeps Smile.
            Assert.Contains("[SetFace(Anna, Angry)]: Anna's face Smile; Ellie's face Sad, hat Straw; warnings: Subtitle Panel 1: no face named 'Angry'", text);
            // An unknown actor is reported as an error rather than a warning, and no face changes.
            Assert.Contains("SetFace(Nobody, Smile): Anna's face Smile; Ellie's face Sad, hat Straw; errors: Nobody(이)라는 Actor가 없습니다!", text);
        }

        [Fact]
        public void EncyclopediaPagesUnlockRankUpReachThemeRewardsAndLoadBack()
        {
            var lines = EncyclopediaJob.Run();
            // Each line is one step of a single scripted run, so state carries over. The second
            // unlock of Slime returns False yet still raises the count to 2. The two task scores
            // move its tier from none to B to S, and the theme's creature count and reached
            // rewards follow. After the reset the entries are locked again but keep their counts
            // and tiers, and loading brings back the unlock states and the use count of 3.
            Assert.Equal(new[]
            {
                "unlock Slime: True; again: False; Slime: Unlock, count 2, tier -",
                "Slime task +3: Slime: Unlock, count 2, tier B; Green Forest creatures 3/5, rewards reached: GF_Creature_60",
                "Lua: qualified True, received False; marked, received True",
                "Slime task +5: Slime: Unlock, count 2, tier S; Green Forest creatures 5/5, rewards reached: GF_Creature_60 GF_Creature_100; first S rank 'Slime'; achievements: ACH_UNLOCK_ENCYCLOPEDIA_CREATURE_S_GREENFOREST",
                "recipes from Lua: HealPotion: Unlock, count 0, tier -; SpeedPotion: Unlock, count 0, tier -, uses 3; unlocked creatures 1; achievements: ACH_UNLOCK_ENCYCLOPEDIA_CREATURE_S_GREENFOREST ACH_UNLOCK_ALL_ENCYCLOPEDIA_GREENFOREST",
                "after a reset: Slime: Lock, count 2, tier S; SpeedPotion: Lock, count 0, tier -, uses 0",
                "loaded: Slime: Unlock, count 2, tier S; HealPotion: Unlock, count 0, tier -; SpeedPotion: Unlock, count 0, tier -, uses 3; Bat: Lock, count 0, tier -",
            }, lines);
        }
            [Fact]
        public void ItemsDropOnlyWhereAllowedAndWhenDroppable()
        {
            // Gem is refused as not droppable wherever the player stands, while the third step
            // shows Apple refused because of the place. Drop events count only successful drops,
            // and the second Apple drop lands as its own stack beside the first instead of
            // merging.
            Assert.Equal(new[]
            {
                "drop 2 Apple: dropped; bag Apple x3, Gem x2; on the ground [Apple x2]; drop events 1",
                "drop 1 Gem: This item can't be dropped.; bag Apple x3, Gem x2; on the ground [Apple x2]; drop events 1",
                "drop 1 Apple: You can't drop items here.; bag Apple x3, Gem x2; on the ground [Apple x2]; drop events 1",
                "drop 1 Gem: This item can't be dropped.; bag Apple x3, Gem x2; on the ground [Apple x2]; drop events 1",
                "drop 3 Apple: dropped; bag Gem x2; on the ground [Apple x2, Apple x3]; drop events 2",
            }, ItemDropJob.Run());
        }

        [Fact]
        public void DurabilityIsClampedLatchesExhaustionOnceAndLoadsBack()
        {
            var lines = DurabilityJob.Run();
            // Durability stays between 0 and the maximum of 10. Consuming 8 from 6 stops at 0 and
            // sets the exhausted flag with one message, further consumption adds no message, and
            // recovering past the maximum stops at 10. Values may be fractional. A new object in
            // the next session starts full, and loading by key restores 7.5.
            Assert.Equal(new[]
            {
                "new: 10/10, exhausted False, messages 0",
                "consume 4: 6/10, exhausted False, messages 0",
                "consume 8: 0/10, exhausted True, messages 1",
                "consume 1: 0/10, exhausted True, messages 1",
                "recover 3: 3/10, exhausted False, messages 1",
                "recover 20: 10/10, exhausted False, messages 1",
                "consume 2.5: 7.5/10, exhausted False, messages 1",
                "next session, new: 10/10, exhausted False, messages 1",
                "loaded 'Vehicle_Broomstick_broom_1_Durability' (True): 7.5/10, exhausted False, messages 1",
            }, lines);
        }
            [Fact]
        public void TimeCommandsSetAndMoveTheClockAndFinish()
        {
            // Only the text before '; light' is compared, which leaves out the lighting part. A
            // line without that marker makes IndexOf return -1 and Substring throw, and the test
            // fails.
            var clocks = SequencerJobs.Time().Select(line => line.Substring(0, line.IndexOf("; light")));
            // SetDate with -1 as the year keeps year 1000 and moves the time to midnight.
            // SetTargetTime to an hour already passed (05:00 after 06:00) goes on to that hour of
            // the next day.
            Assert.Equal(new[]
            {
                "SetDateTime(1000, 3, 7, 9, 30): done; clock 1000/3/7 09:30:00",
                "AddHour(4): done; clock 1000/3/7 13:30:00",
                "AddTime(2, 45): done; clock 1000/3/7 16:15:00",
                "SetTime(20): done; clock 1000/3/7 20:15:00",
                "SetDate(-1, 4, 1): done; clock 1000/4/1 00:00:00",
                "SetTargetTime(6, 0): done; clock 1000/4/1 06:00:00",
                "SetTargetTime(5, 0): done; clock 1000/4/2 05:00:00",
            }, clocks);
        }

        [Fact]
        public void PresentationCommandsCountHidesAndPausesAndStopFxFinishes()
        {
            // Hides and pauses are counted per target. After HideHUD(Quest) and HideHUDAll,
            // ShowHUDAll brings back only the basic HUD. Input stays paused after one
            // Resume(input) because both Pause(input) and Pause() paused it. An unknown HUD name
            // is still reported done, with nothing changed. FadeOut covers the screen over time,
            // not at once.
            Assert.Equal(new[]
            {
                "HideHUD(Quest): done; HUD basic True, quest False",
                "HideHUDAll(): done; HUD basic False, quest False",
                "ShowHUDAll(): done; HUD basic True, quest False",
                "ShowHUD(Quest): done; HUD basic True, quest True",
                "HideHUD(Quests): done; HUD basic True, quest True",
                "Pause(input): done; input paused True, game time paused False",
                "Pause(): done; input paused True, game time paused True",
                "Resume(input): done; input paused True, game time paused True",
                "Resume(time): done; input paused True, game time paused False",
                "Resume(input): done; input paused False, game time paused False",
                "HideDialoguePanel(): done; panel alpha 0",
                "ShowDialoguePanel(): done; panel alpha 1",
                "FadeOut(0.5): done; screen covered 0",
                "after 0.6 s: screen covered 1",
                "FadeIn(): done; after 0.6 s: screen covered 0",
                "PlayFx(Sparkle): done; effect Sparkle True",
                "StopFx(): done; effect Empty True",
            }, SequencerJobs.Presentation());
        }
            [Fact]
        public void ItemCommandsGiveThroughThePopupTakeRecoverAndFinish()
        {
            var lines = SequencerJobs.Items();
            // The popup text between '3 | ' and the closing quote isn't pinned, so the first line
            // is checked only at its ends. While the popup waits, the command keeps running and
            // the bag holds no Apple yet.
            Assert.StartsWith("GiveItemWithPopup(Apple, 3): popup shows '3 | ", lines[0]);
            Assert.EndsWith("', still running; bag Apple x0", lines[0]);
            // Giving Pebble is reported done with the bag unchanged. With 12 Gems offered, the bag
            // takes 9 and the 3 left over go out by mail after confirmation.
            Assert.Equal(new[]
            {
                "confirmed: done; bag Apple x3",
                "RemoveItem(Apple, 2): done; bag Apple x1",
                "RecoverFatigue(-1, 0.5): done; fatigue 50",
                "PlayerPrefsSetInt(SeenIntro, 1): done; SeenIntro 1",
                "UnequipVehicle(): done; bag Apple x1",
                "GiveItemWithPopup(Pebble, 1): done; bag Apple x1",
                "GiveItemOrSendMailOnFailWithPopup(Gem, 12): mail sign True",
                "confirmed: done; bag Gem x9; mails AddItemFailsafeSendMail [Gem x3]",
            }, lines.Skip(1));
        }
            [Fact]
        public void SceneCommandsPlaceObjectsLoadScenesAndMoveIntoTheForest()
        {
            // SetPlayerPositionX takes only the marker's x and keeps y at 6. TeleportPlayerWithTag
            // loads the target scene and unloads the old one, whereas TeleportNPC only adds Forest
            // to the loaded scenes. A teleport of an unknown NPC is still reported done.
            Assert.Equal(new[]
            {
                "SetPosition(Mira, 2, 3): done; Mira in Village at (2, 3)",
                "SetPosition(Mira, Well): done; Mira in Village at (3, 4)",
                "SetPlayerPosition(5, 6): done; Ellie in Village at (5, 6)",
                "SetPlayerPositionX(Well): done; Ellie in Village at (3, 6)",
                "LoadScene(Forest): done; scenes Village, Forest",
                "UnloadScene(Forest): done; scenes Village",
                "TeleportNPC(Mira, Forest, 8, 1): done; Mira in Forest at (8, 1); scenes Village, Forest",
                "TeleportPlayerWithTag(Forest, ForestGate): done; Ellie in Forest at (10, -2); scenes Forest",
                "TeleportNPC(Nobody, Forest, 0, 0): done; scenes Forest",
            }, SequencerJobs.Scenes());
        }
            [Fact]
        public void KeywordsAreAcquiredThroughThePopupListedAskedAboutAndLoadBack()
        {
            // The removal's seconds follow the frames the conversation lines take.
            var lines = KeywordJob.Run();
            // The seconds on this line vary, so it is checked by prefix and then removed. The
            // later lines move up by one before the exact comparison.
            Assert.StartsWith("Lua RemoveKeyword Moonstone: Keyword list [OldMap (keyword)]; removed on 1000/3/7 09:03:0", lines[4]);
            lines.RemoveAt(4);
            // Adding Moonstone twice counts as two acquisition events (1 + 2 = 3). Asking actor 5
            // a second time returns False. Pressing down on the last entry stays on it, and going
            // right twice ends on the Contents page. Taking OldMap back while the panel is open
            // rebuilds the panel with Moonstone alone.
            Assert.Equal(new[]
            {
                "GiveKeywordWithPopup(OldMap): popup shows 'OldMap (keyword)', still running; acquired False",
                "confirmed: done; acquired True (Lua True) on 1000/3/7 09:01:30; events 1",
                "Lua GiveKeyword Moonstone twice, Festival: events 3; Keyword list [Moonstone (keyword), OldMap (keyword)]; Content list [Festival (keyword)]",
                "ask actor 5 about OldMap: True, again: False; actor 9: False; contacts [5], updated True",
                "metadata reset: OldMap contacts []",
                "loaded: OldMap contacts [5], updated True, acquired on 1000/3/7 09:01:30",
                "Anna says 'What do you want to know?': panel 'Keywords' [Moonstone (keyword), OldMap (keyword)], on Moonstone (keyword), dots Selected Deselected, arrows False/True",
                "down: panel 'Keywords' [Moonstone (keyword), OldMap (keyword)], on OldMap (keyword), dots Selected Deselected, arrows False/True",
                "down, pick: panel closed; Anna says 'The old map leads to the lake.'",
                "Anna says 'What do you want to know?': panel 'Keywords' [Moonstone (keyword), OldMap (keyword)], on OldMap (keyword), dots Selected Deselected, arrows False/True",
                "right twice: panel 'Contents' [Festival (keyword)], on Festival (keyword), dots Deselected Selected, arrows True/False",
                "right twice, pick: panel closed; Anna says 'I know nothing about that.'",
                "Anna says 'What do you want to know?': panel 'Contents' [Festival (keyword)], on Festival (keyword), dots Deselected Selected, arrows True/False",
                "cancel: panel closed; conversation over",
                "Anna says 'What do you want to know?': panel 'Contents' [Festival (keyword)], on Festival (keyword), dots Deselected Selected, arrows True/False",
                "OldMap taken back, left: panel 'Keywords' [Moonstone (keyword)], on Moonstone (keyword), dots Selected Deselected, arrows False/True; Anna says 'What do you want to know?'",
            }, lines);
        }

        [Fact]
        public void AConversationClipHoldsTheTimelineAtItsEndUntilTheConversationEnds()
        {
            var output = new System.IO.StringWriter();
            Assert.Equal(0, Jobs.Run("conversationtrack", new string[0], new System.IO.StringReader(""), output));
            // The conversation clip holds the timeline at 2.0 while Intro runs, even 2 s later.
            // Once the conversation ends, the timeline moves on by the 0.5 s. The expected text
            // uses bare line feeds, so the output must use them too.
            Assert.Contains("1.5 s: timeline at 2.0 (Playing), conversation Intro\n2 s later: timeline at 2.0 (Playing), conversation Intro\n" +
                "conversation continued to its end, 0.5 s: timeline at 2.5 (Playing), conversation none\n", output.ToString());
            // A clip at the end of the timeline leaves it paused at 0.0 with Outro still running.
            Assert.Contains("(the last clip ends the timeline): timeline at 0.0 (Paused), conversation Outro", output.ToString());
        }
            [Fact]
        public void DeliveriesBuildUpInTheClientsStashAndPayOnCompletion()
        {
            // Hand-ins move Apples from the bag into the stash kept for the order at the client.
            // Completing the order pays 100 and clears the stash. An instant hand-in takes Apples
            // straight from the bag. Unknown clients and unknown orders are refused with False.
            Assert.Equal(new[]
            {
                "client Mira registered True; order AppleOrder kept at Mira: bag Apple x8, stash Apple x0, money 0",
                "hand in 3: bag Apple x5, stash Apple x3, money 0",
                "hand in 2: bag Apple x3, stash Apple x5, money 0",
                "completed: bag Apple x3, stash none, money 100",
                "instant hand-in of 2: bag Apple x1, stash none, money 100",
                "unknown client: False; unknown order: False",
            }, DeliveryJob.Run());
        }
            [Fact]
        public void DialogueLuaCallsTheGamesLuaFunctions()
        {
            var lines = LuaBridgeJob.Run();
            // Only the tail of the first line is pinned: it must end with these function names, in
            // this order.
            Assert.EndsWith("among them AdjustUserIntStat, IsAnyVehicleEquipped, DeliveryResult, SetDropAllowed, CheckQuestIsPosted", lines[0]);
            Assert.Equal(new[]
            {
                "stat: 5 (manager 5)",
                "achievement before false, after true",
                "vehicle equipped false",
                "last delivery succeeded true",
                "drop allowed after SetDropAllowed(false): False",
            }, lines.Skip(1));
        }
            [Fact]
        public void EncyclopediaRefusesWritesOutsideAProgressionCheckAndCombinedThemes()
        {
            EncyclopediaJob.Setup();
            // Dirty flags may be set only during a theme progression check; outside one, both
            // calls throw.
            Assert.Throws<Encyclopedia.NotCheckingThemeProgressionException>(() => Encyclopedia.SetUnlockCountDirty("Slime", 1));
            Assert.Throws<Encyclopedia.NotCheckingThemeProgressionException>(() => Encyclopedia.SetTaskDirty("Slime", EncyclopediaJob.SlimeTask));
            // GetThemeProgress takes a single theme, so a flag combination of two themes is
            // refused.
            Assert.Throws<System.InvalidOperationException>(() =>
                Encyclopedia.GetThemeProgress(LevelTheme.LevelThemeType.GreenForest | LevelTheme.LevelThemeType.RainbowForest, Encyclopedia.DataType.Creature));
            // An entry missing from the data can't be unlocked, and right after Setup no reward is
            // reached.
            Assert.False(Encyclopedia.UnlockOrCountUp("Dragon"));
            Assert.False(Encyclopedia.IsThemeRewardReachedByID("GF_Creature_60"));
        }

        [Fact]
        public void EncyclopediaCountsStopAtTheMaximumAndATaskRankUpIsReadOnce()
        {
            EncyclopediaJob.Setup();
            // Of five calls, only the first reports a new unlock. The count stops at 3.
            var unlockedNow = Enumerable.Range(0, 5).Select(_ => Encyclopedia.UnlockOrCountUp("Slime")).ToArray();
            Assert.Equal(new[] { true, false, false, false, false }, unlockedNow);
            Assert.Equal(3, Encyclopedia.GetEncyclopediaInfo("Slime").UnlockCount);
            EncyclopediaJob.SlimeTask.AddScore(1);
            // After one point, CheckTaskDirty reports the change once and then returns False.
            Assert.True(Encyclopedia.CheckTaskDirty("Slime", EncyclopediaJob.SlimeTask));
            Assert.False(Encyclopedia.CheckTaskDirty("Slime", EncyclopediaJob.SlimeTask));
            // Another point does not make the task dirty again, so the check stays False.
            EncyclopediaJob.SlimeTask.AddScore(1);
            Assert.False(Encyclopedia.CheckTaskDirty("Slime", EncyclopediaJob.SlimeTask));
        }
            [Fact]
        public void PotionDeliveryQuestsAreGeneratedOnceAndWithheldWhileTheGroupIsFull()
        {
            // Generating again for Diane keeps the same two quests. Accepting one fills the group,
            // so the other is Disabled though still offered. Taking it back returns both to
            // WaitingToStart, in a new order.
            Assert.Equal(new[]
            {
                "generated for Diane: Diane_Daily_0 WaitingToStart: SpeedPotion x2, HealPotion x1; Diane_Daily_1 WaitingToStart: SpeedPotion x2, HealPotion x1",
                "generated again: 2 quests",
                "accepted Diane_Daily_0: can accept another False; still offered Diane_Daily_1 Disabled: SpeedPotion x2, HealPotion x1",
                "taken back: can accept True; offered Diane_Daily_1 WaitingToStart: SpeedPotion x2, HealPotion x1; Diane_Daily_0 WaitingToStart: SpeedPotion x2, HealPotion x1",
                "destroyed: 0 quests",
            }, PotionQuestsJob.Run());
        }
            [Fact]
        public void HandInsNeedTheOrderRegisteredAndReRegisteringKeepsTheStash()
        {
#pragma warning disable CS0618
            var order = DeliveryJob.Setup();
            var bag = DeliveryJob.Player.MainItemCollection;
            // Submitting before the order is registered does nothing, so the bag keeps all 8
            // Apples.
            DeliveryJob.Client.DeliverySubmit(new DeliveryUIData(DeliveryJob.Client, order, order.OfferingList, DeliveryJob.Player, DeliveryJob.Stashes, false), new[] { 3 });
            Assert.Equal(8, bag.GetItemAmount(ItemsJob.Apple));
            DeliveryJob.Client.RegisterDelivery(order);
            DeliveryJob.Client.DeliverySubmit(new DeliveryUIData(DeliveryJob.Client, order, order.OfferingList, DeliveryJob.Player, DeliveryJob.Stashes, false), new[] { 3 });
            // Registering the order again keeps the 3 Apples already in its stash.
            DeliveryJob.Client.RegisterDelivery(order);
            Assert.Equal(3, DeliveryJob.Stashes.GetItemCollection("AppleOrder").GetItemAmount(ItemsJob.Apple));
            // Unregistering removes the stash collection without paying. The Apples in it are not
            // returned: the bag still holds 5.
            DeliveryJob.Client.UnregisterDelivery(order);
            Assert.Null(DeliveryJob.Stashes.GetItemCollection("AppleOrder"));
            Assert.Equal(5, bag.GetItemAmount(ItemsJob.Apple));
            Assert.Equal(0, InventoryUtility.GetMoney());
#pragma warning restore CS0618
        }
    }
}
