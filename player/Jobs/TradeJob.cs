// Trade items to an NPC for an offering. The dialogue's StartItemTrading(Mira, Amulet)
// finds Mira's offers in the item trading table and opens the inventory page with the trade options: stacks moved from
// the bag to the offered list (all, or an amount) score by the offer's rules (herbs by their value, other materials one
// point each) against the amulet's price; a held submit trades: the offered items leave the bag, an amulet comes in per
// full price and the rest of the score is carried over, shown in the item popup; cancel ends the command.
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Opsive.UltimateInventorySystem.Core;
using Opsive.UltimateInventorySystem.Core.AttributeSystem;
using PixelCrushers.DialogueSystem;
using TalviNex.Core.ContentDatabase;
using TalviNex.ItemTrading;
using TalviNex.UI.Core.UVMP.Components;
using TalviNex.UI.NewInventory.Contents;
using TMPro;
using UnityEngine;
using static TalviNex.Core.ContentDatabase.MerchantItemTradingTableAsset;

namespace TalviNex.Player
{
    /// <summary>
    /// Builds a scripted trade with the merchant Mira, drives it through key presses and returns
    /// one text line per step. Setup must run first: it registers the Amulet, gives pebble, herb
    /// and amulet an intrinsic-value key, installs the value table and Mira's trading table, fills
    /// the bag, and creates the merchant and the dialogue manager. Open then plays the trading
    /// command and opens the inventory page. Run reads the offer gauge, the bag, the menu and the
    /// notices between presses, so each press depends on where the previous one left the cursor.
    /// Amulet and Command are static state shared by all these calls.
    /// </summary>
    public static class TradeJob
    {
        public static ItemDefinition Amulet;
        public static Sequencer Command;

        static IntrinsicValueDataRecord Value(string id, int value) => Rows.Make<IntrinsicValueDataRecord>("ID", id, "Value", value);

        public static void Setup()
        {
            var valuable = ItemCategory.Create("Valuable");
            CraftingUIJob.Popup();
            InventoryPageJob.Setup();
            // Making Valuable a parent of the pebble's category lets the value table's
            // ValuableItemCategory cover pebbles, and also amulets, which are created in that same
            // category.
            InventoryPageJob.Pebble.Category.AddParent(valuable);
            Amulet = ItemDefinition.Create("Amulet", InventoryPageJob.Pebble.Category);
            InventorySystemManager.RegisterItemDefinition(Amulet);
            // The popup shows the amulet's name and description (string tables outlive a boot: named here).
            foreach (var (key, text) in new[] { ("Amulet_Name", "Amulet"), ("Amulet_Description", "A charm against bad weather") })
                UnityEngine.Localization.Settings.LocalizationSettings.StringDatabase.AddEntry(TalviNex.Core.ContentDatabase.Localization.StringTableResources.TABLE_ITEM, key, text);
            foreach (var d in new[] { InventoryPageJob.Pebble, InventoryPageJob.Herb, Amulet }) d.SetAttribute(new Attribute<string>("IntrinsicValueKey", d.name));
            // Herbs score by the NormalIngredients formula, and anything in the pebble category
            // scores one point each, so 7 pebbles give 7 points; bread matches neither rule.
            var rules = new[] {
                Rows.Make<Rule>("<ScoreFormula>k__BackingField", ItemTradingScoreFormula.Type.NormalIngredients, "<ItemCategories>k__BackingField", new ItemCategory[0],
                    "<ItemDefinitions>k__BackingField", new[] { InventoryPageJob.Herb }),
                Rows.Make<Rule>("<ScoreFormula>k__BackingField", ItemTradingScoreFormula.Type.OneItemOnePoint, "<ItemCategories>k__BackingField", new[] { InventoryPageJob.Pebble.Category },
                    "<ItemDefinitions>k__BackingField", new ItemDefinition[0]) };
            // The offer pays out Amulets, and GivingOffer compares the offered score against the
            // amulet's price of 80.
            var offer = Rows.Make<TradeOfferInfo>("<OfferingItem>k__BackingField", Amulet, "<TradeOfferScoreFormula>k__BackingField", ItemTradingScoreFormula.Type.GivingOffer,
                "<Rules>k__BackingField", rules);
            Rows.Tables(Rows.Asset<IntrinsicValueDataTable>("IntrinsicValueDataTable", "<ValuableItemCategory>k__BackingField", valuable,
                    "_records", new object[] { Value("Pebble", 16), Value("Herb", 40), Value("Amulet", 80) }),
                Rows.Asset<MerchantItemTradingTableAsset>("MerchantItemTradingTableAsset", "_records", new object[] {
                    Rows.Make<Record>("<ID>k__BackingField", "Mira", "<Offers>k__BackingField", new List<TradeOfferInfo> { offer }) }));
            // Clears the evaluator's cached table so the next evaluation reads the table installed
            // just above instead of a cached one.
            Rows.Set(typeof(IntrinsicValueEvaluator), "_cachedDataTable", null);
            // Starting bag: 7 pebbles, 3 bread and 2 herbs.
            foreach (var (d, n) in new[] { (InventoryPageJob.Pebble, 7), (InventoryPageJob.Bread, 3), (InventoryPageJob.Herb, 2) }) InventoryUtility.AddItem(InventoryUtility.PlayerInventory, ItemsJob.Info(d, n));
            new GameObject("Mira").AddComponent<ItemTradingMerchantObject>();
            var dialogue = new GameObject("Dialogue Manager");
            dialogue.SetActive(false);
            dialogue.AddComponent<DialogueSystemController>().dialogueUIComponent = UIJobs.Child(dialogue, "Dialogue UI").AddComponent<StandardDialogueUI>();
            dialogue.SetActive(true);
        }

        public static void Open()
        {
            Command = new GameObject("Sequencer").AddComponent<Sequencer>();
            Command.PlaySequence("StartItemTrading(Mira, Amulet)");
            InventoryPageJob.Open(null, false);
        }

        public static string Offer()
        {
            var manager = InventoryPageJob.Page.transform.Find("Bridges");
            // The true argument also finds the gauge when it is inactive.
            var gauge = manager.GetComponentInChildren<GaugeUIView>(true);
            return $"offer {manager.Find("OfferAmount").GetComponent<TextMeshProUGUI>().text} ({gauge.OverlayText})";
        }

        static string Dialogue() => $"command running {Command.isPlaying}, paused {PauseController.IsGameTimePaused}";

        public static List<string> Run()
        {
            Setup();
            var lines = new List<string>();
            Open();
            lines.Add($"opened: {Dialogue()}; {Offer()}; bag {InventoryPageJob.Bag()}");
            // The first enter taps the selected pebble stack and opens its menu; down then enter
            // picks the second entry, which offers the whole stack.
            InventoryPageJob.Press("enter");
            lines.Add($"tap on the pebbles: {InventoryPageJob.Menu()}");
            InventoryPageJob.Press("downArrow");
            InventoryPageJob.Press("enter");
            lines.Add($"all offered: {Offer()}");
            // Tapping stacks that are already offered only raises a notice, which is read back.
            InventoryPageJob.Press("enter");
            lines.Add($"tap on them again: notice '{InventoryPageJob.LastNotice()}'");
            // Two steps right reach the herbs; enter, enter, right, enter then offers an amount,
            // which the log line records as 2 herbs with the bag still unchanged.
            InventoryPageJob.Press("rightArrow");
            InventoryPageJob.Press("rightArrow");
            InventoryPageJob.Press("enter");
            InventoryPageJob.Press("enter");
            InventoryPageJob.Press("rightArrow");
            InventoryPageJob.Press("enter");
            lines.Add($"2 herbs offered: {Offer()}; bag unchanged {InventoryPageJob.Bag()}");
            // Holding enter for 2.5 s is the held submit that makes the trade, and one further
            // second lets the popup appear.
            InventoryPageJob.Press("enter", 2.5f);
            PlayerLoopRunner.RunSeconds(1);
            var popup = Object.FindObjectOfType<ItemPopup>();
            lines.Add($"held submit: bag {InventoryPageJob.Bag()}; {Offer()}; popup {(popup ? string.Join(" | ", popup.GetComponentsInChildren<TMP_Text>().Select(t => t.text).Where(t => t.Length > 0)) : "none")}");
            // Pressing the popup's OK closes it, and 1.5 s let the page take back the selection.
            StorageBoxJob.Submit(popup.transform.Find("OK").gameObject);
            PlayerLoopRunner.RunSeconds(1.5f);
            lines.Add($"popup closed: {InventoryPageJob.Selected()}");
            // The same hold with an empty offered list only gives a notice.
            InventoryPageJob.Press("enter", 2.5f);
            lines.Add($"held submit with nothing offered: notice '{InventoryPageJob.LastNotice()}'");
            InventoryPageJob.Press("escape");
            PlayerLoopRunner.RunSeconds(1);
            lines.Add($"cancel: page open {InventoryPageJob.Page.IsOpened}; {Dialogue()}");
            return lines;
        }

        /// <summary>
        /// The arguments and the reader are unused; each step's line goes to output, and the exit
        /// code is always 0.
        /// </summary>
        public static int Run(string[] args, TextReader input, TextWriter output)
        {
            foreach (var line in Run()) output.WriteLine(line);
            return 0;
        }
    }
}
