/*
 * Declares a picker item schema with a settable icon, a colour and a VisibleCheck flag.
 */
using UnityEngine;

namespace TalviNex.UI.NewDelivery.Shared.Models
{
    public interface INewDeliveryItemPickerItemUISchema
    {
        Sprite Icon { get; set; }
        Color Color { get; set; }
        bool VisibleCheck { get; set; }
    }
}
