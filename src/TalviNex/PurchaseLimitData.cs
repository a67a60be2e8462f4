/*
 * Asset holding an ordered array of purchase limit levels, indexed by level, plus the currency
 * whose name labels the remaining amount as a sprite tag.
 */
using NaughtyAttributes;
using UnityEngine;

namespace TalviNex
{
    [CreateAssetMenu(menuName = "TalviNex/Merchant/PurchaseLimitData")]
    public class PurchaseLimitData : ScriptableObject
    {
        [SerializeField]
        [InfoBox("매입 금액 한도를 무제한으로 하려면 값을 -1로 할당하세요.")]
        internal Opsive.UltimateInventorySystem.Exchange.Currency _keyCurrency;

        [SerializeField]
        [NonReorderable]
        private PurchaseLimit[] _limits;

        public PurchaseLimit this[int index] => _limits[index];
        public int Length => _limits.Length;
    }
}
