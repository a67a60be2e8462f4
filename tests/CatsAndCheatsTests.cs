/*
 * Drives the cat, villager, pathing, cutscene, log, console-cheat, story and hotkey systems
 * through the same job runner. Run plays a named scenario with no console input, checks its exit
 * code and returns its printed report. Most tests match fixed lines of that report. The rest call
 * a job's Setup and then work on the static managers and components directly. State such as
 * CatDataManager, the loaded scenes and the player loop is shared, so each test starts from its
 * own Setup or Run. Console input is fed as newline-separated commands whose echoed results are
 * matched line by line.
 */
using System.IO;
using System.Linq;
using TalviNex.Cat;
using TalviNex.Player;
using Xunit;
using Zone = TalviNex.Cat.Utility.VillageZone;

namespace TalviNex.Tests
{
    public class CatsAndCheatsTests
    {
        /// <summary>
        /// Fails the test at once on a non-zero exit code, so later text checks are made only
        /// against a run that finished.
        /// </summary>
        static string Run(string job, params string[] args)
        {
            var output = new StringWriter();
            Assert.Equal(0, Jobs.Run(job, args, new StringReader(""), output));
            return output.ToString();
        }

        [Fact]
        public void BowlFoodBringsTheCatThatLovesItAndSpawnsAreSaved()
        {
            var text = Run("cats");
            // The cat that loves the bowl's food comes and eats it: the bowl shows no food
            // afterwards and the cat is marked spawned.
            Assert.Contains("zone B: active Nabi, hiding Luna, bowl cat Nabi (loving True, spawned True), bowl food -", text);
            Assert.Contains("zone C: active -, hiding -", text);
            Assert.Contains("garden: Coco", text);
            Assert.Contains("Nabi: level 0, points 5, foods [Tuna]", text);
            Assert.Contains("fed milk through Lua: Luna: level 0, points 1, foods [Milk]", text);
            Assert.Contains("loaded (same as saved: True)", text);
            Assert.Contains("village: Milo at 2, Nabi at 11; traces: Bori at 3, Luna at 13", text);
            // Once the player has looked at them, every trace becomes a village cat, listed in
            // order of position, and the trace list is left empty.
            Assert.Contains("the player looks at the traces: Milo at 2, Bori at 3, Nabi at 11, Luna at 13; traces: ; Bori hiding False", text);
            Assert.Contains("garden scene: Coco at 20", text);
            // Carriage returns are removed so the two-line checks match on any newline style.
            // Looking twice shows the cat and opens its page only once.
            Assert.Contains("bowl B: food False, empty True, cat effect True, loving True, like False\nlooked twice: the cat shown 1, the page opened 1, spawned False", text.Replace("\r", ""));
            Assert.Contains("zone B: active Luna, hiding Momo, bowl cat Luna (loving False, spawned True), bowl food -\nbowl B: food False, empty True, cat effect True, loving False, like True", text.Replace("\r", ""));
        }

        [Fact]
        public void EmptiedBowlLoadsAsNotSpawnedAndNeutralFoodBringsNoCat()
        {
            CatsJob.Setup();
            // Zone B's spawn data is the same object before and after the resets, so this
            // reference sees their effects.
            var bowl = CatsJob.Spawns.CatSpawnDataWithVillage[Zone.B];
            bowl.BowlItem = CatsJob.Tuna;
            CatsJob.Run(CatsJob.Spawns.ResetSpawnData());
            // The first reset brings the tuna-loving cat, which eats the food; the second finds
            // the bowl empty and clears the spawned flag.
            CatsJob.Run(CatsJob.Spawns.ResetSpawnData());
            Assert.False(bowl.SpawnedCatBowlData.IsSpawned);
            // Every savable on the savers object is saved, then every one is loaded, each routine
            // run to completion before the next starts.
            foreach (var saver in CatsJob.Savers.GetComponents<Save.AbstractMonoSavable>()) CatsJob.Run(saver.Save());
            foreach (var saver in CatsJob.Savers.GetComponents<Save.AbstractMonoSavable>()) CatsJob.Run(saver.Load());
            // The not-spawned state of the emptied bowl survives a save and load.
            Assert.False(CatsJob.Spawns.CatSpawnDataWithVillage[Zone.B].SpawnedCatBowlData.IsSpawned);

            var zoneA = CatsJob.Spawns.CatSpawnDataWithVillage[Zone.A];
            zoneA.BowlItem = CatsJob.Bread;
            // Bread is a food that no cat loves, so after a reset it stays in the bowl and no cat
            // comes.
            CatsJob.Run(CatsJob.Spawns.ResetSpawnData());
            Assert.Same(CatsJob.Bread, zoneA.BowlItem);
            // No cat unlocks bread as a preferred food. A cat with no unlocked list counts as an
            // empty one.
            foreach (var cat in CatDataManager.DynamicCatDataDictionary.Values) Assert.DoesNotContain(CatsJob.Bread.ID, cat.UnlockedPreferFoodItems ?? new uint[0]);
        }

        [Fact]
        public void AdoptedCatsScheduleAndUnhappinessRunNightlyUntilGivenUp()
        {
            var text = Run("catadopt");
            Assert.Contains("can adopt Coco: False; can adopt Milo: True", text);
            Assert.Contains("adopted Milo: tokens left 0, friendship level 3, max level data False; can adopt again: False", text);
            // Unhappiness rises each night while the adopted cat's needs go unmet, and each
            // threshold brings its own signal state and icon.
            Assert.Contains("night 2: schedule Day Garden, Night Bedroom (now Night), unhappiness 180, state FirstUnhappySignal, icon firstUnhappySignalSprite", text);
            Assert.Contains("night 3: schedule Day Kitchen, Night Bedroom (now Night), unhappiness 300, state SuggestGiveUp, icon suggestGiveUpSprite", text);
            Assert.Contains("SuggestGiveUp (seen); icon hidden", text);
            // Petting and playing lower the unhappiness from 300 to 250 and step the state back.
            Assert.Contains("night 4 (petted and played): unhappiness 250, state SecondUnhappySignal", text);
            Assert.Contains("loaded: schedule Day Kitchen, Night Bedroom (same as saved: True), unhappiness 300", text);
            Assert.Contains("visit 1 to Kitchen at 10:00: cat Milo, first schedule WaitForPlayer", text);
            Assert.Contains("visit 2 to Kitchen at 10:00: cat Milo, first schedule Wander", text);
            // Giving up removes the adoption, drops the friendship level from 3 to 2, counts the
            // give-up in Lua, and clears both schedule slots.
            Assert.Contains("given up: adopted False, Milo level 2, max level data True, give-ups (Lua) 1, schedule 'Day , Night '", text);
        }

        [Fact]
        public void EachLoadKeepsOneNightlyUpdateAndNoTokenMeansNoAdoption()
        {
            CatAdoptJob.Setup();
            // Removes the only adoption token, so the check below must refuse.
            CatAdoptJob.Bag.RemoveItem(new Opsive.UltimateInventorySystem.Core.DataStructures.ItemInfo(Opsive.UltimateInventorySystem.Core.InventorySystemManager.GetItemDefinition("Cat_Adopt_Item"), 1));
            Assert.False(TalviNex.Cat.Utility.CheckCanAdoptCat("Milo"));
            // AdoptCat is called directly, without the token check, so the nightly update can
            // still be watched.
            CatDataManager.AdoptCat("Milo");
            var giveUp = GameplayIngredients.Manager.Get<GiveUpCatManager>();
            giveUp.InitializeOnLoad();
            // The second call stands for a second load; it must not add another nightly update.
            giveUp.InitializeOnLoad();
            GameplayIngredients.Manager.Get<AdoptedCatScheduleManager>().Initialize();
            CatAdoptJob.Night();
            // After one night the unhappiness must be exactly 80; a duplicated update would raise
            // it further.
            Assert.Equal(80, giveUp.CurrentUnhappyPoint);
        }

        [Fact]
        public void OffScreenVillagerCrossesTheGateAndSpawnsOnItsPathWhenItsSceneLoads()
        {
            var text = Run("npcplaces");
            // Off screen, the baker moves along the schedule as positions only, with no object in
            // any scene.
            Assert.Contains("08:10 baker at Village 5; in a loaded scene: no", text);
            Assert.Contains("08:30 baker at Shop 0; in a loaded scene: no", text);
            // Once the shop scene loads, the baker is spawned on its path at its current position
            // under the scene's root.
            Assert.Contains("08:32 (shop loaded) baker at Shop 1; in a loaded scene: Shop x 1 under Root", text);
            Assert.Contains("09:00 baker at Shop 4", text);
            Assert.Contains("18:30 (night: home) baker at Village 10; in a loaded scene: no", text);
            // The chosen schedule indices are saved, then changed, and loading restores the saved
            // choice.
            Assert.Contains("schedule choice saved as [0, 0], changed to [1, 1], loaded: [0, 0]", text);
            Assert.Contains("(scene changes seen 1) and the baker at x 7 leaves it: baker at Shop 7", text);
        }

        [Fact]
        public void PathInputStepsTheCharacterToItsTargetThenTheInteractCommandTalks()
        {
            var text = Run("pathmove");
            // At speed 5 the path input takes 36 steps to reach x 3, then the character faces the
            // villager as its talk target.
            Assert.Contains("speed 5: 36 steps to x 3.00; path found; end of path; talk target Villager", text);
            Assert.Contains("interact command: Villager: interaction by Talk (Talk)", text);
            // Even at speed 1000 no single step exceeds 0.6, so reaching -6 takes 15 steps.
            Assert.Contains("speed 1000 back to (-6, 0): 15 steps (one step at most 0.6) to x -6.00", text);
        }

        [Fact]
        public void CutsceneBindsByNameWalksTheWaypointsAndStopsAfterItsLastFixedStep()
        {
            var text = Run("cutscene");
            // Tracks bind by name; the camera track names no object and is left unbound.
            Assert.Contains("bindings: Walk -> Ellie, Cameras -> -, Fill -> Gauge", text);
            Assert.Contains("shots in timeline order: CloseUpCam, WideCam", text);
            Assert.Contains("t 1.52: Ellie (3.0, 0.0) look (1, 0), fill 0.76, Playing", text);
            Assert.Contains("t 2.28: Ellie (4.0, 0.6) look (0, 1), fill 1.00, Playing", text);
            // After its last step the director is paused at time 0, with Ellie left at the final
            // waypoint.
            Assert.Contains("t 0.00: Ellie (4.0, 2.0) look (0, 1), fill 1.00, Paused", text);
        }

        [Fact]
        public void TrackBinderSkipsALeadingMarkersTrackAndStopsAtAMissingObject()
        {
            CutsceneJob.Setup();
            var timeline = UnityEngine.ScriptableObject.CreateInstance<UnityEngine.Timeline.TimelineAsset>();
            var markers = timeline.CreateTrack<SpriteRendererRadialFillAmountTrack>("Markers");
            var walk = timeline.CreateTrack<CharacterMovementTrack>("Walk");
            var fill = timeline.CreateTrack<SpriteRendererRadialFillAmountTrack>("Fill");
            var director = new UnityEngine.GameObject("Director").AddComponent<UnityEngine.Playables.PlayableDirector>();
            director.playableAsset = timeline;
            var binder = director.gameObject.AddComponent<TimelineTrackBinder>();
            // Keys are track indices and values object names: Ellie exists, Nobody does not, and
            // Gauge does.
            Player.Rows.Set(binder, "_bindingObjects", new IntStringDictionary { [0] = "Ellie", [1] = "Nobody", [2] = "Gauge" });
            binder.BindObjectsToTimeline();
            // Key 0 ends up on the Walk track, so the leading Markers track is passed over and
            // stays unbound.
            Assert.Null(director.GetGenericBinding(markers));
            Assert.Same(CutsceneJob.Ellie, director.GetGenericBinding(walk));
            // Key 1 names no object, and binding stops there, so Fill is left unbound even though
            // key 2 names an existing object.
            Assert.Null(director.GetGenericBinding(fill));
        }

        [Fact]
        public void EveryInGameSchemaIsWrittenWithTheClocksTimeAndFiledPerSchema()
        {
            var text = Run("logs");
            // The game-time field comes from the in-game clock, while the timestamp field follows
            // the real clock as the job sets it.
            Assert.Contains("{\"ItemID\":\"itemID\",\"Location\":\"location\",\"ItemCount\":9,\"IsAttractionSpot\":true,\"CurrentSaveFileID\":null,\"GameTime\":\"1000/03/07 21:30:00\",\"Timestamp\":\"2026-01-01T09:00:00\",\"SchemaName\":\"Fishing\"", text);
            Assert.Contains("\"SchemaName\":\"UnstuckTeleport\"", text);
            // Each schema is written to its own file, named after the schema with a .jsonl
            // extension.
            Assert.Contains("saved in-game logs: 26 files (Brewing.jsonl, CandyDelivery.jsonl, CraftCollectible.jsonl, ...)", text);
        }

        [Fact]
        public void ConsoleCommandsRunByNameWithItemsQueuedUntilTheConsoleCloses()
        {
            var text = Run("cheats");
            // The command list is printed in sorted order.
            Assert.Contains("gold, item.give, item.remove, setToolAvailable, setToolAvailableAll, set_time", text);
            Assert.Contains("console open: game time paused False, player input False", text);
            // Item commands are queued while the console is open, so no apples arrive until it
            // closes.
            Assert.Contains("> item.give Apple 3: ok; apples 0", text);
            Assert.Contains("> FixCamera: No command found with the name 'FixCamera'", text);
            // Closing the console applies the queued three apples and restores the time scale and
            // player input.
            Assert.Contains("console closed: game time paused False, time scale 1, player input True; apples 3, money 500, witch money 20, recipes force-unlocked True, dialogue skippable True", text);
            // After the console has closed, the removal of two apples shows at once.
            Assert.Contains("> item.remove Apple 2: ok; apples 1", text);
        }

        [Fact]
        public void TheSystemCheatsOfEachFileRunFromTheConsoleAndAWrongOrMissingArgumentIsRefused()
        {
            var input = "set_time 21 30\nset_time x\nfix-cam\nForceHUDShow\nSetHUDVisibility off\nSetHUDVisibility on\nSetPlayerZPosition 2\n" +
                "ApplyOthersStatusEffect Swift\nApplyPotionStatusEffect Apple\nApplyPotionStatusEffect SwiftPotion\nTeleportPlayer Nowhere\nUnlockMiniMap\nUnlockMiniMap Forest\n" +
                "SetGodMode true\nSetGodMode maybe\nUnlockPresent Anna Apple\nUnlockPresentAll Anna\n" +
                "Unlock Bat false\nSetMaximumFrameRate 500\nResetFrameRate\nSetLocale ko\nSetLocale en\nRegisterFishByName Carp\nRegisterRandomFish\nAddFriendshipPoint Anna 5\n" +
                "EnableCheat\nGiveProp Harp 2\nterrain-show\nTeleport Meadow 3 4\nPauseGameTimeToggle\nset_time_scale 2\n";
            var output = new StringWriter();
            Assert.Equal(0, Jobs.Run("cheats", new string[0], new StringReader(input), output));
            var text = output.ToString();
            // Each expected line is matched on its own, so the order of console output is not
            // checked.
            foreach (var line in new[] {
                "terrain-hide, terrain-show, unfix-cam",
                "21:30:00, game time paused False", "> set_time x: Cannot parse 'x' as Int32",
                "> fix-cam: ok; log: [SystemCommands] fix-cam : 카메라 고정 됨; follow camera on nothing",
                "> ForceHUDShow: ok; game time paused False, HUD shown True", "> SetHUDVisibility off: ok; HUD shown False, version label shown False",
                "> SetPlayerZPosition 2: ok; player at (0.00, 0.00, 2.00)", "> ApplyOthersStatusEffect Swift: ok; effects [Swift(Other)], move speed x1.5",
                "> ApplyPotionStatusEffect Apple: Object reference not set to an instance of an object.", "> ApplyPotionStatusEffect SwiftPotion: ok; effects [Swift(Potion)], move speed x1.5",
                "> TeleportPlayer Nowhere: ok; log: 'Nowhere'는 없는 게임 레벨입니다.", "> UnlockMiniMap: No command found with the name 'UnlockMiniMap' taking 0 argument(s)\n",
                "> UnlockMiniMap Forest: ok; map Forest unlocked True, updated True",
                "> SetGodMode true: ok; fatigue invincible True, stamina invincible True", "> SetGodMode maybe: Cannot parse 'maybe' as Boolean",
                "> UnlockPresent Anna Apple: ok; Anna's presents known [Apple]", "> UnlockPresentAll Anna: ok; Anna's presents known [Apple, Cake, Rock]", "> Unlock Bat false: ok;", "; pages unlocked [Bat]",
                "> SetMaximumFrameRate 500: ok; log: [PerformanceCommands] 최대 프레임 설정 됨 : 240; frame rate cap 240", "> SetLocale ko: ok; log: [현지화] 게임 언어가 'ko'으로 설정되었습니다.; locale ko",
                "> RegisterFishByName Carp: ok; log: [Fishing] Carp [★] /", "; fish registered [Carp]", "> RegisterRandomFish: ok; log: [Fishing] ", "> AddFriendshipPoint Anna 5: ok; Anna level 0, points 5, announced [Anna Cheat +5]",
                "> EnableCheat: ok; move speed x6", "> GiveProp Harp 2: ok; log: [PropDataInventory] 'Harp'는 없는 id 입니다.",
                "> terrain-show: ok; terrain preview renderers 1, tiles alpha 0.3", "> Teleport Meadow 3 4: ok; player at (3.00, 4.00, 0.00) in Meadow, game time paused False",
                "21:30:00, game time paused True", "console closed: game time paused True, time scale 2," })
                Assert.Contains(line, text);
        }

        [Fact]
        public void ToolCheatsChangeWhichOfEllieToolsAreAvailableAndAnIndexPastTheListChangesNothing()
        {
            var output = new StringWriter();
            // Index 0 is the hand, index 9 is past the list, and x cannot be parsed as an index.
            Assert.Equal(0, Jobs.Run("cheats", new string[0], new StringReader("setToolAvailable 0 false\nsetToolAvailable 9 true\nsetToolAvailable x true\nsetToolAvailableAll\n"), output));
            var text = output.ToString();
            foreach (var line in new[] {
                "> setToolAvailable 0 false: ok; tools available [FishingRod, Quill, CatToy], in hand FishingRod",
                "> setToolAvailable 9 true: ok; tools available [FishingRod, Quill, CatToy], in hand FishingRod",
                "> setToolAvailable x true: Cannot parse 'x' as Int32",
                "> setToolAvailableAll: ok; tools available [Hand, FishingRod, Quill, CatToy], in hand FishingRod", "console closed:" })
                Assert.Contains(line, text);
        }

        [Fact]
        public void TeleportPlayerTakesEllieToTheGameLevelsEnvironmentAndClosesTheConsoleAndAnUnknownLevelIsWarned()
        {
            // The last command checks that items queued after a teleport are still given out when
            // the console closes.
            var input = "TeleportPlayer Meadow\nTeleport Meadow 3 4\nTeleportPlayer Meadow\nTeleportPlayer Nowhere\nTeleportPlayer\nitem.give Apple 1\n";
            var output = new StringWriter();
            Assert.Equal(0, Jobs.Run("cheats", new string[0], new StringReader(input), output));
            var text = output.ToString();
            foreach (var line in new[] {
                "> TeleportPlayer Meadow: ok; player at (7.00, -2.00, 0.00) in Meadow, game time paused False, scenes [Untitled, Meadow], console open False",
                "> Teleport Meadow 3 4: ok; player at (3.00, 4.00, 0.00) in Meadow, game time paused False, scenes [Meadow], console open True",
                "> TeleportPlayer Meadow: ok; player at (7.00, -2.00, 0.00) in Meadow, game time paused False, scenes [Meadow], console open False",
                "> TeleportPlayer Nowhere: ok; log: 'Nowhere'는 없는 게임 레벨입니다.", "> TeleportPlayer: No command found with the name 'TeleportPlayer' taking 0 argument(s)",
                "> item.give Apple 1: ok; apples 0", "console closed: game time paused False, time scale 1, player input True; apples 1," })
                Assert.Contains(line, text);
        }

        [Fact]
        public void AConversationStartsFourFramesAfterTheConsoleClosesAndAnUnknownOneDoesNot()
        {
            // The Silent form starts a conversation by title and logs a missing one; the plain
            // form takes numbers, and an unknown one starts nothing.
            var input = "Dialogue.StartConversation.Silent Anna_Greeting\nDialogue.StartConversation 1 1\nDialogue.StartConversation 999\n" +
                "Dialogue.StartConversation.Silent Nobody\nDialogue.StartConversation x\nitem.give Apple 1\n";
            var output = new StringWriter();
            Assert.Equal(0, Jobs.Run("cheats", new string[0], new StringReader(input), output));
            var text = output.ToString();
            foreach (var line in new[] {
                "> Dialogue.StartConversation.Silent Anna_Greeting: ok; conversation active, title Anna_Greeting, line 'Good morning, Ellie!'",
                "> Dialogue.StartConversation 1 1: ok; conversation active, title Anna_Greeting, line 'The lake is frozen today.'",
                "> Dialogue.StartConversation 999: ok; no conversation active",
                "> Dialogue.StartConversation.Silent Nobody: ok; log: Dialogue System: Conversation 'Nobody' not found in database or has no valid entry.; no conversation active",
                "> Dialogue.StartConversation x: Cannot parse 'x' as Int32", "console closed: game time paused False, time scale 1, player input True; apples 1," })
                Assert.Contains(line, text);
        }

        [Fact]
        public void StorylineJumpsToThePrologueOrToTheVillageWithThePrologueCleared()
        {
            var text = Run("storyline");
            // The prologue start moves the clock and loads the scenes its opening needs.
            Assert.Contains("start: clock 1000/1/1 08:00:10, scenes Untitled, WitchHouse, CM03_Train", text);
            Assert.Contains("Ellie in GreenForest4 at (46, -27), scenes Untitled, GreenForest4", text);
            // All 13 steps of the village start succeed, and the nodes of the first one are
            // checked in both of their states.
            Assert.Contains("(all 13 of 13 succeeded, nodes of the first: True/True)", text);
            Assert.Contains("switched off: 27 of 27; switched on: Eventer_WitchBookShelf, (Obsolete)EventChecker_EnterVillage_00, Interactable_SleepBlock", text);
            Assert.Contains("variables: BenchPosible True, BlockSleepType Main_EnterVillage, Extractor 2, Rosie's first talk True", text);
            // The village start closes the bench under the name the story's parts use; no stray variable is made.
            Assert.False(PixelCrushers.DialogueSystem.DialogueLua.GetVariable("System.BenchPossible").HasReturnValue);
        }

        [Fact]
        public void QuickSaveKeysWorkOnlyWithCheatsEnabled()
        {
            var text = Run("quicksave");
            Assert.Contains("cheats off, F5: quick saves 0", text);
            // Quick-save file names are matched only by their prefix.
            Assert.Contains(": quick saves 1 (QuickSave_...)", text);
            // Clock readings are cut off before their last digits, so small timing differences do
            // not break the match.
            Assert.Contains("cheats off, F9: clock 1000/2/9 06:3", text);
            Assert.Contains("cheats on, F9: clock 1000/2/3 14:0", text);
            Assert.Contains("cheats on, F4: save list open False", text);
        }

        [Fact]
        public void DeveloperHotkeysAnswerOnlyWithCheatsEnabled()
        {
            var text = Run("devkeys");
            // Keeps only the report before cheats were turned on, so the checks on it cover the
            // cheats-off keys alone.
            var off = text.Substring(0, text.IndexOf("cheats on"));
            Assert.Contains("F5: debug text lines 0, speed x1 (MoveSpeed 2), clock 1000/2/3 14:00:12", off);
            // With cheats off, holding the speed key never multiplies speed by 6.
            Assert.DoesNotContain("x6", off);
            // With cheats on, holding V multiplies MoveSpeed 2 by 6 to 12, and releasing it sets
            // it back.
            Assert.Contains("holding V: debug text lines 5, speed x6 (MoveSpeed 12)", text);
            Assert.Contains("V released: debug text lines 5, speed x1 (MoveSpeed 2)", text);
            Assert.Contains("F5: debug text lines 5, speed x1 (MoveSpeed 2), clock 1000/2/4 02:00:03", text);
            Assert.Contains("Player Z: 0.5 | <Pause> |", text);
            Assert.Contains("|   Current: UI |", text);
            Assert.Contains("F10: alpha 1, map UI, log: [", text);
            Assert.Contains(") Bench / Bench | [", text);
            Assert.Contains("F10 again: alpha 0, text ''", text);
            Assert.Contains("F2: encyclopedia drawer shown True, cursor visible True; F2 again: shown False, cursor visible False", text);
        }

        [Fact]
        public void TheAdoptedCatPlaysTheFirstOneOffEventWhoseConditionHoldsOncePerDay()
        {
            var text = Run("catevents");
            // On day 1 there is no bed and Milo is not at max level, so the first event whose
            // condition holds is waiting for the player.
            Assert.Contains("day 1, 10:00, no bed, Milo level 3 not max: schedule WaitForPlayer, at (0, 0) under AdoptedCatSpawner", text);
            Assert.Contains("day 2, 07:00: schedule SleepOnBed, at (3, 1.4375) under CatBed", text);
            // The fetch event drops one tuna at the cat's position.
            Assert.Contains("day 3, 07:00: schedule FetchItem, at (6, 2) under AdoptedCatSpawner; dropped: 1 Tuna at (6, 2)", text);
            // The dates each one-off event was played survive a save, a clear and a load.
            Assert.Contains("saved, cleared and loaded: FetchItem played 1000/1/4 07:00:00, UseBed played 1000/1/3 07:00:00, WaitingPlayer played 1000/1/2 10:00:00", text);
            // On the same day no event plays again, and with no bed in the new room the cat falls
            // back to waiting for the player.
            Assert.Contains("same day (no bed in the new room): schedule WaitForPlayer", text);
        }

        [Fact]
        public void AOneOffEventOfAnotherLetterTimeDoesNotPlayInTheScheduledScene()
        {
            CatEventsJob.Setup();
            // Builds the LivingRoom scene when it is loaded: the spawner and controller are wired
            // while the object is inactive, then activated.
            UnityEngine.SceneManagement.SceneManager.RegisterSceneBuilder("LivingRoom", scene =>
            {
                var go = new UnityEngine.GameObject("AdoptedCatSpawner");
                go.SetActive(false);
                var spawner = go.AddComponent<AdoptedCatSpawner>();
                Rows.Set(spawner, "_sceneName", "LivingRoom");
                var controller = go.AddComponent<OneTimeCatScheduleController>();
                Rows.Set(controller, "_adoptedCatSpawner", spawner);
                var wander = UnityEngine.ScriptableObject.CreateInstance<global::NodeCanvas.StateMachines.FSM>();
                wander.name = "Wander";
                Rows.Set(controller, "_defaultSchedule", wander);
                // The only one-off event belongs to the Night letter time and has its properties
                // set directly.
                controller.OneTimeSchedules = new IOneTimeCatSchedule[] { Rows.Make<WaitingPlayerOneTimeCatSchedule>("<LetterTime>k__BackingField", "Night", "<AdoptedCatSpawner>k__BackingField", spawner) };
                go.SetActive(true);
            });
            UnityEngine.SceneManagement.SceneManager.LoadScene("LivingRoom", UnityEngine.SceneManagement.LoadSceneMode.Additive);
            // Three frames give the scene time to load and the controller time to choose a
            // schedule.
            UnityEngine.PlayerLoopRunner.RunFrames(3);
            // The event of another letter time is not played, so the default Wander schedule runs.
            Assert.StartsWith("schedule Wander, at (0, 0)", CatEventsJob.Cat());
            // Its played flag is either absent or false.
            Assert.False(OneTimeScheduleSharedData.TryGetIsPlayedScheduleValue(typeof(WaitingPlayerOneTimeCatSchedule).ToString(), out var played) && played);
        }

        [Fact]
        public void TheAdoptedCatsBowlOnlyMarksItSpawnedAndLeavesTheZoneToOthers()
        {
            CatsJob.Setup();
            CatDataManager.SetAdoptedCatData("Nabi");
            CatsJob.Spawns.CatSpawnDataWithVillage[Zone.B].BowlItem = CatsJob.Tuna;
            // A fixed seed makes the random choice of zone cats the same on every run.
            UnityEngine.Random.InitState(3);
            CatsJob.Run(CatsJob.Spawns.ResetSpawnData());
            var zoneB = CatsJob.Spawns.CatSpawnDataWithVillage[Zone.B];
            // Tuna is the food Nabi loves, but as the adopted cat Nabi is only marked spawned and
            // is not placed in the zone.
            Assert.True(CatDataManager.GetCatData("Nabi").IsSpawned);
            Assert.NotEqual("Nabi", zoneB.SpawnCatData.ActiveCatDataAsset.ID);
            Assert.NotEqual("Nabi", zoneB.SpawnCatData.HideCatDataAsset.ID);
            // The bowl keeps its tuna for the zone's other cats.
            Assert.Same(CatsJob.Tuna, zoneB.BowlItem);
        }

        [Fact]
        public void AnEmptyScheduleSlotFallsBackToTheDefaultScheduleAndResetsItsIndex()
        {
            NpcPlacesJob.Setup();
            var day = NpcPlacesJob.Baker.ScheduleContainer.SchedulesByTime[0];
            // The second selectable slot is emptied, while the saved choice below still points at
            // it.
            day.SelectableSchedule = new[] { day.SelectableSchedule[0], null };
            var selected = new System.Collections.Generic.List<int> { 1, 0 };
            // Index 1 now finds no schedule, so the default in slot 0 is returned.
            Assert.Same(day.SelectableSchedule[0], NpcPlacesJob.Baker.ScheduleContainer.GetSelectedScheduleByTime("Day", selected));
            // The selection list is corrected in place to point at the default.
            Assert.Equal(0, selected[0]);
        }

        [Fact]
        public void MoveCommandNeverReversesOnNegativeSpeed()
        {
            Boot.Start(null, null);
            UnityEngine.PlayerLoopRunner.RunFrames(1);
            // One frame is run first so deltaTime is above zero; with a zero frame time, no
            // movement could show whatever the speed.
            Assert.True(UnityEngine.Time.deltaTime > 0);
            var body = new UnityEngine.GameObject("Mover").transform;
            ((ICommand)new MoveCommand(body, UnityEngine.Vector2.right, -5f)).Execute();
            // A negative speed leaves the body where it was instead of moving it left.
            Assert.Equal(0f, body.position.x);
        }
    }
}
