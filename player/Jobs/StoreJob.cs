// Buy or sell through the store's own screen. The dialogue's OpenStore sequencer command opens the
// store UI controller on the default root UI for Anna (argument: purchase, the default, or sales): the store pauses the
// dialogue, the chosen panel lists her catalogue (purchase: one slot an offer with name, stock and price) or the
// player's bag (sales), her phrases come up in the store's dialogue box and the currency tab shows the purse. The
// player's keys from standard input (or `dump`) then work the panel: enter on a slot asks how many (left/right on the
// quantity picker, enter confirms, esc cancels), then Yes/No (left/right, enter); the transaction runs on Yes, and esc
// on a slot closes the store. At the end of input the job prints the stock, the purse and whether the store is open.
// With `newsales`: the store's new-inventory option is on, so OpenStore(sales, Anna) opens the inventory page (as the
// inventory page job builds it) through the store's sales bridge: the bag's items with their sale price, her phrases in
// the store's dialogue box; enter on an item asks how many and then Yes/No as above, and esc closes the page and the
// store. At the end of input the job prints the same, and whether the page is open. A number as the last argument is the
// witch's purse (`store 20`, `store sales 20`; else 1500); two numbers are her purse and her bag's slots (`store 1500 1`:
// her shells fill it; else 4).
using System.IO;
using System.Linq;
using PixelCrushers.DialogueSystem;
using TalviNex.UI.Core.UVMP.Components.UltimateInventorySystem;
using TalviNex.UI.NewInventory.Contents;
using TalviNex.UI.NewInventory.Shared;
using UnityEngine;
using UnityEngine.Localization;
using UnityEngine.Localization.Settings;
using UnityEngine.InputSystem;
using UnityEngine.UI;
using static TalviNex.MerchantDialoguePack;

namespace TalviNex.Player
{
    public static class StoreJob
    {
        static readonly (MerchantPhrases phrase, string text)[] Lines = {
            (MerchantPhrases.PurchasingStarted, "What would you like?"), (MerchantPhrases.SellingStarted, "What are you selling?"),
            (MerchantPhrases.HowManyItemsDoYouWannaBuy, "How many?"), (MerchantPhrases.HowManyItemsDoYouWannaSell, "How many will you sell?"),
            (MerchantPhrases.OfferPurchasing, "{0} for {1}, all right?"), (MerchantPhrases.OfferPurchasingSingleItem, "That's {0}, all right?"),
            (MerchantPhrases.OfferSelling, "I'll give {1} for {0}."), (MerchantPhrases.OfferSellingSingleItem, "I'll give {0} for it."),
            (MerchantPhrases.ThanksWannaBuySomethingelse, "Thanks! Anything else?"), (MerchantPhrases.ThanksWannaSellSomethingelse, "Thanks! More to sell?"),
            (MerchantPhrases.ItIsaShame, "What a shame."), (MerchantPhrases.LackOfMoney, "You can't afford that."),
            (MerchantPhrases.NotHaveAnyStock, "Sold out, sorry."), (MerchantPhrases.NotEnoughInventorySpace, "Your bag is full."),
            (MerchantPhrases.IaintBuyThatOne, "I don't buy that."), (MerchantPhrases.PurchaseLimit, "I can't pay more today.") };

        /// <summary>Anna's store phrases (her merchant dialogue pack, as her story data holds it).</summary>
        public static MerchantDialoguePack Phrases(GameObject merchant)
        {
            var pack = merchant.AddComponent<MerchantDialoguePack>();
            Rows.Set(pack, "_dialoguePacks", Lines.Select(l =>
            {
                LocalizationSettings.RegisterString("Store", "Anna." + l.phrase, l.text);
                return Rows.Make(Rows.Nested(typeof(MerchantDialoguePack), "DialoguePack"), "Phrase", l.phrase, "LocalizedContext", new LocalizedString("Store", "Anna." + l.phrase));
            }).ToArray());
            return pack;
        }

        static SelectableUiElement Button(Transform parent, string name, string label, Object target, string submit, string cancel)
        {
            var button = Player.Setup.Add<SelectableUiElementWithMove>(parent, name);
            button.navigation = new Navigation { mode = Navigation.Mode.None };
            button.gameObject.AddComponent<TMPro.TextMeshProUGUI>().text = label;
            button.SubmitEvent.AddPersistentListener(target, submit);
            button.CancelEvent.AddPersistentListener(target, cancel);
            return button;
        }

        /// <summary>The quantity picker (left/right, enter confirms, esc cancels) and the Yes/No menu a sale or purchase asks through.</summary>
        static void Ask(QuantitySelectResponse quantity, UserConfirmMenu confirm)
        {
            var picker = Button(quantity.transform, "Quantity", null, quantity, "SetAsConfirm", "SetAsCancel");
            ((SelectableUiElementWithMove)picker).MoveEvent.AddPersistentListener(quantity, "SetQuantityAlongAxisMove");
            Rows.Set(quantity, "_firstSelection", picker);
            var yes = Button(confirm.transform, "Yes", "Yes", confirm, "SelectYes", "SelectNo");
            var no = Button(confirm.transform, "No", "No", confirm, "SelectNo", "SelectNo");
            yes.navigation = new Navigation { mode = Navigation.Mode.Explicit, selectOnRight = no };
            no.navigation = new Navigation { mode = Navigation.Mode.Explicit, selectOnLeft = yes };
            Rows.Set(confirm, "_firstSelection", yes);
            quantity.gameObject.SetActive(false);
            confirm.gameObject.SetActive(false);
        }

        /// <summary>Puts the view's pieces under the part of the view that shows or hides them.</summary>
        static void Under(Component view, string parent, params string[] children)
        {
            var root = (GameObject)Player.Setup.Get(view, parent);
            foreach (var child in children) (Player.Setup.Get(view, child) is GameObject go ? go.transform : ((Component)Player.Setup.Get(view, child)).transform).SetParent(root.transform, false);
        }

        /// <summary>The store's prefab on the default root UI: the store with its purchase and sales panels, the quantity
        /// picker and Yes/No menu each panel asks through, the currency tab and the dialogue box.</summary>
        static void Build(GameObject ui)
        {
            var controller = ui.GetComponent<StoreUIController>();
            var store = Player.Setup.Add<Store>(ui.transform);
            var box = Player.Setup.Add<StoreDialogueViewMock>(ui.transform, "Dialogue");
            ((Component)Player.Setup.Get(box, "_textAnimator")).gameObject.AddComponent<TMPro.TextMeshProUGUI>();
            Rows.Set(box, "_userInputs", new UnityEngine.InputSystem.InputActionReference[0]);
            Rows.Set(controller, "_store", store);
            Rows.Set(controller, "_dialogueView", box);

            var money = Player.Setup.Add<CurrencyUIViewModel>(store.transform, "WitchMoney");
            Rows.Set(money, "_currencyType", MerchantJob.WitchMoney);
            Rows.Set((CurrencyTab)Player.Setup.Get(store, "_currencyTab"), "_currencyViewModels", new System.Collections.Generic.List<CurrencyUIViewModel> { money });
            Rows.Set(store, "_currencies", new[] { MerchantJob.WitchMoney });

            var purchase = (ItemPurchasePanel)Player.Setup.Get(store, "_purchasePanel");
            var sales = (ItemSalesPanel)Player.Setup.Get(store, "_salesPanel");
            foreach (var panel in new MonoBehaviour[] { purchase, sales })
            {
                var info = Player.Setup.Fill((Component)Player.Setup.Get(panel, "_itemInfoPanel"), 2);
                Under(info, "_priceAndQuantityView", "_priceIconView", "_priceTextView", "_quantityView");
                Under(info, "_quantityView", "_quantityTextView");
                Under(info, "_otherInfosView", "_staminaRecoveryView", "_durabilityRecoveryView");
                Under(info, "_staminaRecoveryView", "_staminaRecoveryIcon", "_staminaRecoveryAmountTextView");
                Under(info, "_durabilityRecoveryView", "_durabilityRecoveryAmountTextView");
                Ask((QuantitySelectResponse)Player.Setup.Get(panel, "_quantitySelector"), (UserConfirmMenu)Player.Setup.Get(panel, panel == purchase ? "_userConfirmMenu" : "_confirmMenu"));
                ((UnityEngine.Events.UnityEventBase)Player.Setup.Get(panel, "_cancelEvent")).AddPersistentListener(controller, "Close");
                panel.gameObject.SetActive(false);
            }

            // Purchase: slots made from the slot prefab under a vertical list.
            var list = ((RectTransform)Player.Setup.Get(purchase, "_contentsPivot")).gameObject;
            ((ScrollRect)Player.Setup.Get(purchase, "_scrollRect")).content = (RectTransform)list.transform;
            Rows.Set((VerticalNavigationAutoConfigure)Player.Setup.Get(purchase, "_navigationConfigure"), "_verticalLayoutGroup", list.AddComponent<VerticalLayoutGroup>());
            var slotType = typeof(Store).Assembly.GetType("TalviNex.ItemSlot");
            var slot = Player.Setup.Prefab("StoreUI/ItemSlot", go =>
            {
                var input = go.AddComponent<SelectableUiElementWithMove>();
                var s = go.AddComponent(slotType);
                Rows.Set(s, "_itemSlotInputInteraction", input);
                Player.Setup.Fill(s, 2);
                var view = go.GetComponentInChildren<ItemSlotUIView>();
                Rows.Set(view, "_tooltipParentLayoutView", Player.Setup.Add<VerticalLayoutGroup>(view.transform, "Tooltip"));
            });
            Rows.Set(purchase, "_itemSlotPrefab", slot.GetComponent(slotType));

            // Sales: a fixed grid of four slots.
            var grid = ((RectTransform)Player.Setup.Get(sales, "_pivot")).gameObject;
            ((ScrollRect)Player.Setup.Get(sales, "_scrollRect")).content = (RectTransform)grid.transform;
            grid.AddComponent<GridLayoutGroup>().constraintCount = 2;
            Rows.Set(sales, "_slotGridNavigation", grid.AddComponent<GridLayoutNavigationAutoConfigure>());
            for (int i = 0; i < 4; i++)
            {
                var cell = Player.Setup.Obj("Slot" + i, grid.transform, typeof(SelectableUiElement));
                var s = cell.AddComponent<StoreInventorySlot>();
                Rows.Set(s, "_selectionTrigger", cell.GetComponent<SelectableUiElement>());
                Player.Setup.Fill(s, 2);
            }
        }

        public static void Setup() => StoreActionsJob.Setup(Build);

        /// <summary>The store with its new-inventory option on: the inventory page job's page on the same default UI, its
        /// bridges joined by the store's sales bridge (the store's dialogue box, quantity picker and Yes/No menu).</summary>
        public static void SetupNewSales()
        {
            StoreActionsJob.Setup(go => { Build(go); Rows.Set(go.GetComponent<StoreUIController>(), "_useNewInventoryUI", true); });
            var asset = ScriptableObject.CreateInstance<UnityEngine.InputSystem.InputActionAsset>();
            asset.AddActionMap("Playing");
            var map = asset.AddActionMap("UI.NewInventory");
            asset.AddActionMap("UI");
            var page = Player.Setup.Prefab("UI/NewInventory", go =>
            {
                InventoryPageJob.BuildPage(go, map);
                var prompt = new InventoryPageInputPromptOptions { PromptText_TapSubmit = new LocalizedString("UI", "Prompt.Tap"), PromptText_Cancel = new LocalizedString("UI", "Prompt.Close") };
                var bridge = Player.Setup.Fill(UIJobs.Add<StoreSalesInventoryUISystemBridge>(go.transform.Find("Bridges").gameObject,
                    "_inventoryInputPromptOptions", prompt, "_dialogueInputPromptOptions", new InventoryPageInputPromptOptions()), 2);
                var box = (StoreDialogueViewMock)Player.Setup.Get(bridge, "_storeDialogueMockView");
                ((Component)Player.Setup.Get(box, "_textAnimator")).gameObject.AddComponent<TMPro.TextMeshProUGUI>();
                Rows.Set(box, "_userInputs", new UnityEngine.InputSystem.InputActionReference[0]);
                Ask((QuantitySelectResponse)Player.Setup.Get(bridge, "_quantitySelectorView"), (UserConfirmMenu)Player.Setup.Get(bridge, "_confirmMenuView"));
            });
            Object.DestroyImmediate(GameObject.Find("DefaultUI"));
            var root = new GameObject("DefaultUI");
            root.SetActive(false);
            var template = Rows.Nested(typeof(RootUI), "UITemplate");
            UIJobs.Add<RootUI>(root, "_id", "DefaultUI", "_uiTemplates", new[] { Rows.Make(template, "Id", "Store", "Prefab", Resources.Load<GameObject>("StoreUI")), Rows.Make(template, "Id", "NewInventory", "Prefab", page) });
            root.SetActive(true);
            GameInputManager.PlayerInput.actions = asset;
            GameInputManager.SwitchCurrentActionMapWithBinding("Playing", false);
            PlayerLoopRunner.RunFrames(1);
        }

        public static string Open(string menu) => SequencerJobs.Play($"OpenStore({menu}, Anna)");

        public static StoreUIController Controller => UIManager.GetRootUI("DefaultUI").GetUIController<StoreUIController>();

        public static string State() => $"stock {MerchantJob.Stock()}; purse {MerchantJob.Purse()}; store open {Controller.IsOpened}, dialogue paused {DialogueManager.isPaused}";

        /// <summary>The witch's purse, when the job's last argument is a number (else the 1500 her setup gives her); before it,
        /// a second number after it is her bag's slots (else 4).</summary>
        static void Purse(ref string[] args)
        {
            if (args.Length > 1 && int.TryParse(args[^2], out _) && int.TryParse(args[^1], out var slots))
            {
                ((Opsive.UltimateInventorySystem.Core.InventoryCollections.FixedSizeItemCollection)MerchantJob.Witch.GetComponent<Opsive.UltimateInventorySystem.Core.InventoryCollections.Inventory>().MainItemCollection).SetNumberOfStacks(slots);
                args = args[..^1];
            }
            if (args.Length == 0 || !int.TryParse(args[^1], out var money)) return;
            MerchantJob.Witch.GetComponent<Opsive.UltimateInventorySystem.Exchange.CurrencyOwner>().CurrencyAmount.SetCurrency(MerchantJob.WitchMoney, money);
            args = args[..^1];
        }

        public static int Run(string[] args, TextReader input, TextWriter output)
        {
            if (args.Length > 0 && args[0] == "newsales")
            {
                SetupNewSales();
                Purse(ref args);
                output.WriteLine($"OpenStore(sales, Anna): {Open("sales")}");
                Program.Play(input, output);
                output.WriteLine($"{State()}; page open {InventoryPageJob.Page.IsOpened}");
                return 0;
            }
            Setup();
            Purse(ref args);
            output.WriteLine($"OpenStore({(args.Length > 0 ? args[0] : "purchase")}, Anna): {Open(args.Length > 0 ? args[0] : "purchase")}");
            Program.Play(input, output);
            output.WriteLine(State());
            Controller.Close();
            return 0;
        }
    }
}
