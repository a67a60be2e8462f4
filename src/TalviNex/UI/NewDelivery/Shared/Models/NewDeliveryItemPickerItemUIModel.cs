/*
 * Picker entry model holding an icon, a color, a check-mark visibility flag and a description.
 */
using UnityEngine;

namespace TalviNex.UI.NewDelivery.Shared.Models
{
    public class NewDeliveryItemPickerItemUIModel : INewDeliveryItemPickerItemUISchema
    {
        public Sprite Icon { get; set; }

        public Color Color { get; set; }

        public bool VisibleCheck { get; set; }

        public string PickingItemDescription { get; set; }
    }
}
