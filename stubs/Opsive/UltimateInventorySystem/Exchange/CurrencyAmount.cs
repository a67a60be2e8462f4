// Stand-in for Opsive.UltimateInventorySystem.Exchange.CurrencyAmount (Opsive UIS): a currency and an amount.
using System;
using UnityEngine;

namespace Opsive.UltimateInventorySystem.Exchange
{
    /// <summary>
    /// Compares by currency and amount; the tuple conversions accept either field order, and None
    /// has no currency and amount 0.
    /// </summary>
    [Serializable]
    public struct CurrencyAmount : IEquatable<CurrencyAmount>
    {
        [SerializeField] private Currency m_Currency;
        [SerializeField] private int m_Amount;

        public CurrencyAmount(Currency currency, int amount)
        {
            m_Currency = currency;
            m_Amount = amount;
        }
        public CurrencyAmount(int amount, Currency currency) : this(currency, amount) { }

        public static CurrencyAmount None => default;
        public Currency Currency => m_Currency;
        public int Amount => m_Amount;

        public static implicit operator CurrencyAmount((int amount, Currency currency) x) => new CurrencyAmount(x.currency, x.amount);
        public static implicit operator CurrencyAmount((Currency currency, int amount) x) => new CurrencyAmount(x.currency, x.amount);

        public bool Equals(CurrencyAmount other) => m_Currency == other.m_Currency && m_Amount == other.m_Amount;
        public override bool Equals(object obj) => obj is CurrencyAmount other && Equals(other);
        public override int GetHashCode() => HashCode.Combine(m_Currency, m_Amount);
        public static bool operator ==(CurrencyAmount a, CurrencyAmount b) => a.Equals(b);
        public static bool operator !=(CurrencyAmount a, CurrencyAmount b) => !a.Equals(b);
        public override string ToString() => $"{m_Amount} {m_Currency}";
    }
}
