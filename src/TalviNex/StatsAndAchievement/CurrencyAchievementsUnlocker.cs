/*
 * Unlocks currency achievements from the player's current balances of the "Money" and "WitchMoney"
 * currencies, each with a 5000 tier and a 10000 tier checked on the same call.
 */
using Opsive.UltimateInventorySystem.Core;
using Opsive.UltimateInventorySystem.Exchange;

namespace TalviNex.StatsAndAchievement
{
    public class CurrencyAchievementsUnlocker : IAchievementsUnlocker
    {
        public void Unlock(StatsAndAchievementManager manager)
        {
            var currencyCollection = InventoryUtility.PlayerCurrencyOwner.CurrencyAmount;

            var golds = InventorySystemManager.GetCurrency("Money");
            var moons = InventorySystemManager.GetCurrency("WitchMoney");

            var currentGoldAmount = currencyCollection.GetAmountOf(golds);
            var currentMoonAmount = currencyCollection.GetAmountOf(moons);

            if (currentGoldAmount >= 5000)
            {
                manager.UnlockAchievement("ACH_HAVE_GOLD_5000");
                // This is checked only inside the 5000 tier: for example, 7000 gold unlocks the
                // 5000 achievement alone, while 12000 unlocks both.
                if (currentGoldAmount >= 10000)
                {
                    manager.UnlockAchievement("ACH_HAVE_GOLD_10000");
                }
            }

            // The second currency uses the same tiers, independently of gold.
            if (currentMoonAmount >= 5000)
            {
                manager.UnlockAchievement("ACH_HAVE_LUNACOIN_5000");
                if (currentMoonAmount >= 10000)
                {
                    manager.UnlockAchievement("ACH_HAVE_LUNACOIN_10000");
                }
            }
        }
    }
}
