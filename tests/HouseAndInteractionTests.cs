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
    }
}
