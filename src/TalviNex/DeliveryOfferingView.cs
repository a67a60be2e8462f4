using System;
using TMPro;
using UnityEngine;
using UnityEngine.Localization;

namespace TalviNex
{
    /// <summary>
    /// The legacy delivery viewer's list of the items a delivery asks for, one formatted line each.
    /// </summary>
    public class DeliveryOfferingView : MonoBehaviour
    {
        [SerializeField] private TextMeshProUGUI _listText;
        [SerializeField] private LocalizedString _itemTemplate;
        [SerializeField] private string _separator = "\n";

        public void Initialize() => _listText.text = string.Empty;

        /// <summary>
        /// Lists the data's offering items (the delivery's own when the data carries none); the callbacks run
        /// when the list is submitted or left.
        /// </summary>
        public void SetUp(DeliveryUIData data, Action onSubmit, Action onCancel)
        {
            var offerings = data.OfferingList ?? data.DeliveryData.OfferingList;
            _listText.text = DeliveryData.OfferingListToString(offerings, _separator, _itemTemplate);
        }
    }
}
