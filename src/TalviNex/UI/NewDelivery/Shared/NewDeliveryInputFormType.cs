/*
 * Names the two delivery input form kinds: submitting items or picking items.
 */
namespace TalviNex.UI.NewDelivery.Shared
{
    public enum NewDeliveryInputFormType
    {
        SubmitItems,
        PickItems
    }
}
