// Stand-in for Opsive.UltimateInventorySystem.Exchange.Currency (Opsive UIS): a currency with icon and optional parent/exchange rate.
using Opsive.UltimateInventorySystem.Core;
using UnityEngine;

namespace Opsive.UltimateInventorySystem.Exchange
{
    /// <summary>
    /// Create keeps a nonzero ID or generates one for 0; the exchange rate starts at 1 and the cap
    /// at int.MaxValue.
    /// </summary>
    public class Currency : ScriptableObject, IObjectWithID
    {
        [SerializeField] protected uint m_ID;
        [SerializeField] protected Sprite m_Icon;
        [SerializeField] protected Currency m_Parent;
        [SerializeField] protected double m_ExchangeRateToParent = 1;
        [SerializeField] protected int m_MaxAmount = int.MaxValue;

        public uint ID { get => m_ID; internal set => m_ID = value; }
        public Sprite Icon { get => m_Icon; set => m_Icon = value; }
        public Currency Parent { get => m_Parent; set => m_Parent = value; }
        public double ExchangeRateToParent { get => m_ExchangeRateToParent; set => m_ExchangeRateToParent = value; }
        public int MaxAmount { get => m_MaxAmount; set => m_MaxAmount = value; }

        public static Currency Create(string name, uint id = 0, Sprite icon = null)
        {
            var currency = CreateInstance<Currency>();
            currency.name = name;
            currency.m_ID = id != 0 ? id : RandomID.Generate();
            currency.m_Icon = icon;
            return currency;
        }

        public override string ToString() => name;
    }
}
