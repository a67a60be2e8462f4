/*
 * Reads a currency owner's balances of the currencies named "Money" and "WitchMoney" and hands
 * each amount to the assigned view for display.
 */
using Opsive.UltimateInventorySystem.Core;
using Opsive.UltimateInventorySystem.Exchange;
using UnityEngine;

namespace TalviNex
{
    public class InventoryCurrencyMenu : MonoBehaviour
    {
        [SerializeField]
        private InventoryCurrencyMenuView inventoryCurrencyMenuView;

        public void UpdateView(CurrencyOwner currencyOwner)
        {
            // Each currency is looked up by name on every call, so these strings must match the
            // names registered with the inventory system.
            inventoryCurrencyMenuView.SetMoneyText(currencyOwner.CurrencyAmount.GetAmountOf(InventorySystemManager.GetCurrency("Money")));
            inventoryCurrencyMenuView.SetWitchMoneyText(currencyOwner.CurrencyAmount.GetAmountOf(InventorySystemManager.GetCurrency("WitchMoney")));
        }
    }
}
