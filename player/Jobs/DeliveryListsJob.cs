// Lists inside localized text. A request line "Bring {items} to the shop." whose local variable
// joins the localized names of the wanted items with its separator; a delivery's note listing what it wants and what it
// pays, each entry through its template (a reward in another currency than money is named as witch coins).
using System.IO;
using Opsive.UltimateInventorySystem.Core;
using Opsive.UltimateInventorySystem.Exchange;
using UnityEngine.Localization;
using UnityEngine.Localization.Settings;

namespace TalviNex.Player
{
    public static class DeliveryListsJob
    {
        public static LocalizedString Setup(string separator)
        {
            ItemsJob.Setup();
            var strings = LocalizationSettings.StringDatabase;
            strings.AddEntry("Delivery", "Request", "Bring {items} to the shop.").IsSmart = true;
            strings.AddEntry("Item", "Apple_Name", "an apple");
            strings.AddEntry("Item", "Gem_Name", "a gem");
            var list = new LocalizedStringsWithSeparator();
            Rows.Set(list, "_localizedStrings", new[] { new LocalizedString("Item", "Apple_Name"), new LocalizedString("Item", "Gem_Name") });
            Rows.Set(list, "_separator", separator);
            var request = new LocalizedString("Delivery", "Request");
            request.Add("items", list);
            return request;
        }

        public static int Run(string[] args, TextReader input, TextWriter output)
        {
            output.WriteLine(Setup(" and ").GetLocalizedString());
            var strings = LocalizationSettings.StringDatabase;
            strings.AddEntry("Delivery", "Note", "Wanted: {offer}. Pays {reward}.").IsSmart = true;
            strings.AddEntry("Delivery", "Entry", "{1} × {0}").IsSmart = true;
            strings.AddEntry("Common", "NormalCoin", "coins");
            strings.AddEntry("Common", "WitchCoin", "witch coins");
            var order = Rows.Asset<NormalDeliveryData>("AppleOrder", "Key", "AppleOrder",
                "_offeringList", new ISlotItem[] { new SlotItemAmount { ItemDefinition = ItemsJob.Apple, Amount = 5 }, new SlotItemAmount { ItemDefinition = ItemsJob.Gem, Amount = 2 } },
                "_rewardList", new IDeliveryReward[] { new RewardCurrencyAmount { CurrencyAmount = new CurrencyAmount(InventorySystemManager.GetCurrency(InventoryUtility.CURRENCY_NAME_MONEY), 100) },
                    new RewardCurrencyAmount { CurrencyAmount = new CurrencyAmount(InventorySystemManager.GetCurrency(InventoryUtility.CURRENCY_NAME_RITORING), 3) } });
            var note = new LocalizedString("Delivery", "Note");
            var offer = new DeliveryOfferingDataList();
            Rows.Set(offer, "_data", order);
            Rows.Set(offer, "_dataTemplate", new LocalizedString("Delivery", "Entry"));
            var reward = new DeliveryRewardDataList();
            Rows.Set(reward, "_data", order);
            Rows.Set(reward, "_dataTemplate", new LocalizedString("Delivery", "Entry"));
            Rows.Set(reward, "_separator", " and ");
            note.Add("offer", offer);
            note.Add("reward", reward);
            output.WriteLine(note.GetLocalizedString());
            // The item names go again: the string tables outlive a boot, and other jobs show items by their bare keys.
            foreach (var key in new[] { "Apple_Name", "Gem_Name" }) strings.GetTable("Item").RemoveEntry(key);
            foreach (var key in new[] { "NormalCoin", "WitchCoin" }) strings.GetTable("Common").RemoveEntry(key);
            return 0;
        }
    }
}
