/*
 * Runs named jobs through Jobs.Run and checks the text they print, and drives single graph tasks
 * directly. The direct tests first call a job's Setup, which fills that job's static objects (the
 * cat dummy, the spawner's spots, Mira, Ellie, the walker). Setup therefore has to run before
 * those objects are read. They then start a NodeCanvas graph on a game object with Graphs.Start.
 * Time is advanced with PlayerLoopRunner frames or seconds, and the asserts read the graph owner's
 * state and blackboard or the scene objects.
 */
using System.IO;
using System.Linq;
using NodeCanvas.Framework;
using TalviNex.NodeCanvas;
using TalviNex.Player;
using Xunit;

namespace TalviNex.Tests
{
    public class GraphTasksTests
    {
        /// <summary>
        /// Feeds the job an empty input and asserts it returns 0, so a failing job fails the test
        /// before any of its text is checked. Returns everything the job wrote.
        /// </summary>
        static string Run(string job, params string[] args)
        {
            var output = new StringWriter();
            Assert.Equal(0, Jobs.Run(job, args, new StringReader(""), output));
            return output.ToString();
        }

        /// <summary>
        /// Returns the first line starting with the prefix, with a trailing carriage return removed
        /// so CRLF output compares the same. Returns null when nothing matches, and the caller's
        /// Substring or Split then throws and fails the test.
        /// </summary>
        static string Line(string text, string start)
        {
            foreach (var line in text.Split('\n')) if (line.StartsWith(start)) return line.TrimEnd('\r');
            return null;
        }

        [Fact]
        public void CatTasksDressTheDummyPlayTheTransitionAndPickTheSignalConversation()
        {
            var text = Run("cattasks");
            Assert.Contains("director: adopted Milo, given up 0 times; dummy now Milo (Milo)", text);
            Assert.Contains("after Sleep the graph picks Walk: Walk_A x20", text);
            Assert.Contains("transition Sleep > Walk: SleepLie, LieUp in 2.0 s", text);
            // Carriage returns are stripped so this multi-line expectation, joined with '\n',
            // matches whatever line ending the job wrote.
            Assert.Contains("interaction: Cat_Meow\nstopped: none\nflee: Cat_Hiss\nflee again at once: none\nflee 2 s later: Cat_Hiss", text.Replace("\r", ""));
            Assert.Contains("happy: state Happy, signal check holds, title ''", text);
            Assert.Contains("two nights without care: state FirstUnhappySignal, signal check passed, title 'Milo_Sulk'", text);
            Assert.Contains("signal seen: state FirstUnhappySignal, signal check holds, title ''", text);
            Assert.Contains("reset while sulking: state FirstUnhappySignal, unhappiness 180", text);
            Assert.Contains("reset after giving up was suggested: state Happy, unhappiness 0", text);
            Assert.Contains("given up: adopted '' (False), Milo given up 1 time(s)", text);
            Assert.Contains("all cats off: active none", text);
            // 21 is the length of "village cats active: " and 20 the length of "all cats on:
            // active ". Both lines are compared only after their prefixes, so turning every cat on
            // must give exactly the village's active list.
            Assert.Equal(Line(text, "village cats active: ").Substring(21), Line(text, "all cats on: active ").Substring(20));
        }
    

        [Fact]
        public void ConsolidatedScreenOpensOnlyAnUnlockedPageAndClosingHandsTheInputBack()
        {
            var text = Run("consolidateui");
            // While the notebook is locked, opening the Note page leaves no current page and
            // pushes nothing onto the input list. Once unlocked, the same request opens the UI and
            // closes the info hub.
            Assert.Contains("notebook locked, open Note: current page none, hub open, graph done, input []", text);
            Assert.Contains("unlocked, open Note: current page Note, hub open, graph done, input [open DefaultUI/ConsolidateUI; close HUD/ConsolidateInfoHUB]", text);
            Assert.Contains("close: current page Note, hub closed, graph done, input [close DefaultUI/ConsolidateUI]", text);
            Assert.Contains("after close: hub closed at y 0, dot off, map Playing", text);
        }
    

        [Fact]
        public void SpotTasksTakeMoveAndReleaseTheSpawnersSpots()
        {
            var text = Run("spawnspots");
            // The graph's spot task takes Spot0 first, so the spawner's own tries later fill only
            // spots 1 and 2.
            Assert.Contains("graph took Spot0 at (0.00, 0.00, 0.00): Spot0 taken, Spot1 free, Spot2 free", text);
            Assert.Contains("three tries: Slime(Clone) at spot 1, Slime(Clone) at spot 2; Spot0 taken, Spot1 taken, Spot2 taken; results broken into 1 object(s)", text);
            Assert.Contains("graph released Spot0: Spot0 free, Spot1 taken, Spot2 taken", text);
            // Moving a spawn to Spot0 frees the spot it held (Spot1) and takes Spot0 instead.
            Assert.Contains("spawn moved to Spot0: Slime(Clone) at spot 0, Slime(Clone) at spot 2; Spot0 taken, Spot1 free, Spot2 taken", text);
            Assert.Contains("released its own spot: Spot0 taken, Spot1 free, Spot2 free", text);
        }
    

        [Fact]
        public void EffectTasksApplyAndReadEffectsAndStatTasksAdjustStatsAndWaitForTheAchievement()
        {
            var text = Run("effectstats");
            Assert.Contains("applied: move speed on with 3 use(s), stun uses -1, stun state 'Standing'; effects [MoveSpeed, Stun]", text);
            // -2147483648 is int.MinValue: this is the value read for the stun's uses once the
            // effect has ended and left the effect list.
            Assert.Contains("2 s later: stun off, its uses read -2147483648; effects [MoveSpeed]", text);
            Assert.Contains("stats: potions 10, distance 12.5; waiting for the achievement: state GetUserFloatStat", text);
            Assert.Contains("unlocked: achieved True, waiting for the achievement: passed", text);
        }
    

        [Fact]
        public void TeleportTasksWaitForTheMoveAndFailOnAPlaceTheCatalogLacks()
        {
            var text = Run("teleporttasks");
            // At 0.2 s the waiting teleport is still running and Mira has already been placed at
            // the target. Only after 2.2 s does the graph end. A destination the catalog lacks
            // ends the task at 0.2 s and leaves her where she was.
            Assert.Contains("to marker Well: after 0.2 s waiting at (3.00, 4.00, 0.00); after 2.2 s done, Mira in Village at (3.00, 4.00, 0.00)", text);
            Assert.Contains("to catalog's Bridge_1: after 0.2 s waiting at (6.00, -1.00, 0.00); after 2.2 s done", text);
            Assert.Contains("to catalog's Nowhere: after 0.2 s done at (6.00, -1.00, 0.00)", text);
            Assert.Contains("Mira in Forest at (10.00, -2.00, 5.00)", text);
        }
    

        [Fact]
        public void InputTasksLeaveOnlyTheExceptedActionWorkingAndWaitForThePlayingMap()
        {
            var text = Run("inputtasks");
            // While D is held the movement amount reads (1, 0) and the graph stays in its waiting
            // task. Releasing D lets the graph finish.
            Assert.Contains("holding D: read (1.00, 0.00), graph waits in GetMovementInputAmount", text);
            Assert.Contains("released: graph done", text);
            // With only Action left unblocked, pressing D gives no movement while space still
            // raises events. The reverse case lets D move but fires only the move attempt.
            Assert.Contains("blocked but Action: enabled [Action]; D and space: move (0.00, 0.00), events [release Action, press Action]", text);
            Assert.Contains("blocked but Movement: enabled [Movement]; D and space: move (1.00, 0.00), events [try move]", text);
            Assert.Contains("unblocked: enabled [Movement, Enable Walk, Action, Change Tool, QuestToggle, Cancel_, Escape(Menu), Open Inventory]", text);
            Assert.Contains("quest view open (map UI.QuestView): graph waits in Idle", text);
            Assert.Contains("closed (map Playing): graph done", text);
        }
    

        [Fact]
        public void ACatMovingBetweenTwoMovesPlaysNoTransitionAndEndsAtOnce()
        {
            // Two action changes in a row, Walk then Run, give the transition task nothing to
            // play. After two frames the graph has ended, and layer 0's state hash is still 0.
            CatTasksJob.Setup();
            Dummy().CurrentCatAction = Cat.CatActionDataAsset.CatAction.Walk;
            Dummy().CurrentCatAction = Cat.CatActionDataAsset.CatAction.Run;
            // An empty object array starts the graph with no seeded blackboard variables.
            // Elsewhere the array is read as name/value pairs.
            var owner = Graphs.Start(Dummy().gameObject, new object[0], Graphs.Fsm(new PlayCatConnectionAnimation()));
            UnityEngine.PlayerLoopRunner.RunFrames(2);
            Assert.False(owner.isRunning);
            Assert.Equal(0, Dummy().GetComponent<UnityEngine.Animator>().GetCurrentAnimatorStateInfo(0).shortNameHash);
        }

        /// <summary>
        /// Read afresh on each call, so it always returns the dummy the latest Setup created.
        /// </summary>
        static Cat.CatController Dummy() => CatTasksJob.Dummy;

        [Fact]
        public void OnlyTheAdoptedCatShowsItsUnhappySignal()
        {
            // The manager is initialised and then given two nights, which moves it to
            // FirstUnhappySignal. The dummy is then switched to Coco's data, so the cat being
            // checked is not the adopted one.
            CatTasksJob.Setup();
            GameplayIngredients.Manager.Get<Cat.GiveUpCatManager>().InitializeOnLoad();
            CatAdoptJob.Night();
            CatAdoptJob.Night();
            Dummy().CatDataAsset = Cat.CatDataManager.GetCatDataAsset("Coco");
            // "Title" is seeded with "none". If the check passed, it would write a conversation
            // title there.
            var owner = Graphs.Start(Dummy().gameObject, new object[] { "Title", "none" }, Graphs.Fsm(null,
                new CheckShowUnhappySignal { FirstSignalConversationTitle = "Sulk", SecondSignalConversationTitle = "Hiss", SuggestGiveUpConversationTitle = "Leave", SelectedConversationTitle = Graphs.Var<string>("Title") }, null));
            // After three frames the FSM is still in Idle, "Title" still holds "none", and the
            // manager's state has not moved past the first signal.
            UnityEngine.PlayerLoopRunner.RunFrames(3);
            Assert.Equal("Idle", owner.currentRootStateName);
            Assert.Equal("none", owner.Get<string>("Title"));
            Assert.Equal(Cat.GiveUpCatManager.AdoptedCatState.FirstUnhappySignal, GameplayIngredients.Manager.Get<Cat.GiveUpCatManager>().CurrentState);
        }

        [Fact]
        public void OccupyingASpotOfAnotherSelectorWritesItsPositionButTakesNoSpot()
        {
            SpawnSpotsJob.Setup();
            // The stray point belongs to none of the spawner's spots, so it is placed at (9, 1, 0)
            // to be told apart from them.
            var stray = new UnityEngine.GameObject("Stray").AddComponent<SelectablePoint>();
            stray.transform.position = new UnityEngine.Vector3(9, 1, 0);
            var owner = Graphs.Start(SpawnSpotsJob.Spots.gameObject, new object[] { "Spot", stray, "Position", UnityEngine.Vector3.zero },
                new OccupySpot { SelectableSpot = Graphs.Var<SelectableSpot>("Spot"), SpotPosition = Graphs.Var<UnityEngine.Vector3>("Position") });
            // The task still writes the stray's position into "Position". Yet none of the
            // spawner's spots is taken, and the stray itself is not marked occupied.
            Assert.Equal(new UnityEngine.Vector3(9, 1, 0), owner.Get<UnityEngine.Vector3>("Position"));
            Assert.Equal("Spot0 free, Spot1 free, Spot2 free", SpawnSpotsJob.Taken());
            Assert.False(stray.IsOccupied);
        }

        [Fact]
        public void MovingASpawnToNoSpotFailsAndTheSpawnKeepsItsSpot()
        {
            SpawnSpotsJob.Setup();
            // Two frames let the spawn appear. Single then requires exactly one clone in the
            // scene.
            RespawnJob.Spawner.TrySpawn(true);
            UnityEngine.PlayerLoopRunner.RunFrames(2);
            var spawn = UnityEngine.Object.FindObjectsOfType<NewSpawnedObject>().Single(o => o.name.EndsWith("(Clone)"));
            var index = spawn.SpotIndex;
            var before = SpawnSpotsJob.Taken();
            // The move task is given no target spot. The spawn's index and the taken/free listing
            // must come out as they were recorded before.
            Graphs.Start(RespawnJob.Spawner.gameObject, new object[] { "Spawn", spawn }, new ChangeSpawnedSpot { SpawnedObject = Graphs.Var<NewSpawnedObject>("Spawn") });
            Assert.Equal(index, spawn.SpotIndex);
            Assert.Equal(before, SpawnSpotsJob.Taken());
        }

        [Fact]
        public void ATeleportNotWaitingEndsAtOnceAndTheMoveStillHappens()
        {
            TeleportTasksJob.Setup();
            // With WaitForFinish off the graph ends within two frames. The move is checked two
            // seconds later, because the waiting run of the same teleport needs about 2.2 s in
            // total.
            var owner = Graphs.Start(TeleportTasksJob.Mira, new object[0], new TeleportToPosition { DestinationName = "Well", WaitForFinish = false });
            UnityEngine.PlayerLoopRunner.RunFrames(2);
            Assert.False(owner.isRunning);
            UnityEngine.PlayerLoopRunner.RunSeconds(2);
            Assert.Equal(new UnityEngine.Vector3(3, 4, 0), TeleportTasksJob.Mira.transform.position);
        }

        [Fact]
        public void UnblockingAfterTheMapChangedLeavesTheOldMapsActionsOff()
        {
            InputTasksJob.Setup();
            // An empty exception list blocks every action, so none are enabled.
            Graphs.Start(InputTasksJob.Ellie, new object[0], new BlockInputAction { BlockingInputActions = new UnityEngine.InputSystem.InputActionReference[0] });
            Assert.Equal("", InputTasksJob.Enabled());
            // The map is switched to the quest view before unblocking. Unblocking then shows
            // nothing enabled, and the Playing actions come back only when the map returns to
            // Playing.
            GameInputManager.SwitchCurrentActionMapWithBinding("UI.QuestView");
            Graphs.Start(InputTasksJob.Ellie, new object[0], new UnblockInputAction());
            Assert.Equal("", InputTasksJob.Enabled());
            GameInputManager.SwitchCurrentActionMapWithBinding("Playing");
            Assert.Contains("Movement, Enable Walk, Action", InputTasksJob.Enabled());
        }
    

        [Fact]
        public void ScheduleChecksFindWhoFollowsASchedulesAndTheClockChecksWrapPastMidnight()
        {
            var text = Run("schedulechecks");
            // The 22:00..02:00 check passes at 23:30 but holds at 02:00, so a range that wraps
            // past midnight leaves out its end hour. Evening..Dawn still passes at 02:00.
            Assert.Contains("08:00 baker at Village 0: follows counter passes [Baker], home holds; in Shop holds; letter time Day passes, Evening..Dawn holds, 22:00..02:00 holds", text);
            // At 09:00 in the Shop the counter schedule and the in-Shop check both pass and name
            // the Baker.
            Assert.Contains("09:00 baker at Shop 0: follows counter passes [Baker], home holds; in Shop passes [Baker];", text);
            Assert.Contains("23:30 baker at Village 10: follows counter holds, home passes [Baker]; in Shop holds; letter time Day holds, Evening..Dawn passes, 22:00..02:00 passes", text);
            Assert.Contains("02:00 baker at Village 0: follows counter holds, home passes [Baker]; in Shop holds; letter time Day holds, Evening..Dawn passes, 22:00..02:00 holds", text);
            Assert.Contains("night's schedule: Baker_Home", text);
        }
    

        [Fact]
        public void SceneRoutesPassThroughTheConnectedScenesAndALevelsSceneIsItsRegion()
        {
            var text = Run("sceneroutes");
            // Routes go through connected scenes: Shop to Forest passes the Village. A '-' and
            // "no" mark a scene with no route, and the scene the walker is already in also answers
            // "no".
            Assert.Contains("from Shop: route to Forest Shop > Village > Forest, to Island -; travel possible to Forest yes, Island no, Shop no", text);
            // VillageLights counts as the Village region, so travel to the Village is "no" even
            // though the walker is not in the Village scene.
            Assert.Contains("in VillageLights at (-2.00, 8.00, 0.00): same region as Village yes, travel possible to Village no; nearest gate to Forest Forest at (0.00, 10.00, 0.00); route to Shop Village > Shop", text);
        }

        [Fact]
        public void BreakingAPositionWritesItsSceneAndPositionToTheGraphsVariables()
        {
            SceneRoutesJob.Setup();
            // "At" is bound by setting the parameter's variable name directly instead of through
            // Graphs.Var. The owner's "At" is read back afterwards.
            var owner = Graphs.Start(SceneRoutesJob.Walker, new object[] { "Data", new PositionData { SceneName = "Forest", Position = new UnityEngine.Vector3(3, 4, 0) }, "Scene", "", "At", UnityEngine.Vector3.zero },
                new BreakPositionData { PositionData = Graphs.Var<PositionData>("Data"), SceneName = Graphs.Var<string>("Scene"), Position = new() { name = "At" } });
            Assert.Equal("Forest", owner.Get<string>("Scene"));
            Assert.Equal(new UnityEngine.Vector3(3, 4, 0), owner.Get<UnityEngine.Vector3>("At"));
        }
    

        [Fact]
        public void ACreatureRecognizesThePlayerByExposureAndLosesHerOutOfRange()
        {
            var text = Run("recognition");
            // Ellie's value rises 2.0 per second (0.3 s gives 0.60, 0.6 s gives 1.20) and the
            // lure's 0.5 per second (0.15, then 0.30). At 1.20 Ellie is recognized, and the graph
            // finishes with value 1.00 reported.
            Assert.Contains("0.3 s: aware of [Ellie 0.60 noticed, Lure 0.15 noticed]; graph waits in Idle", text);
            Assert.Contains("0.6 s: aware of [Ellie 1.20 recognized, Lure 0.30 noticed]; graph done: Ellie FullRecognize at (2.00, 0.00), value 1.00", text);
            // One second after Ellie walks off, her value has dropped by 0.50 to 0.70. The lure
            // keeps rising by 0.5, from 0.30 to 0.80.
            Assert.Contains("Ellie walked off, 1 s later: aware of [Ellie 0.70 noticed, Lure 0.80 noticed]", text);
            Assert.Contains("in the trap, foxes and slimes: Slime at (0.00, 0.00, 0.00), Fox at (1.00, 1.00, 0.00)", text);
        }
    

        [Fact]
        public void EventMusicHoldsOffTheZonesUntilStoppedAndADialogueVariableIsComparedAndKept()
        {
            var text = Run("musictasks");
            Assert.Contains("play Festival: Festival, 3 s later Festival", text);
            // While event music plays or is paused, the zone music does not take over, even after
            // 3 s.
            Assert.Contains("pause: Festival (paused), 3 s later Festival (paused)", text);
            Assert.Contains("resume: Festival, 3 s later Festival", text);
            Assert.Contains("stop, zone music after: Village_Day, 3 s later Village_Day", text);
            // Stopping with no music to follow leaves silence at first, and 3 s later the zone's
            // Village_Day plays again.
            Assert.Contains("stop, nothing after: none, 3 s later Village_Day", text);
            // The comparison with 2 holds and saves nothing (-1 stays). The comparison with 3
            // passes and saves the value 3.
            Assert.Contains("dialogue variable Visits == 2: holds, saved -1; == 3: passes, saved 3", text);
        }
    

        [Fact]
        public void GraphUtilitiesPickLanternsNotPickedLastTimeLightThemAndTellWhoLitThem()
        {
            var text = Run("graphutilities");
            Assert.Contains("(shared: 0)", text);
            var lit = Line(text, "lit: ");
            Assert.Contains("; heard: LanternsLit from Director; Stage found in Plaza", lit);
            // The text after ", then " up to " (" is the second pick. It has to equal the first
            // field of the lit line after its five-character "lit: ", so the lanterns that were
            // lit are the ones picked the second time.
            Assert.Equal(Line(text, "picked ").Split(", then ")[1].Split(" (")[0], lit.Substring(5).Split(';')[0]);
        }
    

        [Fact]
        public void TheHudHiddenByTwoGraphsShowsOnlyOnceBothShowItAndTheToolConditionFollowsTheToolInHand()
        {
            var text = Run("hudtasks");
            Assert.Contains("two graphs hide it: quest hidden, tool hidden, basic shown", text);
            // With one of the two hiding graphs showing it again, the quest and tool parts stay
            // hidden. Only when both show it does it reappear, while the basic part stays shown
            // throughout.
            Assert.Contains("one shows it: quest hidden, tool hidden, basic shown", text);
            Assert.Contains("both show it: quest shown, tool shown, basic shown", text);
            Assert.Contains("broomstick banned True, then False", text);
            Assert.Contains("holding the FishingRod: rod or net passes, quill holds", text);
        }
    

        [Fact]
        public void AConversationTaskWaitsForTheConversationsEndAndClearsItsTag()
        {
            var text = Run("conversationtasks");
            // The task waits through the conversation's continues with the tag set. On the last
            // continue the tag is cleared and the graph ends. A task that does not wait ends while
            // the conversation is still active.
            Assert.Contains("started: graph waits, tag 'Morning', conversation active", text);
            Assert.Contains("continue 2: graph waits, tag 'Morning', conversation active", text);
            Assert.Contains("continue 3: graph done, tag '', conversation over", text);
            Assert.Contains("not waiting: graph done, conversation active", text);
        }

        [Fact]
        public void AnUnsetConversationTagLeavesTheTagCheckToTheActiveState()
        {
            ConversationTasksJob.Setup();
            new UnityEngine.GameObject("Dialogue Manager").AddComponent<CustomDialogueLuaFunctions>();
            // The cast to ActionTask picks the Fsm overload that takes one action task. The Idle
            // state then gets the tag "Morning".
            var fsm = Graphs.Fsm((ActionTask)null);
            fsm.GetStateWithName("Idle").tag = "Morning";
            // The owner is named StoryData_Baker, while the Lua call below names only 'Baker'.
            var owner = Graphs.Start(new UnityEngine.GameObject("StoryData_Baker"), new object[0], fsm);
            owner.gameObject.AddComponent<DialogueActorGraphOwnerBridge>();
            // "_currentConversationTag" is added but left unset, so the tag check has to answer
            // from the active state's tag "Morning".
            owner.blackboard.AddVariable("_currentConversationTag", typeof(string));
            Assert.True(PixelCrushers.DialogueSystem.Lua.IsTrue("IsStateContainsTag('Baker', 'Morning')"));
        }
    

        [Fact]
        public void AFleePathLeadsAwayTheEndIsWaitedForAndTheToysDetourAllowanceShrinksWithDistance()
        {
            var text = Run("pathtasks");
            // The graph stays in GetPathTotalLength both at the start and halfway along the flee
            // path, and ends only at the path's end.
            Assert.Contains("(1 to 2: True), away True; graph waits in GetPathTotalLength", text);
            Assert.Contains("halfway: graph waits in GetPathTotalLength", text);
            Assert.Contains("at the end: graph done", text);
            // Measured as path length minus the toy's distance: 3 away, an extra 5 passes and 7
            // holds. 10 away, an extra 2 passes and 3 holds.
            Assert.Contains("toy 3 away, path 8: passes; path 10: holds; toy 10 away, path 12: passes; path 13: holds", text);
        }
    

        [Fact]
        public void AMoveNotWaitedForRunsOnUnderTheTintAndAKilledMoveStopsWhereItIs()
        {
            var text = Run("tweentasks");
            // The move runs at 2 units per second (0.5 at 0.25 s, 2.0 at 1 s) without being waited
            // for. The graph waits only on the colour tween, which reaches full red at 1 s.
            Assert.Contains("0.25 s: at (0.50, 0.00, 0.00), colour RGBA(1.000, 0.500, 0.500, 1.000), graph waits in DOColor", text);
            Assert.Contains("1 s: at (2.00, 0.00, 0.00), colour RGBA(1.000, 0.000, 0.000, 1.000), graph done", text);
            // Killed at 1 s, the move stays at x = 2 through 2.5 s and reports itself inactive.
            Assert.Contains("killed at 1 s, 2.5 s: at (2.00, 0.00, 0.00), move active False", text);
        }
    }
}
