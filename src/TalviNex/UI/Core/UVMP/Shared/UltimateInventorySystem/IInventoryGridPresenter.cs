using TalviNex.UI.Core.UVMP.Shared.FancyScrollView;

namespace TalviNex.UI.Core.UVMP.Shared.UltimateInventorySystem
{
    /// <summary>
    /// The grid of item slots of an inventory view; Refresh redraws the slots it shows.
    /// </summary>
    public interface IInventoryGridPresenter : IFancyGridPresenter
    {
        void Refresh();
    }
}
