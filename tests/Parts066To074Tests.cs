using System.IO;
using System.Linq;
using Opsive.UltimateInventorySystem.Core;
using Opsive.UltimateInventorySystem.Core.DataStructures;
using TalviNex.Player;
using UnityEngine;
using Xunit;

namespace TalviNex.Tests
{
    public class Parts066To074Tests
    {
        static string Run(string job)
        {
            var output = new StringWriter();
            Assert.Equal(0, Jobs.Run(job, new string[0], new StringReader(""), output));
            return output.ToString().Replace("\r", "");
        }

        [Fact]
        public void StorageBoxesUnlockPagesTakeOverflowSaveAndMailTheirContents()
        {
            var text = Run("storage");
            Assert.Contains("shed: level 1, pages 8/0/0\n", text);
            Assert.Contains("one level more: Lua level 5 (start 1), pages 24/16/0; unknown box -1\n", text);
            Assert.Contains("opened: trading the shed True, paused True; available: Herb True, Cookie False, Ribbon False, Stone False\n", text);
            Assert.Contains("closed: close events 1, paused True\n", text);
            Assert.Contains("a moment later: paused False\n", text);
            Assert.Contains("gift of 9 herbs with 12 in the bag: bag Herb 12, shed Herb x9\n", text);
            Assert.Contains("gift of 8 more: bag Herb 20, shed Herb x9\n", text);
            Assert.Contains("loaded: level 5, pages 24/16/0, Herb x9\n", text);
            Assert.Contains("static storages mailed: StorageItems [ContainsItem, ReceivedToday] Herb x12 Stone x2; shed empty, cellar empty\n", text);
        }

        [Fact]
        public void DisplayTablesShowEachPlacedItemOnItsSlotAndRefuseOtherCategories()
        {
            var text = Run("displaytable");
            Assert.Contains("opened: title Gallery, available: Painting True, Doll True, Plant False\n", text);
            Assert.Contains("painting placed: PaintingModel(Clone), empty\n", text);
            Assert.Contains("doll placed: PaintingModel(Clone), DollModel(Clone); Lua category of the first 1\n", text);
            Assert.Contains("painting taken: empty, DollModel(Clone)\n", text);
            Assert.Contains("doll filtered: doll waves\n", text);
        }

        [Fact]
        public void ARandomBoxGivesItsPrizeAfterThePopupAndAPropKitAddsItsProp()
        {
            var text = Run("itemuse");
            Assert.Contains("box opened: popup shows Chair; bag FurnitureBoxItem x1, ChairKit x1\n", text);
            Assert.Contains("popup closed: bag FurnitureBoxItem x1, ChairKit x1, Chair x1\n", text);
            Assert.Contains("chair kit used: furniture Chair01 x1; bag FurnitureBoxItem x1, Chair x1\n", text);
            Assert.Contains("box with the bag full: popup none; bag FurnitureBoxItem x1, Apple x1, Chair x1, Gem x1\n", text);
        }

        [Fact]
        public void StairsPutThePlayerOnTheLevelTheyLeaveTowardsAndOtherLevelsWallsAreIgnored()
        {
            var text = Run("stairs");
            Assert.Contains("halfway up, beside the upper wall: level 0, upper wall ignored True\nback down from halfway: level 0\n", text);
            Assert.Contains("up the stairs: level 1, upper wall ignored False\ndown the stairs: level 0\n", text);
            Assert.Contains("on the bridge: sorting group at z 2.5, holding the sprite True\noff the bridge: sorting group at z 0\n", text);
        }

        [Fact]
        public void ADropperDrawsNewSpotsUntilNoneLandsInABlockedPlaceAndSnapsThemToThePixelGrid()
        {
            var text = Run("dropper");
            Assert.Contains("falling: 3 previews, dropped []\n", text);
            Assert.Contains("landed: [2 Apple at (2.3125, 10, 1), 2 Apple at (2.5, 10, 1), 2 Apple at (2.875, 10, 1)]; in the pond 0; drop-complete events 3\n", text);
            Assert.Contains("picked up: Apple 6, on the ground []\n", text);
        }
    }
}
