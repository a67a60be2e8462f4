// Fulfil a delivery request. The client Mira registers with the delivery manager by her key; an order kept
// at the client gets a stash collection, the player's hand-ins leave the bag and build up in the stash, completion pays
// the reward (money) and empties the stash; an instant order takes the items without keeping them.
// `delivery viewer`: DeliveryManager.OpenDeliveryViewer(AppleOrder) opens the default UI's 'DeliveryViewer'
// (DeliveryViewerUI: the order's title, what it asks for and what it pays, its condition hidden as the viewer's data is
// instant); then keys, `wait` or `dump` from standard input; CloseDeliveryViewer closes it.
// `delivery slots`: the order's hand-in panel as the legacy slot prefab holds it: a list in a scroll view two rows
// high, one row a SlotWithQuantitySelector each for the order's apples, apples by weight (the bag's count shown), its money
// reward and a witch-money fee (CurrencySlotView picks the name and icon by the currency), each row's quantity picker
// ranging to its amount (the page's SetUp and SetRange, which no page's code calls, are made here). The selectable row
// raises the slot's select, focus, move and its ScrollRectSnapper's Snap through its events. Keys from standard input:
// up/down select a row (the snapper scrolls it into view), left/right change its quantity; after each line the job
// prints the selected row, what each row shows (the name only on the focused row), its quantity and the scroll position.
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Opsive.UltimateInventorySystem.Core;
using Opsive.UltimateInventorySystem.Core.InventoryCollections;
using Opsive.UltimateInventorySystem.Exchange;
using UnityEngine.Localization;
using UnityEngine;

namespace TalviNex.Player
{
    public static class DeliveryJob
    {
        public static Inventory Player, Stashes;
        public static DeliveryClient Client;

        /// <summary>The player with 8 apples, the client Mira (key "Mira", her stashes), the order AppleOrder (5 apples for 100 money).</summary>
        public static DeliveryData Setup()
        {
            var order = Rows.Asset<NormalDeliveryData>("AppleOrder", "Key", "AppleOrder");
            Resources.Unregister("DeliveryData/AppleOrder");
            Resources.Register("DeliveryData/AppleOrder", order);
            var inventory = ItemsJob.Setup(4);
            var bag = inventory.MainItemCollection;
            bag.AddItem(ItemsJob.Info(ItemsJob.Apple, 8));
            Rows.Set(order, "_offeringList", new ISlotItem[] { new SlotItemAmount { ItemDefinition = ItemsJob.Apple, Amount = 5 } });
            Rows.Set(order, "_rewardList", new IDeliveryReward[] { new RewardCurrencyAmount { CurrencyAmount = new CurrencyAmount(InventorySystemManager.GetCurrency(InventoryUtility.CURRENCY_NAME_MONEY), 100) } });

            var mira = new GameObject("Mira");
            mira.SetActive(false);
            var stashes = mira.AddComponent<Inventory>();
            Rows.Set(stashes, "m_ItemCollections", new List<ItemCollection> { new ItemCollection { Name = "Default", Purpose = ItemCollectionPurpose.Main } });
            var client = mira.AddComponent<DeliveryClient>();
            Rows.Set(client, "Key", "Mira");
            Rows.Set(client, "_useSaver", false);
            mira.SetActive(true);
            (Player, Stashes, Client) = (inventory, stashes, client);
            DeliveryManager.TryGetDeliveryData("AppleOrder", out var data);
            return data;
        }

        public static List<string> Run()
        {
            var data = Setup();
            var (inventory, stashes, client) = (Player, Stashes, Client);
            var bag = inventory.MainItemCollection;
            var lines = new List<string>();
            string State()
            {
                var stash = stashes.GetItemCollection("AppleOrder");
                return $"bag Apple x{bag.GetItemAmount(ItemsJob.Apple)}, stash {(stash == null ? "none" : "Apple x" + stash.GetItemAmount(ItemsJob.Apple))}, money {InventoryUtility.GetMoney()}";
            }
            var found = DeliveryManager.TryGetDeliveryClient("Mira", out var registered) && registered == client;
            client.RegisterDelivery(data);
            lines.Add($"client Mira registered {found}; order {data.Key} kept at Mira: {State()}");
#pragma warning disable CS0618
            foreach (var amount in new[] { 3, 2 })
            {
                client.DeliverySubmit(new DeliveryUIData(client, data, data.OfferingList, inventory, stashes, false), new[] { amount });
                lines.Add($"hand in {amount}: {State()}");
            }
            client.DeliveryComplete(data);
            lines.Add($"completed: {State()}");
            client.DeliverySubmit(new DeliveryUIData(client, data, data.OfferingList, inventory, null, true), new[] { 2 });
            lines.Add($"instant hand-in of 2: {State()}");
#pragma warning restore CS0618
            lines.Add($"unknown client: {DeliveryManager.TryGetDeliveryClient("Nobody", out _)}; unknown order: {DeliveryManager.TryGetDeliveryData("PearOrder", out _)}");
            return lines;
        }

        public static void Viewer(TextReader input, TextWriter output)
        {
            Viewers("DeliveryViewer");
            DeliveryManager.OpenDeliveryViewer("AppleOrder");
            output.WriteLine($"OpenDeliveryViewer(AppleOrder): open {UIManager.GetRootUI("DefaultUI").IsOpened("DeliveryViewer")}");
            Program.Play(input, output);
            DeliveryManager.CloseDeliveryViewer();
            output.WriteLine($"CloseDeliveryViewer: open {UIManager.GetRootUI("DefaultUI").IsOpened("DeliveryViewer")}");
        }

        /// <summary>The order (titled) and client of <see cref="Setup"/>, and the default UI holding the delivery viewer under each page id.</summary>
        public static DeliveryData Viewers(params string[] pages) => Viewers(null, pages);

        /// <summary>As above; <paramref name="atLoad"/> runs as the scene loads, before the viewer's first frame.</summary>
        public static DeliveryData Viewers(System.Action atLoad, params string[] pages)
        {
            var data = Setup();
            Rows.Set(data, "DeliveryName", Text("Delivery.AppleOrder", "Apples for the pie"));
            var viewer = Setup_Prefab();
            var root = new GameObject("DefaultUI");
            root.SetActive(false);
            UIJobs.Add<RootUI>(root, "_id", "DefaultUI", "_uiTemplates", System.Array.ConvertAll(pages, page => Rows.Make(Rows.Nested(typeof(RootUI), "UITemplate"), "Id", page, "Prefab", viewer)));
            root.SetActive(true);
            atLoad?.Invoke();
            PlayerLoopRunner.RunFrames(1);
            return data;
        }

        static LocalizedString Text(string key, string text)
        {
            UnityEngine.Localization.Settings.LocalizationSettings.RegisterString("UI", key, text);
            return new LocalizedString("UI", key);
        }

        static GameObject Setup_Prefab() => TalviNex.Player.Setup.Prefab("UI/DeliveryViewer", go =>
        {
            var viewer = TalviNex.Player.Setup.Fill(go.AddComponent<DeliveryViewerUI>(), 2);
            Rows.Set(TalviNex.Player.Setup.Get(viewer, "_offeringView"), "_itemTemplate", Text("Delivery.Item", "{0} x{1}"));
            Rows.Set(TalviNex.Player.Setup.Get(viewer, "_rewardView"), "_rewardTemplate", Text("Delivery.Reward", "{1} {0}"));
        });

        static ScrollRect slotsScroll;

        /// <summary>The hand-in panel's slot prefab: item and currency slots, the quantity picker with its arrows and cursor, the
        /// selectable whose events the slot and its snapper answer.</summary>
        static GameObject SlotPrefab() => TalviNex.Player.Setup.Prefab("UI/HandInSlot", go =>
        {
            var rect = (RectTransform)go.transform;
            (rect.sizeDelta, rect.pivot) = (new Vector2(200, 50), new Vector2(0.5f, 1));
            var selectable = go.AddComponent<SelectableUiElementWithMove>();
            var item = TalviNex.Player.Setup.Add<InventorySlotView>(go.transform, "ItemSlot");
            Rows.Set(item, "_nameObject", ((Component)TalviNex.Player.Setup.Get(item, "_nameText")).gameObject);
            var name = TalviNex.Player.Setup.Obj("Name", null, typeof(UnityEngine.Localization.Components.LocalizeStringEvent));
            var currency = UIJobs.Add<CurrencySlotView>(TalviNex.Player.Setup.Obj("CurrencySlot", go.transform), "_nameText", name.GetComponent<UnityEngine.Localization.Components.LocalizeStringEvent>(), "_nameObject", name,
                "_moneyIconSprite", Icon("MoneyIcon"), "_moneyTextName", Text("Currency.Money", "Money"), "_witchMoneyIconSprite", Icon("WitchMoneyIcon"), "_witchMoneyTextName", Text("Currency.WitchMoney", "Witch money"));
            name.transform.SetParent(currency.transform, false);
            name.GetComponent<UnityEngine.Localization.Components.LocalizeStringEvent>().OnUpdateString.AddPersistentListener(name.AddComponent<TMPro.TextMeshProUGUI>(), "text");
            TalviNex.Player.Setup.Fill(currency, 1);
            var quantity = TalviNex.Player.Setup.Add<QuantitySelector>(go.transform, "Quantity");
            var slot = UIJobs.Add<SlotWithQuantitySelector>(go, "_itemSlot", item, "_currencySlot", currency, "<QuantitySelector>k__BackingField", quantity, "_selectable", selectable,
                "_selectArrowColor", Color.white, "_deselectArrowColor", Color.gray, "_pressedArrowColor", Color.yellow);
            TalviNex.Player.Setup.Fill(slot, 1);
            var snapper = go.AddComponent<ScrollRectSnapper>();
            selectable.SelectEvent.AddPersistentListener(slot, "OnSelect");
            selectable.SelectEvent.AddPersistentListener(slot, "Focus");
            selectable.SelectEvent.AddPersistentListener(snapper, "Snap", false);
            selectable.DeSelectEvent.AddPersistentListener(slot, "OnDeselect");
            selectable.DeSelectEvent.AddPersistentListener(slot, "Unfocus");
            selectable.MoveEvent.AddPersistentListener(slot, "OnMove");
        });

        static Sprite Icon(string name) { var s = Sprite.Create(null, new Rect(0, 0, 16, 16), Vector2.zero); s.name = name; return s; }

        /// <summary>`delivery slots`: the order's hand-in panel: its rows in a scroll view, the first selected.</summary>
        public static void HandInSlots()
        {
            var data = Setup();
            var prefab = SlotPrefab();
            EventSystem.current = new GameObject("EventSystem").AddComponent<EventSystem>();
            var panel = TalviNex.Player.Setup.Obj("HandInPanel", null);
            panel.SetActive(false);
            var viewport = TalviNex.Player.Setup.Obj("Viewport", panel.transform);
            ((RectTransform)viewport.transform).sizeDelta = new Vector2(200, 100);
            var content = (RectTransform)TalviNex.Player.Setup.Obj("Content", viewport.transform).transform;
            (content.sizeDelta, content.pivot, content.anchoredPosition) = (new Vector2(200, 200), new Vector2(0.5f, 1), new Vector2(0, 50));
            slotsScroll = UIJobs.Add<ScrollRect>(panel, "m_Viewport", viewport.transform, "m_Content", content);
            var held = Player.MainItemCollection.GetItemAmount(ItemsJob.Apple);
            var rows = new (ISlotItem item, int max)[] { (data.OfferingList[0], data.OfferingList[0].Amount), (new SlotItemWeight { ItemDefinition = ItemsJob.Apple, Weight = 3 }, held),
                (new SlotCurrencyAmount { Currency = InventorySystemManager.GetCurrency(InventoryUtility.CURRENCY_NAME_MONEY), Amount = 100 }, 3),
                (new SlotCurrencyAmount { Currency = InventorySystemManager.GetCurrency(InventoryUtility.CURRENCY_NAME_WITCH_MONEY), Amount = 20 }, 2) };
            var slots = new List<SlotWithQuantitySelector>();
            foreach (var (item, max) in rows)
            {
                var slot = Object.Instantiate(prefab, content).GetComponent<SlotWithQuantitySelector>();
                ((RectTransform)slot.transform).anchoredPosition = new Vector2(0, 100 - 50 * slots.Count);
                slot.SetUp(item, held);
                slot.QuantitySelector.SetRange(max);
                slots.Add(slot);
            }
            for (int i = 0; i < slots.Count; i++)
                slots[i].GetComponent<Selectable>().navigation = new Navigation { mode = Navigation.Mode.Explicit, selectOnUp = i > 0 ? slots[i - 1].GetComponent<Selectable>() : null,
                    selectOnDown = i + 1 < slots.Count ? slots[i + 1].GetComponent<Selectable>() : null };
            panel.SetActive(true);
            EventSystem.current.SetSelectedGameObject(slots[0].gameObject);
            PlayerLoopRunner.RunFrames(1);
        }

        public static string SlotsShown() => $"selected {EventSystem.current.currentSelectedGameObject?.transform.GetSiblingIndex()}, scroll {slotsScroll.verticalNormalizedPosition:0.##}; " +
            string.Join(" | ", slotsScroll.content.GetComponentsInChildren<SlotWithQuantitySelector>().Select(slot =>
            {
                var item = slot.GetComponentInChildren<InventorySlotView>();
                var currency = slot.GetComponentInChildren<CurrencySlotView>();
                var shown = item ? $"{(item.GetComponentsInChildren<TMPro.TextMeshProUGUI>().FirstOrDefault(t => t.name == "nameText")?.text ?? "-")} x{item.GetComponentsInChildren<TMPro.TextMeshProUGUI>().FirstOrDefault(t => t.name == "stackCountText")?.text}"
                    : $"{currency.GetComponentInChildren<TMPro.TextMeshProUGUI>()?.text ?? "-"} ({currency.GetComponentInChildren<Image>()?.sprite?.name})";
                return $"{shown}, quantity {slot.QuantitySelector.Quantity} (weighted {slot.GetWeightedValue()})";
            }));

        public static int Run(string[] args, TextReader input, TextWriter output)
        {
            if (args.Length > 0 && args[0] == "viewer") { Viewer(input, output); return 0; }
            if (args.Length > 0 && args[0] == "slots") { HandInSlots(); string line; while ((line = input.ReadLine()) != null) { Program.Play(new StringReader(line), output); output.WriteLine($"{line}: {SlotsShown()}"); } return 0; }
            foreach (var line in Run()) output.WriteLine(line);
            return 0;
        }
    }
}
