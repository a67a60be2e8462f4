/*
 * Writes the two currency amounts into their texts with thousands grouping, and shows or hides the
 * whole panel.
 */
using TMPro;

using UnityEngine;
using UnityEngine.UI;

using Label = NaughtyAttributes.LabelAttribute;

namespace TalviNex
{
    public class InventoryCurrencyMenuView : MonoBehaviour
    {
        [SerializeField]
        private TextMeshProUGUI _moneyText;

        [SerializeField]
        private TextMeshProUGUI _witchMoneyText;

        public void SetVisibility(bool visible)
        {
            gameObject.SetActive(visible);
        }

        public void SetMoneyText(int money)
        {
            // The #,##0 format groups digits and keeps a single 0, so 1234567 becomes 1,234,567
            // with the current culture's separator, and 0 stays 0.
            _moneyText.text = string.Format("{0:#,##0}", money);
        }

        public void SetWitchMoneyText(int money)
        {
            _witchMoneyText.text = string.Format("{0:#,##0}", money);
        }
    }
}
