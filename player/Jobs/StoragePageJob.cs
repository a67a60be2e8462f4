// Move items between the player and a storage box on the inventory page. The box's caller
// opens the page with the storage options (game paused for the popup and the UI): a tap on a storable bag stack offers
// "move all" and an amount, an item the box refuses gives a notice; the trading key switches to the box, where a tap
// takes items out; the batch move key sends the stacks matching the other side's items across, the move-all key empties
// the box into the bag; closing runs the box's close event and resumes the game. A display table opens the same page as
// an item receiver under its title.
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Opsive.UltimateInventorySystem.Core.AttributeSystem;
using TalviNex.UI.NewInventory.Contents;
using TMPro;
using UnityEngine;
using UnityEngine.Localization;
using UnityEngine.Localization.Components;

namespace TalviNex.Player
{
    public static class StoragePageJob
    {
        public static ItemStorageBox Shed;
        public static readonly List<string> Events = new List<string>();

        public static void Setup()
        {
            InventoryPageJob.Setup();
            InventoryPageJob.Pebble.Attributes.SetAttribute(new Attribute<bool>("Storable", true));
            InventoryPageJob.Herb.Attributes.SetAttribute(new Attribute<bool>("Storable", true));
            Shed = StorageJob.Box("Shed");
            Shed.Inventory.AddRestriction(new FixedSizeItemCollectionStackSizeRestriction());
            Events.Clear();
            foreach (var (field, name) in new[] { ("_onPutIn", "put in"), ("_onPutOut", "taken out"), ("_onClose", "closed") })
                ((UnityEngine.Events.UnityEvent)TalviNex.Player.Setup.Get(Shed, field)).AddListener(() => Events.Add(name));
            var bag = InventoryUtility.PlayerInventory;
            foreach (var (d, n) in new[] { (InventoryPageJob.Pebble, 7), (InventoryPageJob.Bread, 3), (InventoryPageJob.Herb, 2) }) InventoryUtility.AddItem(bag, ItemsJob.Info(d, n));
        }

        static string State() => $"bag {InventoryPageJob.Bag()}; shed {StorageJob.Contents(Shed)}; {InventoryPageJob.Selected()}";

        static string Paused() => $"paused: game time {PauseController.IsGameTimePaused}, input {PauseController.IsInputPaused}";

        public static List<string> Run()
        {
            Setup();
            var lines = new List<string>();
            var caller = UIJobs.Add<ItemStorageBoxCaller>(new GameObject("ShedDoor"), "_storageID", "Shed");
            caller.OnClose.AddListener(() => Events.Add("door closed"));
            caller.Open();
            PlayerLoopRunner.RunFrames(5);
            InventoryPageJob.Open(null, false);
            lines.Add($"opened: {State()}; {Paused()}");
            InventoryPageJob.Press("enter");
            lines.Add($"tap on the pebbles: {InventoryPageJob.Menu()}");
            InventoryPageJob.Press("enter");
            lines.Add($"move all: {State()}; events [{string.Join(", ", Events)}]");
            InventoryPageJob.Press("rightArrow");
            InventoryPageJob.Press("enter");
            lines.Add($"tap on the breads: {InventoryPageJob.Menu()}, notice '{InventoryPageJob.LastNotice()}'");
            InventoryPageJob.Press("t");
            InventoryPageJob.Press("enter");
            lines.Add($"trading key, tap on the box's pebbles: {InventoryPageJob.Menu()}");
            InventoryPageJob.Press("downArrow");
            InventoryPageJob.Press("enter");
            InventoryPageJob.Press("rightArrow");
            InventoryPageJob.Press("enter");
            lines.Add($"amount 2 taken out: {State()}; events [{string.Join(", ", Events)}]");
            InventoryPageJob.Press("t");
            InventoryPageJob.Press("b");
            lines.Add($"back to the bag, batch move: {State()}; notice '{InventoryPageJob.LastNotice()}'");
            InventoryPageJob.Press("b");
            lines.Add($"batch move again: notice '{InventoryPageJob.LastNotice()}'");
            InventoryPageJob.Press("t");
            InventoryPageJob.Press("m");
            lines.Add($"box, move all to the bag: {State()}; notice '{InventoryPageJob.LastNotice()}'");
            InventoryPageJob.Press("escape");
            PlayerLoopRunner.RunSeconds(1);
            lines.Add($"closed: page open {InventoryPageJob.Page.IsOpened}; events [{string.Join(", ", Events)}]; {Paused()}");

            Shed.Open(new LocalizedString("UI", "Inventory.PresentTitle"));
            InventoryPageJob.Open(null, false);
            var title = InventoryPageJob.Page.GetComponentsInChildren<LocalizeStringEvent>(true).First(e => e.name == "tableTitleText");
            InventoryPageJob.Press("enter");
            InventoryPageJob.Press("enter");
            lines.Add($"as a receiver titled '{title.GetComponent<TextMeshProUGUI>().text}': {State()}");
            InventoryPageJob.Press("escape");
            PlayerLoopRunner.RunSeconds(1);
            lines.Add($"closed: page open {InventoryPageJob.Page.IsOpened}; {Paused()}");
            return lines;
        }

        public static int Run(string[] args, TextReader input, TextWriter output)
        {
            foreach (var line in Run()) output.WriteLine(line);
            return 0;
        }
    }
}
