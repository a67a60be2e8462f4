/*
 * A list container of picker items, with a settable selected index.
 */
using TalviNex.UI.Core.UVMP.Shared;
using TalviNex.UI.NewDelivery.Shared.Models;

namespace TalviNex.UI.NewDelivery.Shared
{
    public interface INewDeliveryItemPickerPresenter : IListContainerPresenter<INewDeliveryItemPickerItemUISchema>
    {
        int Index { get; set; }
    }
}
