using System.IO;
using TalviNex.Player;
using Xunit;

namespace TalviNex.Tests
{
    public class Parts040To047Tests
    {
        public Parts040To047Tests() => System.Environment.SetEnvironmentVariable("TALVINEX_DATA",
            Path.Combine(Path.GetTempPath(), "TalviNexTests", System.Guid.NewGuid().ToString("N")));

        [Fact]
        public void EncyclopediaPagesUnlockRankUpReachThemeRewardsAndLoadBack()
        {
            var lines = EncyclopediaJob.Run();
            Assert.Equal(new[]
            {
                "unlock Slime: True; again: False; Slime: Unlock, count 2, tier -",
                "Slime task +3: Slime: Unlock, count 2, tier B; Green Forest creatures 3/5, rewards reached: GF_Creature_60",
                "Lua: qualified True, received False; marked, received True",
                "Slime task +5: Slime: Unlock, count 2, tier S; Green Forest creatures 5/5, rewards reached: GF_Creature_60 GF_Creature_100; first S rank 'Slime'; achievements: ACH_UNLOCK_ENCYCLOPEDIA_CREATURE_S_GREENFOREST",
                "recipes from Lua: HealPotion: Unlock, count 0, tier -; SpeedPotion: Unlock, count 0, tier -, uses 3; unlocked creatures 1; achievements: ACH_UNLOCK_ENCYCLOPEDIA_CREATURE_S_GREENFOREST ACH_UNLOCK_ALL_ENCYCLOPEDIA_GREENFOREST",
                "after a reset: Slime: Lock, count 2, tier S; SpeedPotion: Lock, count 0, tier -, uses 0",
                "loaded: Slime: Unlock, count 2, tier S; HealPotion: Unlock, count 0, tier -; SpeedPotion: Unlock, count 0, tier -, uses 3; Bat: Lock, count 0, tier -",
            }, lines);
        }
            [Fact]
        public void ItemsDropOnlyWhereAllowedAndWhenDroppable()
        {
            Assert.Equal(new[]
            {
                "drop 2 Apple: dropped; bag Apple x3, Gem x2; on the ground [Apple x2]; drop events 1",
                "drop 1 Gem: This item can't be dropped.; bag Apple x3, Gem x2; on the ground [Apple x2]; drop events 1",
                "drop 1 Apple: You can't drop items here.; bag Apple x3, Gem x2; on the ground [Apple x2]; drop events 1",
                "drop 3 Apple: dropped; bag Gem x2; on the ground [Apple x2, Apple x3]; drop events 2",
            }, ItemDropJob.Run());
        }

        [Fact]
        public void DurabilityIsClampedLatchesExhaustionOnceAndLoadsBack()
        {
            var lines = DurabilityJob.Run();
            Assert.Equal(new[]
            {
                "new: 10/10, exhausted False, messages 0",
                "consume 4: 6/10, exhausted False, messages 0",
                "consume 8: 0/10, exhausted True, messages 1",
                "consume 1: 0/10, exhausted True, messages 1",
                "recover 3: 3/10, exhausted False, messages 1",
                "recover 20: 10/10, exhausted False, messages 1",
                "consume 2.5: 7.5/10, exhausted False, messages 1",
                "next session, new: 10/10, exhausted False, messages 1",
                "loaded 'Vehicle_Broomstick_broom_1_Durability' (True): 7.5/10, exhausted False, messages 1",
            }, lines);
        }
    }
}
