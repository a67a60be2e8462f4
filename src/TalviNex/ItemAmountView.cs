/*
 * Shows an item definition with its icon, name and formatted amount, all looked up through the
 * default predefined rule, or hides itself for a null entry. Each call also forwards the entry to
 * a serialized hook as definition, amount and a null third argument, or as all nulls when the
 * entry is empty.
 */
using Opsive.UltimateInventorySystem.Core.DataStructures;
using TalviNex.Core;
using TMPro;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace TalviNex
{
    public class ItemAmountView : MonoBehaviour
    {
        [SerializeField] private string _amountFormat = "x {0}";
        [SerializeField] private Image _iconImage;
        [SerializeField] private TMP_Text _nameText;
        [SerializeField] private TextMeshProUGUI _amountText;

        [NaughtyAttributes.Label("ItemSlotUIView 훅")]
        [SerializeField] private UnityEvent<Opsive.UltimateInventorySystem.Core.ItemDefinition, int?, int?> _itemSlotUIViewHook;
        
        /// <summary>
        /// Toggles only the name text component, leaving its GameObject and the other visuals
        /// untouched.
        /// </summary>
        public bool TextVisibility
        {
            get => _nameText.enabled;
            set => _nameText.enabled = value;
        }

        public void SetUp(ItemDefinitionAmount? data)
        {
            if (data is { } notNull)
            {
                gameObject.SetActive(true);
                _iconImage.sprite = Core.ContentDatabase.InventoryPredefinedRule.Default.GetItemIcon(notNull.ItemDefinition);
                _iconImage.SetNativeSize();
                _nameText.text = Core.ContentDatabase.InventoryPredefinedRule.Default.GetItemName(notNull.ItemDefinition);
                // With the default format, an amount of 3 becomes "x 3".
                _amountText.text = string.Format(_amountFormat, notNull.Amount);

                _itemSlotUIViewHook?.Invoke(notNull.ItemDefinition, notNull.Amount, null);
            }
            else
            {
                gameObject.SetActive(false);

                _itemSlotUIViewHook?.Invoke(null, null, null);
            }
        }
    }
}
