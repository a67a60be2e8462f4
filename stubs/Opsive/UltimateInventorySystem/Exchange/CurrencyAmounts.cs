// Stand-in for Opsive.UltimateInventorySystem.Exchange.CurrencyAmounts (Opsive UIS): an array of currency amounts.
using System;
using System.Collections.Generic;
using Opsive.UltimateInventorySystem.Core.DataStructures;

namespace Opsive.UltimateInventorySystem.Exchange
{
    /// <summary>
    /// An array of currency amounts that converts implicitly from a plain array.
    /// </summary>
    [Serializable]
    public class CurrencyAmounts : AmountsArray<CurrencyAmount>
    {
        public CurrencyAmounts() { }
        public CurrencyAmounts(CurrencyAmount[] array) : base(array) { }
        public CurrencyAmounts(IEnumerable<CurrencyAmount> items) : base(items) { }
        public static implicit operator CurrencyAmounts(CurrencyAmount[] array) => new CurrencyAmounts(array);
    }
}
