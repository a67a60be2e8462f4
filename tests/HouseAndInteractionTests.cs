/*
 * Runs the house-building, interaction, holding, HUD, input, grabbing and quest jobs, some fed
 * scripted input lines, and checks the lines they print. Other tests call a job's Setup and then
 * drive its static objects directly. The constructor sets TALVINEX_DATA to a new temp folder for
 * each test class instance, so saved files from one test are not found by another. RunJob returns
 * the output as lines, and Line picks the nth line with a given prefix.
 */
using System.IO;
using System.Linq;
using TalviNex.GridBuildingSystem;
using TalviNex.Player;
using Xunit;

namespace TalviNex.Tests
{
    public class HouseAndInteractionTests
    {
        /// <summary>
        /// xUnit creates a new instance for each test, so every test gets its own GUID-named data
        /// folder.
        /// </summary>
        public HouseAndInteractionTests() => System.Environment.SetEnvironmentVariable("TALVINEX_DATA",
            Path.Combine(Path.GetTempPath(), "TalviNexTests", System.Guid.NewGuid().ToString("N")));

        /// <summary>
        /// Passes no arguments, gives the input text as the job's stdin and asserts a zero exit.
        /// The output is split on '\n' only, so lines may keep a trailing '\r', which is why
        /// several asserts call TrimEnd first.
        /// </summary>
        static string[] RunJob(string job, string input = "")
        {
            var output = new StringWriter();
            Assert.Equal(0, Jobs.Run(job, new string[0], new StringReader(input), output));
            return output.ToString().Split('\n');
        }

        /// <summary>
        /// nth counts from zero, so 1 is the second matching line. ElementAt throws when too few
        /// lines match, which fails the test.
        /// </summary>
        static string Line(string[] lines, string start, int nth = 0) => lines.Where(l => l.StartsWith(start)).ElementAt(nth);

        [Fact]
        public void PropsArePlacedOnTheirRegionsPickedBackAndTheRoomIsSavedAndLoaded()
        {
            var lines = RunJob("gridbuilding");
            // The second "enter" at 1,1 is blocked while the clock is still held.
            Assert.Contains("Block, holding Clock", Line(lines, "enter: cursor 1,1", 1));
            Assert.Contains("Clock@1,4 Front", Line(lines, "enter: cursor 1,4"));
            Assert.Contains("Table@1,0 Front with Vase", Line(lines, "esc:"));
            Assert.Contains("Vase 0/1", Line(lines, "x:"));
            Assert.Contains("placed: none; floor default", Line(lines, "clear:"));
            // Loading brings back the props cleared just before, with the table's rotation and the
            // vase on it, and the Oak floor.
            Assert.Contains("placed: Rug@1,1 Front, Table@1,0 Left with Vase, Clock@1,4 Front; floor Oak", Line(lines, "load:"));
        }

        [Fact]
        public void AMistakenLineIsRefusedAndTheJobGoesOnAndAMistakenSeedEndsTheJobWithARefusal()
        {
            var lines = RunJob("questhud", "hello\ntrack Ghost\naccept Bread");
            Assert.Contains("hello: refused, no 'hello'", lines);
            Assert.Contains("track Ghost: refused, no 'Ghost'", lines);
            // Split(": ", 2) drops the echoed command, keeping the rest of the line even if it
            // contains further ": ".
            Assert.StartsWith("tracked: Bread;", Line(lines, "accept Bread").Split(": ", 2)[1]);
            lines = RunJob("grabbing", "grab Nope\nlook x 0\ngrab Crate");
            Assert.StartsWith("grab Nope: refused", Line(lines, "grab Nope"));
            Assert.StartsWith("look x 0: refused", Line(lines, "look x 0"));
            Assert.StartsWith("grab Crate: carrying Crate", Line(lines, "grab Crate"));
            var output = new StringWriter();
            // A bad job argument ends the job with a single refusal line built from the parse
            // error message. The return code is still 0.
            Assert.Equal(0, Jobs.Run("noticeboard", new[] { "x" }, new StringReader(""), output));
            Assert.Equal("refused: The input string 'x' was not in a correct format.", output.ToString().Trim());
            var played = new StringWriter();
            // The whole output is the single refusal line, so the valid "wait 0.1" after it adds
            // no text.
            Program.Play(new StringReader("wait x\nwait 0.1"), played);
            Assert.Equal("wait x: refused, The input string 'x' was not in a correct format.", played.ToString().Trim());
        }

        [Fact]
        public void OneCrafterOfAKindFitsARoomAndUnplaceableCategoriesAreRefused()
        {
            GridBuildingJob.Setup();
            var space = GridBuildingJob.Space;
            PropDatabase.TryGet("Oven", out PropData oven);
            // Once an oven stands at 0,0 it can no longer be selected or placed elsewhere.
            // Displacing it makes a second spot acceptable again.
            Assert.NotNull(space.Place("Oven", new UnityEngine.Vector2Int(0, 0), PropRotation.Front));
            Assert.False(space.CanSelect(oven));
            Assert.False(space.CanPlace("Oven", new UnityEngine.Vector2Int(4, 0), PropRotation.Front));
            space.Displace(new UnityEngine.Vector2Int(0, 0));
            Assert.True(space.CanPlace("Oven", new UnityEngine.Vector2Int(4, 0), PropRotation.Front));
            // Adding a category name to UnplaceableCategory refuses every prop of that category,
            // here the clock.
            space.UnplaceableCategory.Add("Clocks");
            Assert.False(space.CanPlace("Clock", new UnityEngine.Vector2Int(0, 4), PropRotation.Front));
        }

        [Fact]
        public void ASavedPropInventoryIsRecoveredToThePropsFoundInSavedRooms()
        {
            GridBuildingJob.Setup();
            var owner = UnityEngine.Object.FindObjectOfType<PropDataInventoryOwner>();
            // The owner's "_useSave" and "_saveKey" fields are set by name before Save and Load.
            TalviNex.Player.Rows.Set(owner, "_useSave", true);
            TalviNex.Player.Rows.Set(owner, "_saveKey", "PropInventory");
            GridBuildingJob.Inventory.Add("Table");
            GridBuildingJob.Do("select Table");
            GridBuildingJob.Do("enter");
            // This extra use marks a copy as in use that no room holds. After the save and load
            // round trip the uses come back as 1, the one table placed in the saved room, while
            // the total stays 2.
            Assert.True(GridBuildingJob.Inventory.Use("Table"));
            GridBuildingJob.Do("save");
            Run(owner.Save());
            Run(owner.Load());
            var table = owner.Inventory.GetItem("Table");
            Assert.Equal((2, 1), (table.TotalAmount, table.AmountOfUses));
        }

        [Fact]
        public void AMigrationRenamingAPropToItsOwnIDKeepsItInTheInventory()
        {
            GridBuildingJob.Setup();
            var inventory = GridBuildingJob.Inventory;
            inventory.Add("Table");
            inventory.OnBeforeSerialize();
            // The ID is replaced with itself and the context is disposed at the end of the using
            // statement. The table must still be found after that.
            using (var context = new PropDataInventoryMigrationContext(inventory)) context.ReplaceID("Table", "Table");
            Assert.NotNull(inventory.GetItem("Table"));
        }

        /// <summary>
        /// Drives a coroutine to its end by calling MoveNext until it returns false. Whatever it
        /// yields is ignored, so any waits inside it take no time.
        /// </summary>
        static void Run(System.Collections.IEnumerator routine) { while (routine.MoveNext()) { } }

        [Fact]
        public void PropInventoryRefusesToDropCopiesInUseAndCountsReturnsOfUnownedProps()
        {
            GridBuildingJob.Setup();
            var inventory = GridBuildingJob.Inventory;
            // After Add there are two tables: two uses succeed and the third fails. Remove fails
            // while both are in use, and one Return lets it succeed, leaving total 1 with 1 in
            // use.
            inventory.Add("Table");
            Assert.True(inventory.Use("Table"));
            Assert.True(inventory.Use("Table"));
            Assert.False(inventory.Use("Table"));
            Assert.False(inventory.Remove("Table"));
            inventory.Return("Table");
            Assert.True(inventory.Remove("Table"));
            Assert.Equal((1, 1), (inventory.GetItem("Table").TotalAmount, inventory.GetItem("Table").AmountOfUses));
            // Returning a clock that was never taken out still raises its total, here to 2 with
            // none in use.
            inventory.Return("Clock");
            Assert.Equal((2, 0), (inventory.GetItem("Clock").TotalAmount, inventory.GetItem("Clock").AmountOfUses));
            inventory.Add("Sofa");
            // The Sofa added here is not returned by GetItem when its second argument is false.
            Assert.Null(inventory.GetItem("Sofa", false));
        }
    
        [Fact]
        public void TheNearestThingEachAreaTakesIsTargetedAndTalkingOutranksTheHand()
        {
            var lines = RunJob("interaction");
            Assert.Contains("Chest: interaction by Hand (Hand)", Line(lines, "interact:"));
            // At -3 only the barrel is in the hand's area and the chest has left it. At 2.5
            // talking wins the villager and the hand targets nothing.
            Assert.Equal("goto -3 0: talk nothing, hand Barrel; Chest out of bounds; Chest untargeted; Barrel targeted by Hand", Line(lines, "goto -3 0").TrimEnd());
            Assert.Contains("talk Villager, hand nothing; Villager targeted by Talk; Barrel untargeted", Line(lines, "goto 2.5 0"));
            Assert.Contains("Villager out of bounds; Villager untargeted", Line(lines, "goto 9 0"));
            // The rock never appears in any line, so no area ever takes it.
            Assert.DoesNotContain("Rock", string.Join("\n", lines));
        }

        [Fact]
        public void AThingStillInReachIsNotOutOfBoundsWhenANearerOneIsTargeted()
        {
            // At -0.6 the barrel is nearer, but the chest is still inside the hand's area.
            Assert.Equal("goto -0.6 0: talk nothing, hand Barrel; Chest untargeted; Barrel targeted by Hand", Line(RunJob("interaction", "goto -0.6 0"), "goto -0.6 0").TrimEnd());
        }

        [Fact]
        public void OnlyOneInteractionStartsInAFrame()
        {
            InteractionJob.Setup();
            InteractionJob.Events.Clear();
            var chest = InteractionJob.Hand.TargetInteractable;
            // Two interactions in the same frame raise a single event. After one frame has run,
            // the next interaction raises another.
            InteractionJob.Hand.Interact(chest);
            InteractionJob.Hand.Interact(chest);
            Assert.Single(InteractionJob.Events);
            UnityEngine.PlayerLoopRunner.RunFrames(1);
            InteractionJob.Hand.Interact(chest);
            Assert.Equal(2, InteractionJob.Events.Count);
        }
    
        [Fact]
        public void AHeldStirKeepsFinishedStagesAndFallsBackToThemOnRelease()
        {
            var lines = RunJob("holding");
            // The first wait of 1 s fails the stir. The later "wait 1:" shows a held stage at 0.25
            // to fall back to after release.
            Assert.EndsWith("failed", Line(lines, "wait 1:").TrimEnd());
            Assert.Contains("stir Wait 0.25 (back to 0.25), gauge hidden success 0.25", Line(lines, "wait 1:", 1));
            Assert.Contains("success 0.50, motion 0.88", Line(lines, "wait 2.5"));
            // The prompt at 0.52 comes with completion, and the following wait of 1.1 s confirms
            // it.
            Assert.Contains("prompt 0.52; completed", Line(lines, "wait 0.65"));
            Assert.EndsWith("confirmed", Line(lines, "wait 1.1").TrimEnd());
        }

        [Fact]
        public void StageFatigueIsSplitWithTheRemainderOnTheEarliestStages()
        {
            HoldingJob.Setup();
            // The first reading is taken before the press, and the rest on each stage success
            // within 3.5 s. 10 over three stages is 3 each with 1 left over, which goes to the
            // first stage: 4, 3, 3.
            var used = new System.Collections.Generic.List<int> { HoldingJob.Stir.GetCurrentStageFatigueUsage(10) };
            HoldingJob.Stir.OnHoldingStageSuccess.AddListener(_ => used.Add(HoldingJob.Stir.GetCurrentStageFatigueUsage(10)));
            HoldingJob.Stir.Press();
            UnityEngine.PlayerLoopRunner.RunSeconds(3.5f);
            Assert.Equal(new[] { 4, 3, 3 }, used);
        }
    
        [Fact]
        public void TheHudShowsTheDateA12HourClockTheToolInHandAndHowFullTheBagIs()
        {
            var lines = RunJob("hud");
            // Hour 0 shows as 12 AM and hour 12 as 12 PM. Moving past 23:59 on 12/31 gives day 01
            // at 12:00 AM.
            Assert.Contains("time \"12:30 <size=8>AM</size>\"", Line(lines, "time 3 14 0 30"));
            Assert.Contains("15</mspace> THU\", time \"12:00 <size=8>PM</size>\"", Line(lines, "time 3 15 12 0"));
            Assert.Contains("<sprite=11>", Line(lines, "time 12 31 23 59"));
            Assert.Contains("<sprite=0> <mspace=0.65em>01</mspace> TUE\", time \"12:00 <size=8>AM</size>\", tool icon ToFishingRod", Line(lines, "next"));
            Assert.EndsWith("tool icon ToHand, bag bag-light; tool changed", Line(lines, "previous").TrimEnd());
            // Reads the last word of each line: after 3 the bag is light, after 6 half, after 12
            // full, and after dropping 9 light again.
            Assert.Equal(new[] { "bag-light", "bag-half", "bag-full", "bag-light" }, new[] { ("add 3", 0), ("add 3", 1), ("add 6", 0), ("drop 9", 0) }.Select(l => Line(lines, l.Item1, l.Item2).Split(' ').Last().Trim()));
        }
    
        [Fact]
        public void KeyGuidesFollowTheDeviceLastUsedAndOnlyTheTopGroupShows()
        {
            var lines = RunJob("keyguides");
            Assert.Contains("icon key-space, guides shown: Field Menu Popup", lines[0]);
            // A gamepad press switches the guide icon and logs the device. The second matching
            // press line shows only the Popup group, after later shows and hides.
            Assert.EndsWith("icon pad-south, guides shown: Field Menu Popup; logged Gamepad, gamepad event", Line(lines, "<Gamepad>/buttonSouth").TrimEnd());
            Assert.EndsWith("Popup", Line(lines, "<Gamepad>/buttonSouth", 1).TrimEnd());
            Assert.Contains("icon pad-south", Line(lines, "<DualShockGamepad>"));
            // Each show puts a group on top and each hide removes it, and only the top group's
            // guides show. Hiding Popup brings Menu back, and hiding Field brings Menu back again.
            Assert.Equal(new[] { "Menu Popup", "Popup", "Menu", "Field", "Menu" },
                new[] { ("show Menu", 0), ("show Popup", 0), ("hide Popup", 0), ("show Field", 1), ("hide Field", 0) }.Select(l => Line(lines, l.Item1, l.Item2).Split("shown: ")[1].Trim()));
        }
    
        [Fact]
        public void PlayerInputReachesMovementToolsAndTheQuestViewOnlyWhileInputIsNotPaused()
        {
            var lines = RunJob("inputrouting");
            // Two held directions give a diagonal of about 0.71 per axis, that is 1/√2.
            Assert.Contains("move (0.71, 0.71), walk True", Line(lines, "hold leftShift"));
            Assert.Contains("action True, tool Hand", Line(lines, "hold space"));
            // The tool name is cut out of each line. E steps forward through the tools twice and Q
            // steps back once.
            Assert.Equal(new[] { "FishingRod", "Quill", "FishingRod" }, new[] { ("e", 0), ("e", 1), ("q", 0) }.Select(l => Line(lines, l.Item1 + ":", l.Item2).Split("tool ")[1].Split(',')[0]));
            Assert.Contains("map UI.QuestView; quest view opens, UI open HUD/Quest", Line(lines, "j:"));
            Assert.Contains("map Playing; quest view closes, UI close HUD/Quest", Line(lines, "j:", 1));
            Assert.Contains("map UI.NewInventory; inventory opens, UI open DefaultUI/NewInventory", Line(lines, "i:"));
            // While the inventory map is active, W gives no movement. Holding D later also gives
            // none, and J no longer reaches the quest view until "resume".
            Assert.Contains("move (0.00, 0.00)", Line(lines, "w:"));
            Assert.Contains("map Playing; UI close DefaultUI/NewInventory", Line(lines, "i:", 1));
            Assert.Contains("move (0.00, 0.00)", Line(lines, "hold d", 1));
            Assert.DoesNotContain("quest view", Line(lines, "j:", 2));
            Assert.Contains("tool FishingRod", Line(lines, "e:", 2));
            Assert.Contains("move (1.00, 0.00)", Line(lines, "resume"));
            Assert.Contains("menu closed", Line(lines, "esc:"));
            Assert.Contains("menu open", Line(lines, "esc:", 1));
        }
    
        [Fact]
        public void TheHeldItemBubbleTurnsWithThePlayerAndTheLegacyHolderTakesAPrefabByName()
        {
            var lines = RunJob("legacyholding");
            // The bubble sits at 1.5 in the facing direction. A potion can be thrown and drunk,
            // while a stone can only be thrown.
            Assert.Contains("bubble Potion at 1.5 looking 1,0; hint throw True, drink True", Line(lines, "look 1 0"));
            Assert.Contains("hint throw True, drink False", Line(lines, "hold Stone"));
            Assert.Contains("bubble none; hint none", Line(lines, "drop", 1));
            // A prefab taken by name is instantiated, so it appears with the "(Clone)" suffix.
            Assert.Contains("in hands Crate(Clone)", Line(lines, "take Crate"));
            Assert.Contains("in hands nothing", Line(lines, "release", 1));
        }
    
        [Fact]
        public void AQuestGivenToAnNpcShowsOnItsPageUntilItIsDoneAndIsNewAgainAfterAStateChange()
        {
            var lines = RunJob("npcquests");
            Assert.Contains("[], HaveIndividualQuest(Anna) False", lines[0]);
            // Giving the quest lists it on Anna's page as new, with its talk entry, while Bob has
            // no quest of his own.
            Assert.Contains("AnnaCake \"A Cake for Anna\" Npc InProgress \"\" new talk Anna/Cake#12], HaveIndividualQuest(Anna) True, (Bob) False", Line(lines, "give"));
            Assert.Contains("\"Bake a strawberry cake.\" read", Line(lines, "read"));
            Assert.Contains("\"Bring the cake to Anna.\" read", Line(lines, "node Deliver"));
            // Abandoning disables the quest's Npc entry and marks its text new again. Succeeding
            // removes it from the page.
            Assert.Contains("Npc Disable \"Bake a strawberry cake.\" new", Line(lines, "abandon"));
            Assert.Contains("[], HaveIndividualQuest(Anna) False", Line(lines, "succeed"));
        }

        [Fact]
        public void ARequestWhoseGroupTextHasNoTagsIsListedWithTheTypeOfItsGroup()
        {
            NpcQuestsJob.Setup();
            // The group text gets a value with no tags before the quest is given. The quest must
            // still be listed with the Npc type.
            PixelCrushers.QuestMachine.QuestMachine.GetQuestAsset("AnnaCake").group.value = "Anna's Requests";
            NpcQuestsJob.Do("give");
            Assert.Contains("AnnaCake \"A Cake for Anna\" Npc InProgress", NpcQuestsJob.State());
        }
    
        [Fact]
        public void ACrateIsPutDownWhereEllieLooksAThrownBallStopsAtAWallAndTheIndicatorFollows()
        {
            var lines = RunJob("grabbing");
            // The grabbed crate is held at 0.75,0.60, and on release it is put down on the side
            // Ellie is looking at, -0.67.
            Assert.Contains("carrying Crate, crate at 0.75,0.60", Line(lines, "grab Crate"));
            Assert.Contains("carrying nothing, crate at -0.67,0.00", Line(lines, "release"));
            Assert.EndsWith("Ball thrown, released Ball", Line(lines, "release", 1).TrimEnd());
            // The thrown ball stops at 1.75, short of the wall, and the indicator has no views
            // while nothing is carried.
            Assert.Contains("ball at 1.75,0.00, indicator views 0; Ball lands at 1.75,0.00", Line(lines, "wait 1.5"));
            // The release indicator turned off while carrying removes its view; turned on again, it shows one.
            Assert.EndsWith("indicator views 0", Line(lines, "wait 0.1").TrimEnd());
            Assert.EndsWith("indicator views 1", Line(lines, "indicator on").TrimEnd());
        }

        [Fact]
        public void ACrateThatTurnsInactiveWhileCarriedIsLetGoWhereItWasNotAtTheWorldOrigin()
        {
            GrabbingJob.Setup();
            GrabbingJob.Do("grab Crate");
            // Its position is recorded while carried, and then it is deactivated and a short wait
            // is run.
            var crate = GrabbingJob.Things["Crate"];
            var carried = crate.transform.position;
            crate.gameObject.SetActive(false);
            GrabbingJob.Do("wait 0.1");
            Assert.Null(GrabbingJob.Ellie.GrabbingObject);
            // After Ellie lets go, the crate stays at the carried x and y. Since the carried x is
            // not 0, this cannot pass by the crate having been moved back to the origin.
            Assert.Equal((carried.x, carried.y), (crate.transform.position.x, crate.transform.position.y));
            Assert.NotEqual(0f, carried.x);
        }

        [Fact]
        public void HerAnimationSetsWhereSheLooksAndTheCratesAnimatorFollowsTheGrab()
        {
            var lines = GrabbingJob.Animated();
            // Her animation sets the facing direction. The crate's animator takes the grab flag,
            // and while carried the crate's direction follows hers, then gets the release flag
            // when she lets go.
            Assert.StartsWith("her animation faces down: looking 0.0,-1.0; crate's animator grab False", lines[0]);
            Assert.StartsWith("faces right, takes the crate: looking 1.0,0.0; crate's animator grab True, release False, direction 1.0,0.0; carrying Crate", lines[1]);
            Assert.Equal("faces left carrying it: looking -1.0,0.0; crate's animator grab True, release False, direction -1.0,0.0", lines[2]);
            Assert.StartsWith("she lets go: looking -1.0,0.0; crate's animator grab True, release True", lines[3]);
        }

        /// <summary>
        /// Reading the wall value as its centre: at 2 the near face is at 1.5, and the ball's
        /// centre stops half its width short, at 1.25. At 3 it stops at 2.25.
        /// </summary>
        [Fact]
        public void AThrownBallStopsFlushAgainstTheWallInItsPath()
        {
            // The wall is 1 wide and the ball 0.5: it stops with its side on the wall's face.
            foreach (var (wall, lands) in new[] { ("2", "1.25"), ("3", "2.25") })
                Assert.EndsWith($"Ball lands at {lands},0.00", Line(RunJob("grabbing", $"grab Crate\nlook -1 0\nrelease\ngrab Ball\nlook 1 0\nrelease\nwall {wall}\nwait 1.5"), "wait 1.5").TrimEnd());
        }
    
        [Fact]
        public void DialogueLuaGrabsAndReleasesObjectsAndDestroysCopiesMadeFromResources()
        {
            var lines = RunJob("grablua");
            // While grabbed through Lua, release is not allowed. The name checks return True for
            // the crate.
            Assert.Contains("carrying Crate, allow release False", Line(lines, "release"));
            Assert.Contains("True; carrying Crate", Line(lines, "return GrabbingNameContains"));
            Assert.Contains("carrying nothing, allow release True, lanterns 0; released Crate", Line(lines, "ReleaseObject"));
            // A lantern made from Resources raises the lantern count to 1. Releasing it destroys
            // the copy and brings the count back to 0.
            Assert.Contains("False; carrying Lantern(Clone), allow release True, lanterns 1", Line(lines, "return CompareGrabbingName", 1));
            Assert.Contains("carrying nothing, allow release True, lanterns 0; released Lantern(Clone)", Line(lines, "ReleaseObject", 1));
            Assert.Contains("carrying Lantern(Clone), allow release False", Line(lines, "HoldObject"));
        }
    
        [Fact]
        public void TheQuestHudKeepsAtMostThreeQuestsTrackedAndUntrackingIsNeverRefused()
        {
            var lines = RunJob("questhud");
            // With three quests tracked, a fourth accepted or tracked quest stays untracked.
            // Untracking Fish frees a slot for Stars, and Tea later takes the place of Bread.
            Assert.Equal("tracked: Bread Fish Moss; untracked: Stars", Line(lines, "accept Stars").Split(": ", 2)[1].Split("; HUD")[0].Trim());
            Assert.Equal("tracked: Bread Fish Moss; untracked: Stars", Line(lines, "track Stars").Split(": ", 2)[1].Split("; HUD")[0].Trim());
            Assert.Equal("tracked: Bread Moss Stars; untracked: Fish", Line(lines, "track Stars", 1).Split(": ", 2)[1].Split("; HUD")[0].Trim());
            Assert.Equal("tracked: Moss Stars Tea; untracked: Fish", Line(lines, "track Fish").Split(": ", 2)[1].Split("; HUD")[0].Trim());
            Assert.EndsWith("quest header shown True: [Main] 'Stars quest'", Line(lines, "header Stars"));
            // The block shows the description, then the needed items and the reward, separated by
            // " | ".
            Assert.Equal("Moss's block: Bring moss from the cave. | Needs: Glow Moss x3. Pays: 50 coins.", Line(lines, "Moss's block").Trim());
        }
    
        [Fact]
        public void AThrowablePotionTakenInHandIsThrownWhenUsedAndGivesTheWalkingControlsBack()
        {
            var lines = RunJob("itemhold");
            // Holding a throwable potion switches the map to Playing.ItemHold, and cancelling
            // returns it to Playing.
            Assert.Contains("hint throw True, drink False; in hands nothing; map Playing.ItemHold, potions 3", Line(lines, "hold"));
            Assert.Contains("bubble none; hint none; in hands nothing; map Playing, potions 3", Line(lines, "cancel"));
            // Using it returns the map to Playing and takes one potion at once. Its burst comes
            // only after the throw, and is counted by the 1.5 s wait.
            Assert.Contains("map Playing, potions 2, bursts 0", Line(lines, "use"));
            Assert.Contains("potions 2, bursts 1", Line(lines, "wait 1.5"));
        }
    }
}
