/*
 * Base asset for a delivery. It holds a serialized key and a localized name. Subclasses supply the
 * offering list, reward list and reward display data. Static helpers turn an offering or reward
 * array into one localized string.
 */
using System;
using System.Linq;
using NaughtyAttributes;
using TalviNex.Core.ContentDatabase;
using UnityEngine;
using UnityEngine.Localization;

namespace TalviNex
{
    public abstract class DeliveryData : ScriptableObject
    {
        /// <summary>
        /// Key defaults to an empty string. DeliveryManager indexes loaded delivery assets by this
        /// value with ToDictionary, so two assets sharing a key make that call throw.
        /// </summary>
        [field: SerializeField] public string Key { get; private set; } = string.Empty;

        [field: SerializeField]
        public LocalizedString DeliveryName { get; private set; }
        public abstract ISlotItem[] OfferingList { get; }
        public abstract IDeliveryReward[] RewardList { get; }
        public abstract RewardData RewardInformation { get; }

        [Serializable]
        public struct RewardData
        {
            public LocalizedString Name;
            public LocalizedString Description;
            public Sprite Icon;
            public Sprite ResultIcon;
        }

#region Static

        public static string OfferingListToString(ISlotItem[] offeringList, string separator, LocalizedString template)
        {
            // Only SlotItemAmount entries are formatted; other ISlotItem types are skipped. Each
            // one fills the template with the item's display name and amount, and the results are
            // joined by separator.
            var strings = offeringList.OfType<SlotItemAmount>().Select(x =>
            {
                var name = InventoryPredefinedRule.Default.GetItemName(x.ItemDefinition);
                var amount = x.Amount;
                return template.GetLocalizedString(name, amount);
            });

            return string.Join(separator, strings);
        }
        public static string RewardListToString(IDeliveryReward[] rewardList, string separator, LocalizedString template)
        {
            // Only RewardCurrencyAmount entries appear. Each is formatted from the localized
            // currency name and the amount.
            var strings = rewardList.OfType<RewardCurrencyAmount>().Select(x =>
            {
                var name = x.LocalizedCurrencyName;
                var amount = x.CurrencyAmount.Amount;
                return template.GetLocalizedString(name, amount);
            });
            return string.Join(separator, strings);
        }
#endregion

    }
}
