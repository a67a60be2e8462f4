/*
 * Abstracts where a party's currency is kept. Each operation comes in two overloads: one for a
 * list of amounts and one for a currency collection. CurrencyOwnerWallet forwards to a
 * CurrencyOwner and converts amount lists through one reused collection. InfiniteWallet holds
 * nothing and reports success for every call.
 */
using Opsive.UltimateInventorySystem.Exchange;

namespace TalviNex.Commerce
{
    public abstract class Wallet
    {
        public abstract bool HasEnough(CurrencyAmounts amounts);
        public abstract bool HasEnough(CurrencyCollection amounts);
        public abstract bool Pay(CurrencyAmounts amounts);
        public abstract bool Pay(CurrencyCollection amounts);
        public abstract bool Add(CurrencyAmounts amounts);
        public abstract bool Add(CurrencyCollection amounts);
        public abstract bool Subtract(CurrencyAmounts amounts);
        public abstract bool Subtract(CurrencyCollection amounts);
        public abstract CurrencyAmount Get(Currency currency);
    }

    public sealed class CurrencyOwnerWallet : Wallet
    {
        private CurrencyOwner _owner;

        /// <summary>
        /// Scratch collection for converting amount lists. It is not serialized, and its contents
        /// hold only until the next call.
        /// </summary>
        [System.NonSerialized]
        private CurrencyCollection _cache = new CurrencyCollection();

        public CurrencyCollection CurrencyCollection => _owner.CurrencyAmount;

        public CurrencyOwnerWallet(CurrencyOwner owner)
        {
            this._owner = owner;
        }

        // Have Enough
        public override bool HasEnough(CurrencyAmounts amounts)
            => _owner.HasCurrency(WithCacheCollection(amounts));

        public override bool HasEnough(CurrencyCollection amounts)
            => _owner.HasCurrency(amounts);

        // Pay
        public override bool Pay(CurrencyAmounts amounts)
        {
            // Checks the full amount first, so a shortfall returns false and removes nothing.
            if (!HasEnough(amounts)) return false;
            return Subtract(amounts);
        }

        public override bool Pay(CurrencyCollection amounts)
        {
            if (!HasEnough(amounts)) return false;
            return Subtract(amounts);
        }

        // Add
        public override bool Add(CurrencyAmounts amounts)
            => _owner.AddCurrency(WithCacheCollection(amounts));

        public override bool Add(CurrencyCollection amounts)
            => _owner.AddCurrency(amounts);

        // Subtract
        public override bool Subtract(CurrencyAmounts amounts)
            => _owner.RemoveCurrency(WithCacheCollection(amounts));

        public override bool Subtract(CurrencyCollection amounts)
            => _owner.RemoveCurrency(amounts);

        public override CurrencyAmount Get(Currency currency)
        {
            // Pairs the owner's current amount with the requested currency.
            int amount = _owner.CurrencyAmount.GetAmountOf(currency);
            return new CurrencyAmount(currency, amount);
        }

        private CurrencyCollection WithCacheCollection(CurrencyAmounts amounts)
        {
            // Cleared before it is filled, so amounts from the previous call do not carry into
            // this one.
            _cache.RemoveAll();
            _cache.AddCurrency(amounts);

            return _cache;
        }
    }

    /// <summary>
    /// Models a party with unlimited money: every check and transfer returns true without changing
    /// any state.
    /// </summary>
    public sealed class InfiniteWallet : Wallet
    {
        // Have Enough
        public override bool HasEnough(CurrencyAmounts amounts)
            => true;

        public override bool HasEnough(CurrencyCollection amounts)
            => true;

        // Pay 
        public override bool Pay(CurrencyAmounts amounts) => true;

        public override bool Pay(CurrencyCollection amounts) => true;

        // Add
        public override bool Add(CurrencyAmounts amounts) => true;

        public override bool Add(CurrencyCollection amounts) => true;

        // Subtract
        public override bool Subtract(CurrencyAmounts amounts) => true;

        public override bool Subtract(CurrencyCollection amounts) => true;

        /// <summary>
        /// Reports a fixed 9999999 of whatever currency is requested.
        /// </summary>
        public override CurrencyAmount Get(Currency currency)
            => new CurrencyAmount(currency, 9999999);
    }
}
