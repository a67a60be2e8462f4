/*
 * Reward contracts for deliveries: Pay grants a reward to a client for the offered items, and
 * IRewardCurrencyAmount also reports a currency amount.
 */
using System.Collections.Generic;
using Opsive.UltimateInventorySystem.Exchange;
using UnityEngine;

namespace TalviNex
{
    public interface IDeliveryReward
    {
        void Pay(GameObject client, IReadOnlyCollection<ISlotItem> offeringItems);
    }

    public interface IRewardCurrencyAmount : IDeliveryReward
    {
        CurrencyAmount GetCurrencyAmount(GameObject client, IReadOnlyCollection<ISlotItem> offeringItems);
    }
}
