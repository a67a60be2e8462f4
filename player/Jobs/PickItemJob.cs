// Pick one item of the bag for a caller. The dialogue's OpenReformUI() command hides the
// dialogue panel and opens the inventory page with submit options that take only reformable items: a tap on another
// item does nothing, a tap on the chair hands it to the caller, which opens the reform page (the delivery page) with it
// in the bag's place; cancel closes the bag, and the command ends, continuing the dialogue with its panel shown.
using System.Collections.Generic;
using System.IO;
using Opsive.UltimateInventorySystem.Core;
using PixelCrushers.DialogueSystem;
using TalviNex.Core.Reform;
using TalviNex.UI.Core.UVMP.Components;
using TalviNex.UI.NewDelivery.Views;
using UnityEngine;
using UnityEngine.InputSystem;

namespace TalviNex.Player
{
    public static class PickItemJob
    {
        public static Sequencer Command;
        public static string Handed;

        /// <summary>The inventory page's player with the reform job's chair and tables, the delivery page (where the reform
        /// page opens) as a bare page that notes what it is handed, and the dialogue manager with its panel.</summary>
        public static void Setup()
        {
            ReformItemJob.Tables();
            var pageMap = ScriptableObject.CreateInstance<InputActionAsset>().AddActionMap("UI.NewDelivery");
            var reformPage = TalviNex.Player.Setup.Prefab("UI/NewDelivery", go => RepairJob.BuildPage(go, pageMap));
            InventoryPageJob.Setup(4, ("NewDelivery", reformPage));
            ReformItemJob.Items();
            // The player's actions hold the page's map (its input context binds them by name when the page takes the focus).
            var map = GameInputManager.PlayerInput.actions.AddActionMap("UI.NewDelivery");
            foreach (var action in pageMap.actions) map.AddAction(action.name, action.type);
            foreach (var (d, n) in new[] { (InventoryPageJob.Pebble, 7), (ReformItemJob.Chair, 1) }) InventoryUtility.AddItem(InventoryUtility.PlayerInventory, ItemsJob.Info(d, n));
            Handed = "nothing";
            ReformPage.OnOpenEvent += data =>
                Handed = data is ReformUISystemBridgeData reform ? reform.ItemInfo.Item.ItemDefinition.name : data?.GetType().Name;
            var dialogue = new GameObject("Dialogue Manager");
            dialogue.SetActive(false);
            dialogue.AddComponent<DialogueSystemController>().dialogueUIComponent = UIJobs.Child(dialogue, "Dialogue UI").AddComponent<StandardDialogueUI>();
            dialogue.SetActive(true);
        }

        static NewDeliveryPageUIView ReformPage => UIManager.GetRootUI("DefaultUI").GetUIController<NewDeliveryPageUIView>();

        static void Play()
        {
            Command = new GameObject("Sequencer").AddComponent<Sequencer>();
            Command.PlaySequence("OpenReformUI()");
            InventoryPageJob.Open(null, false);
        }

        static string Dialogue() =>
            $"command running {Command.isPlaying}, dialogue panel alpha {Object.FindObjectOfType<StandardDialogueUI>().GetComponent<CanvasGroup>().alpha}";

        public static List<string> Run()
        {
            Setup();
            var lines = new List<string>();
            Play();
            lines.Add($"opened: {Dialogue()}; bag {InventoryPageJob.Bag()}; {InventoryPageJob.Selected()}; HUD shown {HUDVisibilityController.IsShowed(HUDType.All)}");
            InventoryPageJob.Press("enter");
            lines.Add($"tap on the pebbles: handed {Handed}, bag open {InventoryPageJob.Page.IsOpened}");
            InventoryPageJob.Press("escape");
            PlayerLoopRunner.RunSeconds(1);
            lines.Add($"cancel: bag open {InventoryPageJob.Page.IsOpened}; {Dialogue()}; HUD shown {HUDVisibilityController.IsShowed(HUDType.All)}");
            Play();
            InventoryPageJob.Press("rightArrow");
            InventoryPageJob.Press("enter");
            PlayerLoopRunner.RunSeconds(1);
            lines.Add($"again, tap on the chair: handed {Handed}, bag open {InventoryPageJob.Page.IsOpened}, reform page open {ReformPage.IsOpened}");
            UIManager.GetRootUI("DefaultUI").Close();
            PlayerLoopRunner.RunSeconds(1);
            return lines;
        }

        public static int Run(string[] args, TextReader input, TextWriter output)
        {
            foreach (var line in Run()) output.WriteLine(line);
            return 0;
        }
    }
}
