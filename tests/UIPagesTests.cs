using System.IO;
using TalviNex.Player;
using Xunit;

namespace TalviNex.Tests
{
    public class UIPagesTests
    {
        static string Run(string job)
        {
            var output = new StringWriter();
            Assert.Equal(0, Jobs.Run(job, new string[0], new StringReader(""), output));
            return output.ToString().Replace("\r", "");
        }

        [Fact]
        public void StorageBoxInsertsOneAllOrSomeIntoTheSelectedTab()
        {
            var text = Run("storagebox");
            Assert.Contains("opened: True, map UI.ItemStorageBox, input paused True, focus Bag", text);
            Assert.Contains("insert one: bag [Apple 9, Gem 3, Apple 8], box [Apple 1] / [] [put in, inserted 1 Apple]", text);
            Assert.Contains("insert all: bag [Gem 3, Apple 8], box [Apple 10] / [] [put in, inserted 9 Apple]", text);
            Assert.Contains("insert 2 gems: bag [Gem 1, Apple 8], box [Apple 10] / [Gem 2]", text);
            Assert.Contains("insert all into the full tab: bag [Apple 3, Gem 1], box [Apple 10, Apple 10] / [Gem 2]", text);
            Assert.Contains("closed: False, map Gameplay, input paused False [closed]", text);
        }
    
        [Fact]
        public void LegacyInventoryOpensTooltipsArrangesSlotsAndPicks()
        {
            var text = Run("legacyinventory");
            Assert.Contains("opened: True, map UI.Inventory, slots [Apple 4, Gem 2, -, -]", text);
            Assert.Contains("submit the apples: tooltip [Information, SlotArrange, Cancel]", text);
            Assert.Contains("information: no tooltip, details open True", text);
            Assert.Contains("arrange the apples onto slot 2: [-, Gem 2, Apple 4, -] [slots swapped]", text);
            Assert.Contains("picker: [-, Gem 2, Apple 4 (disabled), -]", text);
            Assert.Contains("pick the apples, then the gems: [refused, picked Gem 2], open False", text);
        }
    }
}
