/*
 * Shows the amount of one currency from a currency collection in a text field. The amount is read
 * fresh on every refresh, and the collection's OnUpdate event triggers that refresh.
 */
using Opsive.UltimateInventorySystem.Exchange;
using TalviNex.UI.Core.UVMP.Shared.UltimateInventorySystem;
using TMPro;
using UnityEngine;

namespace TalviNex.UI.Core.UVMP.Components.UltimateInventorySystem
{
    /// <summary>
    /// Shows the amount of one currency (CurrencyType) in the bound currency collection, and redraws when the
    /// collection changes. With nothing bound it shows 0.
    /// </summary>
    public class CurrencyUIViewModel : UIViewModel, ICurrencyPresenter
    {
        [SerializeField] private Currency _currencyType;
        [SerializeField] private TMP_Text _amountView;

        private CurrencyCollection _currencyCollection;

        public Currency CurrencyType => _currencyType;
        /// <summary>
        /// Computed on each read, not cached. It is 0 when no collection is bound or no currency
        /// type is set.
        /// </summary>
        public int Amount => _currencyCollection != null && _currencyType ? _currencyCollection.GetAmountOf(_currencyType) : 0;

        /// <summary>
        /// The previous collection is always unbound first, so only one OnUpdate subscription
        /// exists. Binding the same collection again still leaves a single one.
        /// </summary>
        public void BindCurrencyCollection(CurrencyCollection currencyCollection)
        {
            UnbindCurrencyCollection();
            _currencyCollection = currencyCollection;
            if (_currencyCollection != null)
                _currencyCollection.OnUpdate += Refresh;
            Refresh();
        }

        /// <summary>
        /// Refreshing after the reset makes the text show 0 straight away.
        /// </summary>
        public void UnbindCurrencyCollection()
        {
            if (_currencyCollection != null)
                _currencyCollection.OnUpdate -= Refresh;
            _currencyCollection = null;
            Refresh();
        }

        /// <summary>
        /// No subscription belongs to the view, since the collection's is held from bind to unbind.
        /// Binding only redraws.
        /// </summary>
        protected override void BindViews() => Refresh();

        protected override void UnbindViews()
        {
        }

        private void Refresh()
        {
            if (_amountView)
                _amountView.text = Amount.ToString();
        }
    }
}
