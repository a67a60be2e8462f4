/*
 * Combines the scroll presenter and list bridge contracts, and adds a hook that takes an updated
 * cell's item presenter.
 */
using TalviNex.UI.Core.UVMP.Shared.FancyScrollView;
using TalviNex.UI.NewDelivery.Shared;

namespace TalviNex.UI.NewDelivery.ViewModels
{
    public interface INewDeliveryListPresenter : IFancyScrollPresenter, INewDeliveryListBridgePresenter
    {
        void OnCellUpdate(INewDeliveryListItemPresenter childPresenter);
    }
}
