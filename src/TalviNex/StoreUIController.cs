/*
 * Connects the player, the registered merchants and the Store UI. Start finds the player's
 * StorePlayerObject and, for each actor in the dialogue database, a StoreMerchantObject keyed by
 * actor id. Open resolves the merchant from the Data payload, pauses the dialogue system, saves UI
 * focus, prepares currency and catalogs, and sets up the Store. It then shows either the new sales
 * inventory page or the classic store, and Close undoes those steps. Catalog refresh methods and
 * Lua helpers reach merchants through the same dictionary, and the helpers find this controller
 * under the DefaultUI root.
 */
using System.Linq;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using Opsive.UltimateInventorySystem.Core.DataStructures;
using Opsive.UltimateInventorySystem.Core.InventoryCollections;
using Opsive.UltimateInventorySystem.Exchange;
using NaughtyAttributes;
using TalviNex.Commerce;
using TalviNex.Core.ContentDatabase;
using TalviNex.UI.NewInventory.Contents;
using PixelCrushers.DialogueSystem;

namespace TalviNex
{
    public class StoreUIController : MonoBehaviour, IUIController
    {
        /// <summary>
        /// Open payload: a dialogue database actor id and the store menu to show.
        /// </summary>
        public readonly struct Data : IUIData
        {
            public readonly int ActorId;
            public readonly Store.Menu StoreType;

            public Data(int actorId, Store.Menu storeType)
            {
                ActorId = actorId;
                StoreType = storeType;
            }
        }

        [SerializeField] private Canvas _canvas;
        [SerializeField] private Store _store;
        [SerializeField] private bool _useNewInventoryUI;
        [SerializeField] private StoreDialogueViewMock _dialogueView;
        [SerializeField] private Currency[] _currencies;

        /// <summary>
        /// Filled once by Initialize; Open and every TryGetStoreMerchantObject call read from it.
        /// </summary>
        private readonly Dictionary<int, StoreMerchantObject> _merchantDict = new Dictionary<int, StoreMerchantObject>();
        private StorePlayerObject _storePlayerObject;

        /// <summary>
        /// Selection saved by Open and restored by Close.
        /// </summary>
        private GameObject _lastSelectedGameObject;
        private bool _isOpened;

        private void Start()
        {
            // If no object is tagged Player, Initialize only logs a warning and the dictionary
            // stays empty, so every Open fails softly.
            Initialize(GameObject.FindWithTag("Player"));
        }

        public bool IsOpened => _isOpened;

        public void Open(IUIData data)
        {
            if (_isOpened)
                return;

            // Unboxing throws if data is null or is a different IUIData type.
            var outData = (Data)data;
            var actorId = outData.ActorId;
            var storeType = outData.StoreType;

            // Fails softly when the player component is missing, the actor has no registered
            // merchant or the merchant has no currency; nothing is paused or changed in that case.
            if (!_storePlayerObject || !_merchantDict.TryGetValue(actorId, out var merchantBuilder) ||
                merchantBuilder.Currency == null)
            {
                Debug.LogWarning($"[상점] 'actorId={actorId}'에게서 상점 기능을 이용할 수 없습니다.");
                return;
            }

            _isOpened = true;

            DialogueManager.Pause();
            _lastSelectedGameObject = EventSystem.current.currentSelectedGameObject;
            // The merchant's currency ID is cast straight to CurrencyAlias, so the two numberings
            // must match.
            _storePlayerObject.SetCurrencyType((CurrencyAlias)merchantBuilder.Currency.ID);
            _storePlayerObject.SetStoreMerchantName(merchantBuilder.ActorName);
            _storePlayerObject.RefreshCatalog();
            merchantBuilder.RefreshCatalog(false);
            _store.Setup(_storePlayerObject, merchantBuilder, _dialogueView);

            // The new sales page returns early: the dialogue panel stays visible, the classic
            // store is not opened and no shop-entry log is written. _isOpened still stays true
            // until the page's OnClose calls Close.
            if (_useNewInventoryUI && storeType == Store.Menu.Sales)
            {
                OpenSalesInventoryPage(merchantBuilder);
                return;
            }

            // Hides the dialogue panel while the classic store is open; Close shows it again.
            DialoguePanelController.SetDialoguePanel(false);
            _store.Open(storeType);
            _store.SetMerchantPortrait(merchantBuilder.PortraitAnimatorController);

            void WriteLog()
            {
                LogManager.Write(new Log_EnterShop(merchantBuilder.ActorName));
            }

            WriteLog();
        }

        private void OpenSalesInventoryPage(StoreMerchantObject merchantObject)
        {
            // Reads both parties from _store, so this must run after _store.Setup in Open.
            var player = _store.Player;
            var merchant = _store.Merchant;
            // Null when the player's wallet is not a CurrencyOwnerWallet.
            var playerCurrency = (player.Wallet as CurrencyOwnerWallet)?.CurrencyCollection;
            var primaryCurrency = merchant.Catalog.CurrencyType;
            var itemDatabase = _store.StoreItemDataBase;
            var salesTransaction = _store.SalesTransaction;

            // The page is owned by the merchant object's parent when it has one, and otherwise by
            // the merchant object itself.
            var ownerObject = merchantObject.transform.parent 
                ? merchantObject.transform.parent.gameObject 
                : merchantObject.gameObject;

            var data = new StoreSalesInventoryPageOptions
            {
                OwnerObject = ownerObject,
                PlayerInventoryItemCollection = player.ItemCollection,
                PlayerCurrencyCollection = playerCurrency,
                PrimaryCurrency = primaryCurrency,

                MerchantDialoguePack = merchant.DialoguePack,
                MerchantPortraitAnimationController = merchantObject.PortraitAnimatorController,

                OnPredicateAvailableItem = (_, itemStack) =>
                {
                    // The three item database callbacks all use the UserCanSell pattern, so the
                    // page filters, stocks and prices items from the player-selling side.
                    return itemDatabase.ForSale(MerchandisePattern.UserCanSell, itemStack.Item);
                },

                OnGetStock = itemStack =>
                {
                    return itemDatabase.GetStock(
                        MerchandisePattern.UserCanSell,
                        new ItemLocation(itemStack));
                },

                OnGetPrice = itemStack =>
                {
                    return itemDatabase.GetPrice(
                        MerchandisePattern.UserCanSell,
                        itemStack.Item);
                },

                OnTryTransaction = itemInfo =>
                {
                    // A sale goes through the store's sales transaction, using the stack's
                    // location and the requested amount.
                    return salesTransaction.TryTransaction(
                        new ItemLocation(itemInfo),
                        itemInfo.Amount);
                },

                OnClose = Close,
            };

            var rootUI = UIManager.GetRootUI("DefaultUI");
            rootUI.Open("NewInventory", data);
        }

        public void Close()
        {
            if (!_isOpened)
                return;

            // Reverses Open: shows the dialogue panel, resumes the dialogue system, closes the
            // store and restores the saved selection.
            DialoguePanelController.SetDialoguePanel(true);
            DialogueManager.Unpause();
            _store.Close();
            EventSystem.current.SetSelectedGameObject(_lastSelectedGameObject);

            _isOpened = false;
        }

        void IUIController.ReceiveExtraData(IUIData extraData)
        {

        }

        public void Show()
        {
            // Toggles rendering only; the GameObject and the open state are left unchanged.
            _canvas.enabled = true;
        }

        public void Hide()
        {
            _canvas.enabled = false;
        }

        /// <summary>
        /// For an unknown name, GetActor logs a warning and this returns false with a null value.
        /// </summary>
        public bool TryGetStoreMerchantObject(string actorName, out StoreMerchantObject value)
        {
            var actor = GetActor(actorName);
            if (actor != null)
            {
                return TryGetStoreMerchantObject(actor, out value);
            }

            value = null;
            return false;
        }

        public bool TryGetStoreMerchantObject(Actor actor, out StoreMerchantObject value)
        {
            // A null actor throws here; an actor without a registered merchant logs a warning.
            if (_merchantDict.TryGetValue(actor.id, out value))
                return true;

            Debug.LogWarning($"[상점] '{actor.Name}' 이름을 가진 Merchant가 없습니다.");
            return false;
        }

        public void RefreshAllMerchantCatalogs(bool refreshStock)
        {
            foreach (var pair in _merchantDict)
            {
                pair.Value.RefreshCatalog(refreshStock);
            }
        }

        public void RefreshMerchantCatalog(string actorName, bool refreshStock)
        {
            if (TryGetStoreMerchantObject(actorName, out var merchantObject))
            {
                merchantObject.RefreshCatalog(refreshStock);
            }
        }

        public void RefreshMerchantCatalogStock(string actorName, string selectorName)
        {
            // Unlike GetActor, this lookup does not warn when the name is unknown.
            var actor = DialogueManager.MasterDatabase.GetActor(actorName);

            if ((actor != null) && 
                TryGetStoreMerchantObject(actor, out var merchantObject))
            {
                merchantObject.RefreshCatalogStock(selectorName);
            }
        }

        /// <summary> 동적 카탈로그 생성 </summary>
        public void CreateMerchantDynamicCatalog(string npcID)
        {
            // npcID is resolved as an actor name through the string overload.
            if (TryGetStoreMerchantObject(npcID, out var merchantObject))
            {
                merchantObject.CreateDynamicCatalog();
            }
        }

        /// <summary> 동적 카탈로그 삭제 </summary>
        public void DestroyMerchantDynamicCatalog(string npcID)
        {
            if (TryGetStoreMerchantObject(npcID, out var merchantObject))
            {
                merchantObject.DestroyDynamicCatalog();
            }
        }

        private Actor GetActor(string actorName)
        {
            var actor = DialogueManager.MasterDatabase.GetActor(actorName);

            if (actor == null)
            {
                Debug.LogWarning($"[상점] '{actorName}' 이름을 가진 Actor가 없습니다.");
                return null;
            }

            return actor;
        }

        #region GameplayScriptingWrapper

        [LuaMethod]
        private static void RefreshCatalogStock(string actorName, string selectorName)
        {
            // Static for Lua, so the controller is looked up under the DefaultUI root on each
            // call.
            var rootUI = UIManager.GetRootUI("DefaultUI");
            var storeUIController = rootUI.GetUIController<StoreUIController>();
            storeUIController.RefreshMerchantCatalogStock(actorName, selectorName);
        }

        [LuaMethod]
        private static int GetAllItemCountByMerchant(string actorName)
        {
            var rootUI = UIManager.GetRootUI("DefaultUI");
            var storeUIController = rootUI.GetUIController<StoreUIController>();
            // A missing controller, actor or merchant each give 0 rather than an error.
            if (!storeUIController)
                return 0;

            var actor = DialogueManager.MasterDatabase.GetActor(actorName);
            if (actor == null)
                return 0;

            if (!storeUIController.TryGetStoreMerchantObject(actor, out var merchantObject))
                return 0;

            merchantObject.RefreshCatalog(false);
            // The catalog is refreshed without restocking, and then only Normal slots count; e.g.
            // Normal slots of 3 and 2 plus another slot of 5 give 5.
            return merchantObject
                .Merchant
                .Catalog
                .CatalogView
                .CatalogSlots
                .Where(slot => slot.State == ItemCatalogSlot.SlotState.Normal)
                .Sum(slot => slot.ItemInfo.Amount);
        }

        #endregion

        private void Initialize(GameObject playerObject)
        {
            if (!playerObject)
            {
                Debug.LogWarning("[상점] 플레이어 오브젝트가 없습니다.");
                return;
            }

            _storePlayerObject = playerObject.GetComponentInChildren<StorePlayerObject>();
            if (!_storePlayerObject)
            {
                Debug.LogWarning("[상점] 플레이어 오브젝트에 StorePlayerObject가 없습니다!");
                return;
            }
            _storePlayerObject.Initialize(_currencies);

            // 마스터 DB에 명시된 모든 Actor 순회.
            var actors = DialogueManager.masterDatabase.actors;
            // Every database actor is checked; only those with a matching scene object are
            // initialized with the shared currencies and registered.
            foreach (var actor in actors)
            {
                var storeMerchant = FindStoreMerchant(actor.id);
                if (storeMerchant)
                {
                    storeMerchant.Initialize(_currencies);
                    _merchantDict.Add(actor.id, storeMerchant);
                }
            }
        }

        internal static StoreMerchantObject FindStoreMerchant(int id)
        {
            var actor = DialogueManager.masterDatabase.GetActor(id);
            if (actor == null)
            {
                return null;
            }

            // Merchants are found by naming convention: an actor named Baker needs an active
            // GameObject named StoryData_Baker, because GameObject.Find skips inactive objects.
            var storyDataName = "StoryData_" + actor.Name;
            var storyDataObject = GameObject.Find(storyDataName);
            if (storyDataObject == null)
                return null;

            // The component may sit on that object or on one of its children.
            return storyDataObject.GetComponentInChildren<StoreMerchantObject>();
        }
    }
}
