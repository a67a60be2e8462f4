// Pick from a trading catalogue. Nell trades items for items; her trading table offers a brooch, a ring
// and a crown (the crown only once the dialogue's Lua allows it), each for materials, priced by the intrinsic value table. ItemTradingMerchantObject.OpenTradingCatalog opens the
// inventory page with the catalogue options: the bridge lays the offers into the bag grid (one slot an offer, the
// player's own items not shown), shows the selected offer's details and Nell's catalogue phrase, hides the HUD and
// pauses the game; a tap closes the page and hands the chosen offer to the caller, cancel closes it with the close
// callback, and either gives the pause and HUD back. (Each case starts from a fresh page.)
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Opsive.UltimateInventorySystem.Core;
using PixelCrushers.DialogueSystem;
using TalviNex.Core.ContentDatabase;
using TalviNex.ItemTrading;
using TalviNex.UI.Core.UVMP.Components;
using TalviNex.UI.Core.UVMP.Components.UltimateInventorySystem;
using TalviNex.UI.NewInventory.Contents;
using TalviNex.UI.NewInventory.Shared;
using TalviNex.UI.NewInventory.ViewModels;
using UnityEngine;
using UnityEngine.Localization;
using UnityEngine.Localization.Settings;
using static TalviNex.Core.ContentDatabase.MerchantItemTradingTableAsset;

namespace TalviNex.Player
{
    public static class TradingCatalogJob
    {
        public static ItemTradingMerchantObject Nell;
        public static ItemDefinition Brooch, Ring, Crown;
        public static readonly List<string> Events = new List<string>();

        static ItemDefinition Offer(string name, ItemCategory category)
        {
            var definition = ItemDefinition.Create(name, category);
            LocalizationSettings.StringDatabase.AddEntry(Core.ContentDatabase.Localization.StringTableResources.TABLE_ITEM, name + "_Name", name);
            return definition;
        }

        static LocalizedString Text(string key, string text)
        {
            LocalizationSettings.RegisterString("UI", key, text);
            return new LocalizedString("UI", key);
        }

        /// <summary>The inventory page job's player and page, the page also holding the catalogue bridge and its layout (the
        /// bag grid); Nell with her trading table, her dialogue actor and her phrases.</summary>
        public static void Setup()
        {
            var valuable = ItemCategory.Create("Valuable");
            var treasures = ItemCategory.Create("Treasures");
            treasures.AddParent(valuable);
            Brooch = Offer("Brooch", treasures);
            Ring = Offer("Ring", treasures);
            Crown = Offer("Crown", treasures);
            // Each offer takes materials at one point an item; the treasures' prices are their intrinsic values divided by 8.
            var rules = new[] { Rows.Make<Rule>("<ScoreFormula>k__BackingField", ItemTradingScoreFormula.Type.OneItemOnePoint, "<ItemCategories>k__BackingField", new ItemCategory[0],
                "<ItemDefinitions>k__BackingField", new ItemDefinition[0]) };
            TradeOfferInfo Info(ItemDefinition item, string lua = null) => Rows.Make<TradeOfferInfo>("<OfferingItem>k__BackingField", item, "<LuaCondition>k__BackingField", lua, "<Rules>k__BackingField", rules);
            IntrinsicValueDataRecord Value(string id, int value) => Rows.Make<IntrinsicValueDataRecord>("ID", id, "Value", value);
            CraftingUIJob.Popup();
            Rows.Database(Rows.Asset<MerchantItemTradingTableAsset>("MerchantItemTradingTableAsset", "_records", new object[] {
                Rows.Make<Record>("<ID>k__BackingField", "Nell", "<Offers>k__BackingField", new List<TradeOfferInfo> { Info(Brooch), Info(Crown, "Variable[\"CrownTrade\"] == true"), Info(Ring) }) }),
                Rows.Asset<IntrinsicValueDataTable>("IntrinsicValueDataTable", "<ValuableItemCategory>k__BackingField", valuable,
                    "_records", new object[] { Value("Pebble", 16), Value("Brooch", 40), Value("Ring", 24), Value("Crown", 80) }));
            InventoryPageJob.Setup();
            InventoryPageJob.Pebble.Category.AddParent(valuable);
            Rows.Set(rules[0], "<ItemCategories>k__BackingField", new[] { InventoryPageJob.Pebble.Category });
            InventorySystemManager.RegisterItemCategory(treasures);
            foreach (var d in new[] { InventoryPageJob.Pebble, Brooch, Ring, Crown }) d.SetAttribute(new Opsive.UltimateInventorySystem.Core.AttributeSystem.Attribute<string>("IntrinsicValueKey", d.name));
            foreach (var d in new[] { Brooch, Ring, Crown }) InventorySystemManager.RegisterItemDefinition(d);
            DialogueLua.SetVariable("CrownTrade", false);

            // The page again, now also with the catalogue bridge and its layout (the root UI makes its pages when it wakes).
            Object.DestroyImmediate(GameObject.Find("DefaultUI"));
            var page = Resources.Load<GameObject>("UI/NewInventory");
            PlayerLoopRunner.Build(() =>
            {
                var bridges = page.transform.Find("Bridges").gameObject;
                var bridge = Player.Setup.Fill(UIJobs.Add<ItemTradingCatalogInventoryUISystemBridge>(bridges, "_inventoryInputPromptOptions",
                    new InventoryPageInputPromptOptions { PromptText_TapSubmit = Text("Catalog.Pick", "Trade for this"), PromptText_Cancel = Text("Catalog.Close", "Close") }), 2);
                // The phrase's label beside the typewriter.
                ((Component)Player.Setup.Get(Player.Setup.Get(bridge, "_storeDialogueMockView"), "_textAnimator")).gameObject.AddComponent<TMPro.TextMeshProUGUI>();
                var layout = Player.Setup.Obj("Layout-item-trading-catalog", page.transform, typeof(CanvasGroup));
                var bag = Player.Setup.Obj("Catalog", layout.transform);
                var grid = ItemGridJob.GridView(bag, 3, 2).gameObject.AddComponent<InventoryGridUIViewModel>();
                var model = page.GetComponent<InventoryPageUIViewModel>();
                var layouts = ((InventoryPageUIViewModel.LayoutInfo[])Player.Setup.Get(model, "_layoutViewModelInfos")).ToList();
                layouts.Add((InventoryPageUIViewModel.LayoutInfo)Rows.Make(typeof(InventoryPageUIViewModel.LayoutInfo), "<ID>k__BackingField", "item-trading-catalog",
                    "<ViewModel>k__BackingField", UIJobs.Add<InventoryPageLayoutUIViewModel>(layout, "_canvasGroupView", layout.GetComponent<CanvasGroup>(),
                        "<PlayerInventoryViewModel>k__BackingField", UIJobs.Add<InventoryUIViewModel>(bag, "_itemSlotsViewModel", grid, "_containerRectTransform", bag.transform))));
                Rows.Set(model, "_layoutViewModelInfos", layouts.ToArray());
            });
            var root = new GameObject("DefaultUI");
            root.SetActive(false);
            UIJobs.Add<RootUI>(root, "_id", "DefaultUI", "_uiTemplates", new[] { Rows.Make(Rows.Nested(typeof(RootUI), "UITemplate"), "Id", "NewInventory", "Prefab", page) });
            root.SetActive(true);

            var mira = new GameObject("Nell");
            mira.SetActive(false);
            var actor = mira.AddComponent<DialogueActor>();
            actor.actor = "Nell";
            var phrases = mira.AddComponent<MerchantDialoguePack>();
            Rows.Set(phrases, "_dialoguePacks", new object[] {
                Rows.Make(Rows.Nested(typeof(MerchantDialoguePack), "DialoguePack"), "Phrase", MerchantDialoguePack.MerchantPhrases.ItemTradingCatalogShowed, "LocalizedContext", Text("Nell.Catalog", "Anything catch your eye?")) });
            var store = UIJobs.Add<StoreMerchantObject>(mira, "_dialogueActor", actor, "_dialoguePack", phrases, "_merchantInventory", mira.AddComponent<Opsive.UltimateInventorySystem.Core.InventoryCollections.Inventory>());
            Nell = mira.AddComponent<ItemTradingMerchantObject>();
            mira.SetActive(true);
            store.Initialize(new Opsive.UltimateInventorySystem.Exchange.Currency[0]);
            Events.Clear();
        }

        public static void Open()
        {
            Nell.OpenTradingCatalog(item => Events.Add("picked " + item.name), () => Events.Add("closed"));
            InventoryPageJob.Open(null, false);
        }

        static string Info()
        {
            var info = Object.FindObjectOfType<ItemInfoUIView>();
            return info ? info.GetComponentsInChildren<TMPro.TMP_Text>().Select(t => t.text).FirstOrDefault(t => !string.IsNullOrEmpty(t)) : null;
        }

        public static string State()
        {
            var mock = Object.FindObjectOfType<StoreDialogueViewMock>();
            return $"open {InventoryPageJob.Page.IsOpened}, paused {PauseController.IsGameTimePaused}, HUD shown {HUDVisibilityController.IsShowed(HUDType.All)}; " +
                $"{InventoryPageJob.Selected()}; info '{Info()}'; " +
                $"phrase '{(mock ? mock.GetComponentsInChildren<TMPro.TMP_Text>(true).Select(t => t.text).FirstOrDefault(t => !string.IsNullOrEmpty(t)) : null)}'; events [{string.Join(", ", Events)}]";
        }

        public static List<string> Run()
        {
            Setup();
            var lines = new List<string>();
            Open();
            PlayerLoopRunner.RunSeconds(1);
            lines.Add("opened: " + State());
            InventoryPageJob.Press("rightArrow");
            lines.Add("right: " + State());
            InventoryPageJob.Press("enter");
            PlayerLoopRunner.RunSeconds(0.5f);
            lines.Add("tap: " + State());
            Setup();
            DialogueLua.SetVariable("CrownTrade", true);
            Open();
            PlayerLoopRunner.RunSeconds(1);
            var seen = new List<string> { Info() };
            foreach (var key in new[] { "rightArrow", "rightArrow", "rightArrow" })
            {
                InventoryPageJob.Press(key);
                seen.Add(Info());
            }
            lines.Add($"crown allowed, opened, right x3: [{string.Join(", ", seen)}]; {State()}");
            InventoryPageJob.Press("escape");
            PlayerLoopRunner.RunSeconds(0.5f);
            lines.Add("cancel: " + State());
            return lines;
        }

        public static int Run(string[] args, TextReader input, TextWriter output)
        {
            foreach (var line in Run()) output.WriteLine(line);
            return 0;
        }
    }
}
