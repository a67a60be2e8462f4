// Stand-in for Opsive.UltimateInventorySystem.Exchange.CurrencyOwner (Opsive UIS): a component owning a currency collection.
using Opsive.Shared.Events;
using UnityEngine;

namespace Opsive.UltimateInventorySystem.Exchange
{
    /// <summary>
    /// Creates its collection on first access and raises CurrencyOwner_OnUpdate on this object
    /// whenever the collection updates; every method delegates to that collection.
    /// </summary>
    public class CurrencyOwner : MonoBehaviour
    {
        public const string c_OnUpdateEvent = "CurrencyOwner_OnUpdate";

        [System.NonSerialized] protected CurrencyCollection m_CurrencyAmount;

        public CurrencyCollection CurrencyAmount {
            get {
                if (m_CurrencyAmount == null) {
                    m_CurrencyAmount = new CurrencyCollection();
                    m_CurrencyAmount.OnUpdate += () => EventHandler.ExecuteEvent(this, c_OnUpdateEvent);
                }
                return m_CurrencyAmount;
            }
        }

        public bool AddCurrency(Currency currency, double amount) => CurrencyAmount.AddCurrency(currency, amount);
        public bool AddCurrency(CurrencyAmount amount) => CurrencyAmount.AddCurrency(amount);
        public bool AddCurrency(CurrencyCollection amounts) => CurrencyAmount.AddCurrency(amounts);
        public bool RemoveCurrency(Currency currency, double amount) => CurrencyAmount.RemoveCurrency(currency, amount);
        public bool RemoveCurrency(CurrencyAmount amount) => CurrencyAmount.RemoveCurrency(amount);
        public bool RemoveCurrency(CurrencyCollection amounts) => CurrencyAmount.RemoveCurrency(amounts);
        public bool HasCurrency(Currency currency, double amount) => CurrencyAmount.HasCurrency(currency, amount);
        public bool HasCurrency(CurrencyAmount amount) => CurrencyAmount.HasCurrency(amount);
        public bool HasCurrency(CurrencyCollection amounts) => CurrencyAmount.HasCurrency(amounts);
    }
}
