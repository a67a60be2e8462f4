// Open a random item box. The popup pauses the game and plays the reveal (the name stays "???" until the
// preview has shown); a close before the reveal ends is ignored; once the popup has closed the item goes into the
// player's bag and the pause is lifted.
using System.IO;
using System.Linq;
using Opsive.UltimateInventorySystem.Core.InventoryCollections;
using TalviNex.Core.ContentDatabase;
using TMPro;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace TalviNex.Player
{
    public static class RandomItemBoxJob
    {
        /// <summary>
        /// Set by Setup to the four-slot bag that State lists after each step.
        /// </summary>
        public static Inventory Bag;

        public static void Setup()
        {
            // Registers the popup canvas prefab with a ViewportBorder.
            TalviNex.Player.Setup.Prefab("PopupCanvas/PopupCanvas", go => go.AddComponent<ViewportBorder>());
            // Builds the box popup prefab: a window Animator with an empty controller, an "Effect"
            // child Animator for the result effect, a preview RawImage, and the "Icon" and "Name"
            // children that State reads back.
            TalviNex.Player.Setup.Prefab("DefaultPopupPrefabs/RandomItemBoxPopup", go =>
            {
                var animator = go.AddComponent<Animator>();
                animator.runtimeAnimatorController = new RuntimeAnimatorController();
                var effect = UIJobs.Child(go, "Effect").AddComponent<Animator>();
                UIJobs.Add<RandomItemBoxPopup>(go, "_id", "RandomItemBoxPopup", "_windowAnimator", animator, "_onCloseStarted", new UnityEvent(),
                    "_onCompletelyClosed", new UnityEvent(), "_previewImageView", TalviNex.Player.Setup.Obj("Preview", go.transform, typeof(RawImage)).GetComponent<RawImage>(),
                    "_itemIconImage", UIJobs.Child(go, "Icon").AddComponent<Image>(), "_itemName", UIJobs.Child(go, "Name").AddComponent<TextMeshProUGUI>(),
                    "_resultEffectAnimator", effect);
            });
            var inventoryPanel = TalviNex.Player.Setup.Prefab("InventoryPanel", go =>
            {
                // The inventory panel's item slot menu is reached through the controller's
                // "_inventoryUI" and then its "_inventoryItemSlotMenu".
                var menu = (InventoryItemSlotMenu)TalviNex.Player.Setup.Get(TalviNex.Player.Setup.Get(TalviNex.Player.Setup.Fill(go.AddComponent<InventoryUIController>(), 5), "_inventoryUI"), "_inventoryItemSlotMenu");
                // The slot grid: its layout and navigation on one object, four slots under it.
                var grid = (GridLayoutGroup)TalviNex.Player.Setup.Get(menu, "_gridLayoutGroup");
                Rows.Set(menu, "_layoutNavigationAutoConfigure", grid.gameObject.AddComponent<GridLayoutNavigationAutoConfigure>());
                Rows.Set(menu, "_itemSlotsParentPivot", grid.transform);
                // Four slots under the grid, one per space in the four-slot bag made below.
                for (var i = 0; i < 4; i++)
                {
                    var slot = TalviNex.Player.Setup.Obj("Slot" + i, grid.transform, typeof(SelectableUiElement), typeof(InventoryItemSlot));
                    TalviNex.Player.Setup.Fill(slot.GetComponent<InventoryItemSlotView>(), 1);
                }
            });
            Bag = ItemsJob.Setup(4);
            // The bag's owner is the player (the inventory page finds her by tag).
            Bag.gameObject.tag = "Player";
            // Sets up the "Gameplay" and "UI" input maps through UIJobs.InputMaps.
            UIJobs.InputMaps("Gameplay", "UI");
            var root = new GameObject("DefaultUI");
            root.SetActive(false);
            // The root UI template "Inventory" points at the panel prefab built above.
            var template = Rows.Make(Rows.Nested(typeof(RootUI), "UITemplate"), "Id", "Inventory", "Prefab", inventoryPanel);
            // UITemplate is a nested type reached only through reflection, so the list is made as
            // a List of that exact type with MakeGenericType before being handed to
            // "_uiTemplates".
            var templates = (System.Collections.IList)System.Activator.CreateInstance(typeof(System.Collections.Generic.List<>).MakeGenericType(template.GetType()));
            templates.Add(template);
            UIJobs.Add<RootUI>(root, "_id", "DefaultUI", "_uiTemplates", templates);
            // The root is activated only after its id and templates are set.
            root.SetActive(true);
        }

        /// <summary>
        /// Reports "popup gone" once no RandomItemBoxPopup is in the scene, otherwise its "Name"
        /// text. It then gives the pause flag and every bag stack with a positive amount.
        /// </summary>
        static string State()
        {
            var popup = Object.FindObjectOfType<RandomItemBoxPopup>();
            var shown = popup == null ? "popup gone" : "name " + popup.transform.Find("Name").GetComponent<TextMeshProUGUI>().text;
            var bag = string.Join(", ", Bag.MainItemCollection.GetAllItemStacks().Where(s => s.Amount > 0).Select(s => $"{s.Item.name} x{s.Amount}"));
            return $"{shown}, paused {PauseController.IsGameTimePaused}, bag [{bag}]";
        }

        public static int Run(string[] args, TextReader input, TextWriter output)
        {
            Setup();
            var group = new RandomBoxItemPool.WeightGroup("rare") { Name = "Rare", ResultEffectAnimationController = new RuntimeAnimatorController() };
            var icon = Sprite.Create(new Texture2D(8, 8), new Rect(0, 0, 8, 8), Vector2.zero);
            // Shows a gem reveal using the "rare" weight group and an 8×8 icon built just above.
            RandomItemBoxPopup.Show(true, ItemsJob.Gem, group, icon, false);
            // After 1.2 seconds the reveal is still running, so this reading is taken mid-opening.
            PlayerLoopRunner.RunSeconds(1.2f);
            output.WriteLine("opening: " + State());
            // A close asked for during the reveal; the header says it is ignored.
            Object.FindObjectOfType<RandomItemBoxPopup>().CloseRandomBoxItemBoxPopup();
            PlayerLoopRunner.RunSeconds(0.2f);
            output.WriteLine("closed early: " + State());
            // Four more seconds let the reveal finish before the name is read again.
            PlayerLoopRunner.RunSeconds(4);
            output.WriteLine("revealed: " + State());
            // The second close comes after the reveal, and 1.5 seconds let the popup close
            // completely before the last reading.
            Object.FindObjectOfType<RandomItemBoxPopup>().CloseRandomBoxItemBoxPopup();
            PlayerLoopRunner.RunSeconds(1.5f);
            output.WriteLine("closed: " + State());
            return 0;
        }
    }
}
