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

        [Fact]
        public void AdoptedCatsScheduleAndUnhappinessRunNightlyUntilGivenUp()
        {
            var text = Run("catadopt");
            Assert.Contains("can adopt Coco: False; can adopt Milo: True", text);
            Assert.Contains("adopted Milo: tokens left 0, friendship level 3, max level data False; can adopt again: False", text);
            Assert.Contains("night 3: schedule Day Kitchen, Night Bedroom (now Night), unhappiness 300, state SuggestGiveUp", text);
            Assert.Contains("night 4 (petted and played): unhappiness 250, state SecondUnhappySignal", text);
            Assert.Contains("loaded: schedule Day Kitchen, Night Bedroom (same as saved: True), unhappiness 300", text);
            Assert.Contains("given up: adopted False, Milo level 2, max level data True, give-ups (Lua) 1, schedule 'Day , Night '", text);
        }

        [Fact]
        public void EachLoadKeepsOneNightlyUpdateAndNoTokenMeansNoAdoption()
        {
            CatAdoptJob.Setup();
            CatAdoptJob.Bag.RemoveItem(new Opsive.UltimateInventorySystem.Core.DataStructures.ItemInfo(Opsive.UltimateInventorySystem.Core.InventorySystemManager.GetItemDefinition("Cat_Adopt_Item"), 1));
            Assert.False(TalviNex.Cat.Utility.CheckCanAdoptCat("Milo"));
            CatDataManager.AdoptCat("Milo");
            var giveUp = GameplayIngredients.Manager.Get<GiveUpCatManager>();
            giveUp.InitializeOnLoad();
            giveUp.InitializeOnLoad();
            GameplayIngredients.Manager.Get<AdoptedCatScheduleManager>().Initialize();
            CatAdoptJob.Night();
            Assert.Equal(80, giveUp.CurrentUnhappyPoint);
        }
    }
}
