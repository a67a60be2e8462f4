/*
 * Plain data model for one offerable item. The bridge's cursor handler uses InventoryAmount as the
 * upper bound when it adjusts the input counter.
 */
using UnityEngine;

namespace TalviNex.UI.NewDelivery.Shared.Models
{
    public class NewDeliveryItemUIModel : INewDeliveryItemUISchema
    {
        public string DataID { get; set; }
        public Sprite Icon { get; set; }
        public Sprite CategoryIcon { get; set; }

        public string Text { get; set; }

        public int InventoryAmount { get; set; }
        public int InputAmount { get; set; }
        public int StashedAmount { get; set; }

        public int TotalAmount { get; set; }
    }
}
