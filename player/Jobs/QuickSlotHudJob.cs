// The HUD's quick slot shows the item the player's quick slot controller has selected (its
// icon, its name and, for a stack of two or more, its count), nudges the arrow of the turn's direction, and tells of a
// turn that could not change the item. Input lines: "next", "previous", "use", "remove <potion> <n>".
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Opsive.UltimateInventorySystem.Core;
using TMPro;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace TalviNex.Player
{
    public static class QuickSlotHudJob
    {
        /// <summary>
        /// Point to the HUD's icon image and its name and count texts, so State can report which of
        /// them are shown.
        /// </summary>
        static Image _icon;
        static TextMeshProUGUI _name, _count;
        /// <summary>
        /// Gathers the HUD's two UnityEvents in the order they fire; it is cleared before each
        /// input line.
        /// </summary>
        static readonly List<string> _events = new List<string>();

        public static void Setup()
        {
            // Builds the bag, the potions and the quick slot controller first; the HUD below
            // depends on them.
            QuickSlotsJob.Setup();
            foreach (var potion in new[] { QuickSlotsJob.Heal, QuickSlotsJob.Speed, QuickSlotsJob.Jump })
                UnityEngine.Localization.Settings.LocalizationSettings.RegisterString("Item", potion.name + "_Name", potion.name.Replace("Potion", " Potion"));
            var player = new GameObject("Ellie") { tag = "Player" };
            // Places the quick slot controller under an object tagged "Player".
            QuickSlotsJob.Slots.transform.SetParent(player.transform);
            var hud = Player.Setup.Obj("QuickSlotHUD", null);
            hud.SetActive(false);
            _icon = Player.Setup.Add<Image>(hud.transform, "Icon");
            _name = UIJobs.Child(hud, "Name").AddComponent<TextMeshProUGUI>();
            _count = UIJobs.Child(hud, "Count").AddComponent<TextMeshProUGUI>();
            var changed = new UnityEvent();
            var failed = new UnityEvent();
            changed.AddListener(() => _events.Add("changed"));
            failed.AddListener(() => _events.Add("could not change"));
            UIJobs.Add<QuickSlotHUDController>(hud, "_canvasGroup", hud.AddComponent<CanvasGroup>(), "_leftArrowImage", Player.Setup.Add<Image>(hud.transform, "LeftArrow"),
                "_rightArrowImage", Player.Setup.Add<Image>(hud.transform, "RightArrow"), "_itemIconImage", _icon, "_itemCountText", _count, "_itemNameText", _name,
                "_onChangeSlot", changed, "_onFailChangeSlot", failed);
            hud.SetActive(true);
            // Two frames let the HUD show the initially selected item before the start state is
            // printed.
            PlayerLoopRunner.RunFrames(2);
        }

        /// <summary>
        /// Reports whether the icon is active, the name in quotes or "hidden", the count text or
        /// "hidden", then any events gathered since the last clear.
        /// </summary>
        public static string State() =>
            $"slot {(_icon.gameObject.activeSelf ? "icon shown" : "no icon")}, name {(_name.gameObject.activeSelf ? $"'{_name.text}'" : "hidden")}, count {(_count.gameObject.activeSelf ? _count.text : "hidden")}" +
            (_events.Count > 0 ? "; " + string.Join(", ", _events) : "");

        public static int Run(string[] args, TextReader input, TextWriter output)
        {
            Setup();
            // Clears anything Setup raised, so the start line shows only the HUD's state.
            _events.Clear();
            output.WriteLine("start: " + State());
            // These six lines are passed to Jobs.Lines alongside the input.
            Jobs.Lines(input, output, new[] { "next", "next", "previous", "remove SpeedPotion 1", "remove JumpPotion 2", "next" }, line =>
            {
                _events.Clear();
                // "remove" needs both a name and a count; int.Parse throws if the count is not a
                // whole number. A word not in the switch changes nothing, but its line is still
                // printed.
                var word = line.Split(' ');
                switch (word[0])
                {
                    case "next": QuickSlotsJob.Slots.MoveNextSlot(); break;
                    case "previous": QuickSlotsJob.Slots.MovePreviousSlot(); break;
                    case "use": QuickSlotsJob.Slots.UseQuickSlot(); break;
                    case "remove": InventoryUtility.RemoveItem(QuickSlotsJob.Bag, ItemsJob.Info(Jobs.Known(InventorySystemManager.GetItemDefinition(word[1]), word[1]), int.Parse(word[2]))); break;
                }
                // Two frames let the HUD catch up with the controller before it is read.
                PlayerLoopRunner.RunFrames(2);
                output.WriteLine($"{line}: {State()}");
            });
            return 0;
        }
    }
}
