// Stand-in for Opsive.UltimateInventorySystem.Exchange.CurrencyExchangeRate (Opsive UIS); only named as a value type by the NodeCanvas AOT lists.
using System;

namespace Opsive.UltimateInventorySystem.Exchange
{
    [Serializable]
    public struct CurrencyExchangeRate
    {
        public Currency Currency;
        public double Rate;
    }
}
