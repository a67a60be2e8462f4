/*
 * Holds a merchant's lines as serialized phrase-to-LocalizedString pairs and turns them into a
 * dictionary on the first lookup. GetLocalizedPhrase formats the matching smart string with the
 * given arguments. OnValidate rebuilds the dictionary during play so inspector edits take effect
 * at once.
 */
using System;
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.Localization;

namespace TalviNex
{
    /// <summary>
    /// 상인 NPC의 대사 팩입니다.
    /// </summary>
    public class MerchantDialoguePack : MonoBehaviour
    {
        [SerializeField] private List<DialoguePack> _dialoguePacks = new List<DialoguePack>();
        private Dictionary<MerchantPhrases, LocalizedString> _runtimeDialogue = new Dictionary<MerchantPhrases, LocalizedString>();

        /// <summary>
        /// One label per MerchantPhrases member, listed in the enum's order.
        /// </summary>
        public static readonly string[] MerchantPhrasesAlias =
        {
            "돈 부족",
            "인벤토리 공간 부족",
            "재고 없음",
            "구매/판매 취소",
            "살 수 없는 아이템",
            "구매 전 대사",
            "n개 아이템 구매 확인",
            "1개 아이템 구매 확인",
            "구매 후 대사",
            "판매 전 대사",
            "n개 아이템 판매 확인",
            "1개 아이템 판매 확인",
            "판매 후 대사",
            "구매 한도를 초과한 경우",
            "구매 상점 진입 시 대사",
            "판매 상점 진입 시 대사",
            "아이템 교환 카탈로그 진입 시 대사",
        };

        public enum MerchantPhrases
        {
            LackOfMoney,
            NotEnoughInventorySpace,
            NotHaveAnyStock,
            ItIsaShame,
            IaintBuyThatOne,
            HowManyItemsDoYouWannaBuy,
            OfferPurchasing,
            OfferPurchasingSingleItem,
            ThanksWannaBuySomethingelse,
            HowManyItemsDoYouWannaSell,
            OfferSelling,
            OfferSellingSingleItem,
            ThanksWannaSellSomethingelse,
            PurchaseLimit,
            PurchasingStarted,
            SellingStarted,
            ItemTradingCatalogShowed,
        }

        [Serializable]
        private struct DialoguePack
        {
            public MerchantPhrases Phrase;
            public LocalizedString LocalizedContext;
        }

        /// <summary>
        /// Set after the first build; after that, only a forced build runs again.
        /// </summary>
        private bool _runtimeInit = false;

        private void OnValidate()
        {
            // 에디터가 플레이중일 때만 검사
            if (Application.isPlaying)
            {
                InitDynamic(force: true);
            }
        }

        public string GetLocalizedPhrase(MerchantPhrases phrase, params object[] args)
        {
            InitDynamic(force: false);

            // SmartString 문자열에 인수를 배치하고 나타냅니다.
            if (_runtimeDialogue.TryGetValue(phrase, out LocalizedString localizeString) &&
                    !localizeString.IsEmpty)
            {
                // Formats synchronously, with args filling the smart string placeholders.
                return localizeString.GetLocalizedString(args);
            }

            // A missing or empty entry yields a single period instead of null, so callers get
            // placeholder text to display.
            return ".";
        }

        private void InitDynamic(bool force)
        {
            if (_runtimeInit && !force)
                return;

            // Clearing first lets a forced rebuild drop phrases that were removed from the list.
            _runtimeDialogue.Clear();
            foreach (var dialoguePack in _dialoguePacks)
            {
                // Add throws if two entries share a phrase, so each phrase may appear at most once
                // in the list.
                _runtimeDialogue.Add(dialoguePack.Phrase, dialoguePack.LocalizedContext);
            }

            _runtimeInit = true;
        }
    }
}
