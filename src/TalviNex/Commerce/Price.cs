/*
 * Immutable amount of one currency, with arithmetic, affordability tests, display formatting and
 * two-way conversion to the inventory library's CurrencyAmount.
 */
using Opsive.UltimateInventorySystem.Exchange;
using UnityEngine;

namespace TalviNex.Commerce
{
    public struct Price
    {
        /// <summary>
        /// A null currency with amount -1 marks an item with no price, and both string methods
        /// print "-" for it.
        /// </summary>
        public static readonly Price NotAvailable = new Price(null, -1);

        public Currency Currency { get; }
        public int Amount { get; }
        public Sprite CurrencyIcon => Currency ? Currency.Icon : null;

        public Price(Currency currency, int amount)
        {
            Currency = currency;
            Amount = amount;
        }

        /// <summary>
        /// Compares currencies by ID rather than by reference, and both prices need a non-null
        /// currency.
        /// </summary>
        public bool HasEquivalentCurrency(Price price) => Currency.ID == price.Currency.ID;

        /// <summary>
        /// 현재 가진 돈으로 구매할 수 있는지 여부를 알려줍니다.
        /// </summary>
        public bool IsAffordable(Price price) => HasEquivalentCurrency(price) && Amount - price.Amount >= 0;

        /// <summary>
        /// Add and Subtract keep this price's currency and do not check the other price's currency.
        /// </summary>
        public Price Add(Price other) => new Price(Currency, Amount + other.Amount);

        public Price Subtract(Price other) => new Price(Currency, Amount - other.Amount);

        /// <summary>
        /// Amounts below one count as one: 25 times 3 gives 75, while 25 times 0 or -2 gives 25.
        /// </summary>
        public Price Multiply(int amount) => new Price(Currency, Amount * Mathf.Max(1, amount));

        /// <summary>
        /// Groups thousands with the current culture's separator: 1234567 prints "1,234,567", -1500
        /// prints "-1,500", and 0 prints "0".
        /// </summary>
        public override string ToString() =>
            Currency != null ? string.Format("{0:#,###;-#,###;0}", Amount) : "-";

        /// <summary>
        /// Emits a rich-text sprite tag named after the currency, followed by the unformatted
        /// amount.
        /// </summary>
        public string ToStringWithIcon() => Currency != null ? $"<sprite name={Currency.name}>{Amount}" : "-";

        public static implicit operator CurrencyAmount(Price price) => new CurrencyAmount(price.Currency, price.Amount);

        public static implicit operator Price(CurrencyAmount currencyAmount) =>
            new Price(currencyAmount.Currency, currencyAmount.Amount);
    }
}
