using System.IO;
using System.Linq;
using TalviNex.GridBuildingSystem;
using TalviNex.Player;
using Xunit;

namespace TalviNex.Tests
{
    public class HouseAndInteractionTests
    {
        public HouseAndInteractionTests() => System.Environment.SetEnvironmentVariable("TALVINEX_DATA",
            Path.Combine(Path.GetTempPath(), "TalviNexTests", System.Guid.NewGuid().ToString("N")));

        static string[] RunJob(string job, string input = "")
        {
            var output = new StringWriter();
            Assert.Equal(0, Jobs.Run(job, new string[0], new StringReader(input), output));
            return output.ToString().Split('\n');
        }

        static string Line(string[] lines, string start, int nth = 0) => lines.Where(l => l.StartsWith(start)).ElementAt(nth);

        [Fact]
        public void PropsArePlacedOnTheirRegionsPickedBackAndTheRoomIsSavedAndLoaded()
        {
            var lines = RunJob("gridbuilding");
            Assert.Contains("Block, holding Clock", Line(lines, "enter: cursor 1,1", 1));
            Assert.Contains("Clock@1,4 Front", Line(lines, "enter: cursor 1,4"));
            Assert.Contains("Table@1,0 Front with Vase", Line(lines, "esc:"));
            Assert.Contains("Vase 0/1", Line(lines, "x:"));
            Assert.Contains("placed: none; floor default", Line(lines, "clear:"));
            Assert.Contains("placed: Rug@1,1 Front, Table@1,0 Left with Vase, Clock@1,4 Front; floor Oak", Line(lines, "load:"));
        }

        [Fact]
        public void PropInventoryRefusesToDropCopiesInUseAndCountsReturnsOfUnownedProps()
        {
            GridBuildingJob.Setup();
            var inventory = GridBuildingJob.Inventory;
            inventory.Add("Table");
            Assert.True(inventory.Use("Table"));
            Assert.True(inventory.Use("Table"));
            Assert.False(inventory.Use("Table"));
            Assert.False(inventory.Remove("Table"));
            inventory.Return("Table");
            Assert.True(inventory.Remove("Table"));
            Assert.Equal((1, 1), (inventory.GetItem("Table").TotalAmount, inventory.GetItem("Table").AmountOfUses));
            inventory.Return("Clock");
            Assert.Equal((2, 0), (inventory.GetItem("Clock").TotalAmount, inventory.GetItem("Clock").AmountOfUses));
            inventory.Add("Sofa");
            Assert.Null(inventory.GetItem("Sofa", false));
        }
    
        [Fact]
        public void TheNearestThingEachAreaTakesIsTargetedAndTalkingOutranksTheHand()
        {
            var lines = RunJob("interaction");
            Assert.Contains("Chest: interaction by Hand (Hand)", Line(lines, "interact:"));
            Assert.Equal("goto -3 0: talk nothing, hand Barrel; Chest untargeted; Barrel targeted by Hand", Line(lines, "goto -3 0").TrimEnd());
            Assert.Contains("talk Villager, hand nothing; Villager targeted by Talk; Barrel untargeted", Line(lines, "goto 2.5 0"));
            Assert.Contains("Villager out of bounds; Villager untargeted", Line(lines, "goto 9 0"));
            Assert.DoesNotContain("Rock", string.Join("\n", lines));
        }

        [Fact]
        public void OnlyOneInteractionStartsInAFrame()
        {
            InteractionJob.Setup();
            InteractionJob.Events.Clear();
            var chest = InteractionJob.Hand.TargetInteractable;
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
            Assert.EndsWith("failed", Line(lines, "wait 1:").TrimEnd());
            Assert.Contains("stir Wait 0.25 (back to 0.25), gauge hidden success 0.25", Line(lines, "wait 1:", 1));
            Assert.Contains("success 0.50, motion 0.88", Line(lines, "wait 2.5"));
            Assert.Contains("prompt 0.52; completed", Line(lines, "wait 0.65"));
            Assert.EndsWith("confirmed", Line(lines, "wait 1.1").TrimEnd());
        }

        [Fact]
        public void StageFatigueIsSplitWithTheRemainderOnTheEarliestStages()
        {
            HoldingJob.Setup();
            var used = new System.Collections.Generic.List<int> { HoldingJob.Stir.GetCurrentStageFatigueUsage(10) };
            HoldingJob.Stir.OnHoldingStageSuccess.AddListener(_ => used.Add(HoldingJob.Stir.GetCurrentStageFatigueUsage(10)));
            HoldingJob.Stir.Press();
            UnityEngine.PlayerLoopRunner.RunSeconds(3.5f);
            Assert.Equal(new[] { 4, 3, 3 }, used);
        }
    }
}
