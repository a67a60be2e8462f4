// Stand-in for Opsive.UltimateInventorySystem.Exchange.CurrencyCollection (Opsive UIS): amounts per currency with add/remove/has and an update event.
using System;
using System.Collections.Generic;

namespace Opsive.UltimateInventorySystem.Exchange
{
    /// <summary>
    /// Keeps at most one entry per currency. Every change goes through Set, which clamps the total
    /// to between 0 and the currency's MaxAmount and drops the entry at 0. Fractional amounts are
    /// rounded, so holding 5 and adding 2.6 gives 8. List operations notify once at the end, and
    /// list removal changes nothing if any amount is short.
    /// </summary>
    [Serializable]
    public class CurrencyCollection
    {
        protected readonly List<CurrencyAmount> m_Amounts = new List<CurrencyAmount>();

        public event Action OnUpdate;

        public CurrencyCollection() { }
        public CurrencyCollection(IEnumerable<CurrencyAmount> amounts) { if (amounts != null) AddCurrency(amounts); }

        public int Count => m_Amounts.Count;
        public bool IsEmpty => m_Amounts.Count == 0;

        public IReadOnlyList<CurrencyAmount> GetCurrencyAmounts() => m_Amounts;

        public int GetAmountOf(Currency currency)
        {
            foreach (var a in m_Amounts) if (a.Currency == currency) return a.Amount;
            return 0;
        }

        private void Set(Currency currency, long amount, bool notify)
        {
            if (currency is null) return;
            var value = (int)Math.Max(0, Math.Min(amount, currency.MaxAmount));
            var i = m_Amounts.FindIndex(a => a.Currency == currency);
            if (value == 0) { if (i >= 0) m_Amounts.RemoveAt(i); }
            else if (i >= 0) m_Amounts[i] = new CurrencyAmount(currency, value);
            else m_Amounts.Add(new CurrencyAmount(currency, value));
            if (notify) NotifyUpdate();
        }

        protected void NotifyUpdate() => OnUpdate?.Invoke();

        public void SetCurrency(Currency currency, int amount) => Set(currency, amount, true);

        public bool AddCurrency(Currency currency, double amount)
        {
            if (currency is null || amount < 0) return false;
            Set(currency, GetAmountOf(currency) + (long)Math.Round(amount), true);
            return true;
        }

        public bool AddCurrency(CurrencyAmount amount) => AddCurrency(amount.Currency, amount.Amount);

        public bool AddCurrency(IEnumerable<CurrencyAmount> amounts)
        {
            if (amounts == null) return false;
            foreach (var a in amounts) if (a.Currency is not null) Set(a.Currency, GetAmountOf(a.Currency) + (long)a.Amount, false);
            NotifyUpdate();
            return true;
        }

        public bool AddCurrency(CurrencyCollection other) => other != null && AddCurrency(other.m_Amounts.ToArray());

        public bool HasCurrency(Currency currency, double amount) => currency is not null && GetAmountOf(currency) >= amount;
        public bool HasCurrency(CurrencyAmount amount) => HasCurrency(amount.Currency, amount.Amount);

        public bool HasCurrency(IEnumerable<CurrencyAmount> amounts)
        {
            if (amounts == null) return true;
            foreach (var a in amounts) if (a.Currency is not null && GetAmountOf(a.Currency) < a.Amount) return false;
            return true;
        }

        public bool HasCurrency(CurrencyCollection other) => other == null || HasCurrency(other.m_Amounts);

        public bool RemoveCurrency(Currency currency, double amount)
        {
            if (currency is null || amount < 0 || !HasCurrency(currency, amount)) return false;
            Set(currency, GetAmountOf(currency) - (long)Math.Round(amount), true);
            return true;
        }

        public bool RemoveCurrency(CurrencyAmount amount) => RemoveCurrency(amount.Currency, amount.Amount);

        public bool RemoveCurrency(IEnumerable<CurrencyAmount> amounts)
        {
            if (!HasCurrency(amounts)) return false;
            foreach (var a in amounts) if (a.Currency is not null) Set(a.Currency, GetAmountOf(a.Currency) - (long)a.Amount, false);
            NotifyUpdate();
            return true;
        }

        public bool RemoveCurrency(CurrencyCollection other) => other != null && RemoveCurrency(other.m_Amounts.ToArray());

        public void RemoveAll()
        {
            m_Amounts.Clear();
            NotifyUpdate();
        }
    }
}
