/*
 * Thin adapter that forwards open, close and refresh calls to a CurrencyTab, and rebuilds the tab
 * from the currencies listed in the content database table that ItemCatalog reads.
 */
namespace TalviNex
{
    public sealed class CurrencyTabSwitching
    {
        CurrencyTab _currencyTab;
        ItemCatalog _catalog;

        public CurrencyTabSwitching(CurrencyTab currencyTab, ItemCatalog catalog)
        {
            _currencyTab = currencyTab;
            _catalog = catalog;
        }

        public void Open()
        {
            _currencyTab.Open();
        }

        public void Close()
        {
            _currencyTab.Close();
        }

        public void ReBuild()
        {
            _currencyTab.ReBuildView(_catalog.CheckCurrency());
        }

        public void Refresh()
        {
            _currencyTab.RefreshView();
        }
    }
}
