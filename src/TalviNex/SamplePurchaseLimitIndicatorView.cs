/*
 * Shows the merchant's remaining purchase limit in the sales menu, refreshing the text each time
 * the sales panel focuses a slot, and hides itself in other menus.
 */
using UnityEngine;
using TMPro;

namespace TalviNex
{
    public class SamplePurchaseLimitIndicatorView : MonoBehaviour
    {
        [SerializeField]
        private TMP_Text _purchaseLimitText;

        public void SetUp(Store.Menu storeType, Merchant merchant, ItemSalesPanel salesPanel)
        {
            bool isActive = storeType == Store.Menu.Sales;
            gameObject.SetActive(isActive);
            salesPanel.OnSlotFocused.RemoveListener(OnSalesSlotSelected);
            if(!isActive) return;

            salesPanel.OnSlotFocused.AddListener(OnSalesSlotSelected);

            void OnSalesSlotSelected(StoreInventorySlot slot)
            {
                _purchaseLimitText.text = merchant.GetSamplePurchaseLimitInformationString();
            }
        }
    }
}
