/*
 * Defines the contract for one cell presenter in the delivery list: its data index, a disabled
 * flag, and content refresh from an item model.
 */
using TalviNex.UI.Core.UVMP.Shared;
using TalviNex.UI.Core.UVMP.Shared.FancyScrollView;
using TalviNex.UI.NewDelivery.Shared.Models;

namespace TalviNex.UI.NewDelivery.ViewModels
{
    public interface INewDeliveryListItemPresenter : IFancyItemPresenter, IPresenter
    {
        int DataIndex { get; set; }
        bool IsDisabled { get; set; }
        void UpdateContent(INewDeliveryItemUISchema model, int adjustedSign);
    }
}
