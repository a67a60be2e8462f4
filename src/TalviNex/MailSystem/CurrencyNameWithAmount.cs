/*
 * Stores a currency as its name plus an amount in a serializable form, and looks the Currency up
 * again by that name when it is needed.
 */
using Opsive.UltimateInventorySystem.Core;
using Opsive.UltimateInventorySystem.Exchange;
using TalviNex.Utilities;

namespace TalviNex.MailSystem
{
    [System.Serializable]
    public class CurrencyNameWithAmount : ObjectWithAmount<string>
    {
        /// <summary>
        /// Keeps only the currency's name, not the Currency object.
        /// </summary>
        public CurrencyNameWithAmount(ObjectWithAmount<Currency> data) : base(data.Object.name, data.Amount)
        {
        }

        public CurrencyNameWithAmount(string name, int amount) : base(name, amount)
        {
        }


        public Currency GetCurrency()
        {
            return InventorySystemManager.GetCurrency(Object);
        }
    }
}
