using UnityEngine;

namespace TalviNex
{
    /// <summary>
    /// The analytics log of player events (currency gains). Here it writes them to the log only.
    /// </summary>
    public class DataAnalyticsManager
    {
        public static DataAnalyticsManager Instance { get; } = new DataAnalyticsManager();

        public void CustomLog_GetCurrency(string currencyName, double value)
            => Debug.Log($"[{nameof(DataAnalyticsManager)}] GetCurrency {currencyName} {value}");
    }
}
