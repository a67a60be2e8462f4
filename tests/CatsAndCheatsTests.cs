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
            Assert.Contains("zone B: active Nabi, hiding Luna, bowl cat Nabi (loving True, spawned True), bowl food -", text);
            Assert.Contains("zone C: active -, hiding -", text);
            Assert.Contains("garden: Coco", text);
            Assert.Contains("Nabi: level 0, points 5, foods [Tuna]", text);
            Assert.Contains("fed milk through Lua: Luna: level 0, points 1, foods [Milk]", text);
            Assert.Contains("loaded (same as saved: True)", text);
        }

        [Fact]
        public void EmptiedBowlLoadsAsNotSpawnedAndNeutralFoodBringsNoCat()
        {
            CatsJob.Setup();
            var bowl = CatsJob.Spawns.CatSpawnDataWithVillage[Zone.B];
            bowl.BowlItem = CatsJob.Tuna;
            CatsJob.Run(CatsJob.Spawns.ResetSpawnData());
            CatsJob.Run(CatsJob.Spawns.ResetSpawnData());
            Assert.False(bowl.SpawnedCatBowlData.IsSpawned);
            foreach (var saver in CatsJob.Savers.GetComponents<Save.AbstractMonoSavable>()) CatsJob.Run(saver.Save());
            foreach (var saver in CatsJob.Savers.GetComponents<Save.AbstractMonoSavable>()) CatsJob.Run(saver.Load());
            Assert.False(CatsJob.Spawns.CatSpawnDataWithVillage[Zone.B].SpawnedCatBowlData.IsSpawned);

            var zoneA = CatsJob.Spawns.CatSpawnDataWithVillage[Zone.A];
            zoneA.BowlItem = CatsJob.Bread;
            CatsJob.Run(CatsJob.Spawns.ResetSpawnData());
            Assert.Same(CatsJob.Bread, zoneA.BowlItem);
            foreach (var cat in CatDataManager.DynamicCatDataDictionary.Values) Assert.DoesNotContain(CatsJob.Bread.ID, cat.UnlockedPreferFoodItems ?? new uint[0]);
        }
    }
}
