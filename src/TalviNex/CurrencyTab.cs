/*
 * Controls which currency view models are shown and what data they read. Setup stores the player.
 * Open binds every view model to that player's wallet currency collection, and Close unbinds them
 * all and hides them. ReBuildView replaces the list of wanted currencies. RefreshView then hides
 * every view model and shows each one whose currency ID matches an entry in that list.
 */
using System.Collections.Generic;
using UnityEngine;
using Opsive.UltimateInventorySystem.Exchange;
using TalviNex.Commerce;
using TalviNex.UI.Core.UVMP.Components.UltimateInventorySystem;
using Opsive.UltimateInventorySystem.Core.InventoryCollections;
using UnityEngine.Serialization;

namespace TalviNex
{
    public class CurrencyTab : MonoBehaviour
    {
        /// <summary>
        /// FormerlySerializedAs lets Unity load values saved under the old field name, so renaming
        /// the field keeps the view models assigned in the inspector.
        /// </summary>
        [FormerlySerializedAs("_currencyTab")]
        [SerializeField]
        List<CurrencyUIViewModel> _currencyViewModels;

        /// <summary>
        /// Currencies to show; only ReBuildView fills this list and RefreshView reads it.
        /// </summary>
        List<Currency> _currencies = new List<Currency>();

        Player _player;

        public void Setup(Player player)
        {
            _player = player;
        }

        public void Open()
        {
            // Without a player there is no wallet to bind, so the tab closes instead and hides
            // every view model.
            if (_player == null)
            {
                Close();
                return;
            }

            CurrencyOwnerWallet wallet = _player.Wallet as CurrencyOwnerWallet;
            // A wallet of another type leaves the view models unbound and their visibility
            // unchanged.
            if (wallet == null) return;
            
            foreach (CurrencyUIViewModel ui in _currencyViewModels)
            {
                ui.BindCurrencyCollection(wallet.CurrencyCollection);
            }
        }

        public void Close()
        {
            foreach(var ui in _currencyViewModels)
            {
                ui.UnbindCurrencyCollection();
            }
            SetActiveAllCurrencies(false);
        }

        public void ReBuildView(IEnumerable<Currency> currencies)
        {
            // 비어있는 화폐 정보 반환
            _currencies.Clear();
            _currencies.AddRange(currencies);

            RefreshView();
        }

        public void RefreshView()
        {
            // 우선 다 꺼버리고,
            SetActiveAllCurrencies(false);

            // 유효한 화폐 정보 반환
            foreach (Currency currency in _currencies)
            {
                // 현재 필요한 화폐 정보의 인덱스를 찾음.
                int index = GetCurrencyTabIndex(currency);

                // 찾은 인덱스가 유효하지 않으면?
                if (index == -1)
                {
                    continue;
                }

                // Example: with the list [Gold, Gem] and view models [Gem, Silver, Gold], indices
                // 2 and 0 are shown and Silver stays hidden.
                _currencyViewModels[index].gameObject.SetActive(true);
            }
        }

        void ActiveCurrencyTab(Currency currency, bool activate)
        {
            var index = GetCurrencyTabIndex(currency);
            if (index == -1) return;
            _currencyViewModels[index].gameObject.SetActive(activate);
        }

        private void SetActiveAllCurrencies(bool activate)
        {
            foreach (var currencyTab in _currencyViewModels)
            {
                currencyTab.gameObject.SetActive(activate);
            }
        }

        private int GetCurrencyTabIndex(Currency currency)
        {
            // 해당 파라미터가 유효하지 않다면?
            if (currency == null)
            {
                return -1;
            }

            var currencyTabsCount = _currencyViewModels.Count;
            // Returns the first view model whose currency is assigned and has the same ID, so a
            // later view model with a duplicate ID is never matched.
            for (var i = 0; i < currencyTabsCount; i++)
            {
                var tab = _currencyViewModels[i];
                // 찾았다!
                if (tab.CurrencyType && tab.CurrencyType.ID == currency.ID)
                    return i;
            }

            return -1;
        }
    }
}
