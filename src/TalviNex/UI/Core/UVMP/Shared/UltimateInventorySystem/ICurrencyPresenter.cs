using Opsive.UltimateInventorySystem.Exchange;

namespace TalviNex.UI.Core.UVMP.Shared.UltimateInventorySystem
{
    /// <summary>
    /// A display of one currency's amount, following the currency collection it is bound to.
    /// </summary>
    public interface ICurrencyPresenter : IPresenter
    {
        void BindCurrencyCollection(CurrencyCollection currencyCollection);
        void UnbindCurrencyCollection();
    }
}
