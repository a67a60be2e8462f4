/*
 * Declares an item schema for delivery lists: an ID, two icons, text and four amount counts.
 * InputAmount is the only settable member.
 */
namespace TalviNex.UI.NewDelivery.Shared.Models
{
    public interface INewDeliveryItemUISchema
    {
        string DataID { get; }
        UnityEngine.Sprite Icon { get; }
        UnityEngine.Sprite CategoryIcon { get; }
        string Text { get; }
        int InventoryAmount { get; }
        int InputAmount { get; set; }
        int StashedAmount { get; }
        int TotalAmount { get; }
    }
}
