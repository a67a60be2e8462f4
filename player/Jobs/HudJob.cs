// Job 16 (061): the HUD's date and 12-hour clock and the bag icon that shows how full the player's bag is (four steps).
// Input lines: "time <month> <day> <hour> <minute>" sets the game clock, "add <n>" puts n apples in the bag, "drop <n>"
// takes n out; each line prints the HUD's date and time texts and the bag icon shown.
using System.IO;
using System.Linq;
using Opsive.UltimateInventorySystem.Core.DataStructures;
using TalviNex.Core.DataAsset;
using TalviNex.Time;
using TalviNex.UI.Contents.ViewModels;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace TalviNex.Player
{
    public static class HudJob
    {
        public static TextMeshProUGUI Date, Clock;
        public static Image Bag;
        public static Opsive.UltimateInventorySystem.Core.InventoryCollections.Inventory Inventory;

        public static void Setup()
        {
            Inventory = ItemsJob.Setup(6);
            var hud = new GameObject("HUD", typeof(RectTransform));
            hud.SetActive(false);
            Date = UIJobs.Child(hud, "Date").AddComponent<TextMeshProUGUI>();
            Clock = UIJobs.Child(hud, "Time").AddComponent<TextMeshProUGUI>();
            UIJobs.Add<TimeHUDController>(hud, "_dateText", Date, "_timeText", Clock);
            Bag = Player.Setup.Add<Image>(hud.transform, "Bag");
            var sprites = Enumerable.Range(0, 4).Select(i => (object)Sprite.Create(null, new Rect(0, 0, 16, 16), Vector2.zero)).ToArray();
            for (int i = 0; i < 4; i++) ((Sprite)sprites[i]).name = new[] { "bag-light", "bag-half", "bag-heavy", "bag-full" }[i];
            UIJobs.Add<InventoryIconHUDController>(UIJobs.Child(hud, "BagIcon"), "_sprites", Rows.Asset<IndexedSpritesAsset>("BagSprites", "_sprites", sprites), "_inventoryIcon", Bag);
            hud.SetActive(true);
            TimeManager.SetCurrentTime(new GameDateTime(1, 3, 14, 9, 5));
            PlayerLoopRunner.RunFrames(1);
        }

        public static string State() => $"date \"{Date.text}\", time \"{Clock.text}\", bag {(Bag.sprite ? Bag.sprite.name : "none")}";

        public static void Do(string line)
        {
            var w = line.Split(' ');
            if (w[0] == "time") TimeManager.SetCurrentTime(new GameDateTime(1, int.Parse(w[1]), int.Parse(w[2]), int.Parse(w[3]), int.Parse(w[4])));
            else if (w[0] == "add") InventoryUtility.AddItem(null, ItemsJob.Info(ItemsJob.Gem, int.Parse(w[1])), null, InventoryUtility.NotificationType.None);
            else if (w[0] == "drop") InventoryUtility.RemoveItem(null, ItemsJob.Info(ItemsJob.Gem, int.Parse(w[1])));
            PlayerLoopRunner.RunFrames(1);
        }

        public static int Run(string[] args, TextReader input, TextWriter output)
        {
            Setup();
            output.WriteLine("start: " + State());
            var text = input.ReadToEnd().Trim();
            var lines = text.Length > 0 ? text.Split('\n') : new[] { "time 3 14 0 30", "time 3 15 12 0", "time 12 31 23 59", "add 6", "add 3", "add 9", "drop 12" };
            foreach (var line in lines.Select(l => l.Trim()).Where(l => l.Length > 0))
            {
                Do(line);
                output.WriteLine($"{line}: {State()}");
            }
            return 0;
        }
    }
}
