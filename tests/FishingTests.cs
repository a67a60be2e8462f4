/*
 * Checks fishing in two ways: it runs the whole job through Jobs.Run and reads the printed log,
 * then calls FishingJob.Setup and the zone's GetRandomFish directly. The log test cuts the text at
 * the first "22:00" and at "festival on", so each check sees only the part before or after that
 * point.
 */
using System.IO;
using Opsive.UltimateInventorySystem.Core;
using Opsive.UltimateInventorySystem.Core.DataStructures;
using TalviNex.Player;
using TalviNex.Time;
using Xunit;

namespace TalviNex.Tests
{
    public class FishingTests
    {
        [Fact]
        public void CatchesAreRecordedRewardsClaimedOnceAndRecordsSaved()
        {
            var output = new StringWriter();
            Assert.Equal(0, Jobs.Run("fishing", new string[0], new StringReader(""), output));
            var text = output.ToString();
            // IndexOf finds the first 22:00 mark. No eel may be logged before it, and after it the
            // eel shows at three stars while the old boot never does.
            Assert.DoesNotContain("Eel", text.Substring(0, text.IndexOf("22:00")));
            Assert.Contains("Eel [★★★]", text.Substring(text.IndexOf("22:00")));
            Assert.DoesNotContain("OldBoot", text.Substring(text.IndexOf("22:00")));
            Assert.Contains("reward claimed: CarpTrophy\nreward claimed: CarpCrown\nreward claimed: EelTrophy\n", text);
            Assert.DoesNotContain("reward claimed: EelCrown", text);
            Assert.Contains("loaded: 2 records, Carp 18 caught, trophy received True", text);
            Assert.DoesNotContain("Golden", text.Substring(0, text.IndexOf("festival on")));
            Assert.Contains("festival on: Carp [★], GoldenCarp [★★★]", text);
        }

        [Fact]
        public void BaitWithoutTableCatchesNothingAndUngradedFishOnlyTakeTheirFixedShare()
        {
            FishingJob.Setup();
            var plain = ItemDefinition.Create("Pebble", ItemCategory.Create("Junk"));
            Assert.Null(FishingJob.Zone.GetRandomFish(new ItemInfo(1, InventorySystemManager.CreateItem(plain))));
            TimeManager.SetCurrentHourAndMinute(12, 0);
            int boots = 0;
            // The test makes 400 unbaited draws at noon. Between 50 and 110 boots is a share of
            // 12.5% to 27.5%, which leaves room for chance around the fixed share.
            for (int i = 0; i < 400; i++) if (FishingJob.Zone.GetRandomFish(ItemInfo.None).Data == FishingJob.Boot_) boots++;
            Assert.InRange(boots, 50, 110);
        }
    }
}
