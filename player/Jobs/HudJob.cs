// The HUD's date and 12-hour clock, the tool in hand (its icon swapped out and in by the icon animator,
// the arrow of the turn's direction, a failed turn when the tool cannot change) and the bag icon that shows how full the
// player's bag is (four steps). Input lines: "time <month> <day> <hour> <minute>" sets the game clock, "add <n>" puts n
// gems in the bag, "drop <n>" takes n out, "next"/"previous" turn the tool wheel.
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
        public static Animator ToolIcon;
        public static readonly System.Collections.Generic.List<string> Events = new System.Collections.Generic.List<string>();
        public static Opsive.UltimateInventorySystem.Core.InventoryCollections.Inventory Inventory;

        public static void Setup()
        {
            ToolsJob.Setup();
            Inventory = InventoryUtility.PlayerInventory;
            Events.Clear();
            var hud = new GameObject("HUD", typeof(RectTransform));
            hud.SetActive(false);
            Date = UIJobs.Child(hud, "Date").AddComponent<TextMeshProUGUI>();
            Clock = UIJobs.Child(hud, "Time").AddComponent<TextMeshProUGUI>();
            UIJobs.Add<TimeHUDController>(hud, "_dateText", Date, "_timeText", Clock);
            Bag = Player.Setup.Add<Image>(hud.transform, "Bag");
            var sprites = Enumerable.Range(0, 4).Select(i => (object)Sprite.Create(null, new Rect(0, 0, 16, 16), Vector2.zero)).ToArray();
            for (int i = 0; i < 4; i++) ((Sprite)sprites[i]).name = new[] { "bag-light", "bag-half", "bag-heavy", "bag-full" }[i];
            UIJobs.Add<InventoryIconHUDController>(UIJobs.Child(hud, "BagIcon"), "_sprites", Rows.Asset<IndexedSpritesAsset>("BagSprites", "_sprites", sprites), "_inventoryIcon", Bag);
            ToolIcon = UIJobs.Child(hud, "ToolIcon").AddComponent<Animator>();
            var tool = UIJobs.Add<ToolHUDController>(UIJobs.Child(hud, "Tool"), "_leftArrow", Player.Setup.Add<Image>(hud.transform, "LeftArrow"),
                "_rightArrow", Player.Setup.Add<Image>(hud.transform, "RightArrow"), "_iconAnimator", ToolIcon, "_locationalAudioPlayer", UIJobs.Child(hud, "Audio").AddComponent<AudioControl.LocationalAudioPlayer>(),
                "_toolChangeAudioId", "ToolChange", "_toolChangeFailAudioId", "ToolChangeFail");
            ((UnityEngine.Events.UnityEvent)Player.Setup.Get(tool, "_onChangeTool")).AddListener(() => Events.Add("tool changed"));
            ((UnityEngine.Events.UnityEvent)Player.Setup.Get(tool, "_onFailChangeTool")).AddListener(() => Events.Add("tool change failed"));
            hud.SetActive(true);
            TimeManager.SetCurrentTime(new GameDateTime(1, 3, 14, 9, 5));
            PlayerLoopRunner.RunFrames(1);
        }

        public static string State() => $"date \"{Date.text}\", time \"{Clock.text}\", tool icon {IconState()}, bag {(Bag.sprite ? Bag.sprite.name : "none")}" +
            (Events.Count > 0 ? "; " + string.Join(", ", Events) : "");

        static string IconState() => System.Enum.GetNames(typeof(Tool.Type)).SelectMany(t => new[] { "From" + t, "To" + t })
            .FirstOrDefault(n => ToolIcon.GetCurrentAnimatorStateInfo(0).IsName(n)) ?? "none";

        public static void Do(string line)
        {
            var w = line.Split(' ');
            if (w[0] == "time") TimeManager.SetCurrentTime(new GameDateTime(1, int.Parse(w[1]), int.Parse(w[2]), int.Parse(w[3]), int.Parse(w[4])));
            else if (w[0] == "add") InventoryUtility.AddItem(null, ItemsJob.Info(ItemsJob.Gem, int.Parse(w[1])), null, InventoryUtility.NotificationType.None);
            else if (w[0] == "drop") InventoryUtility.RemoveItem(null, ItemsJob.Info(ItemsJob.Gem, int.Parse(w[1])));
            else if (w[0] == "next") ToolsJob.Tools.EquipNextTool();
            else if (w[0] == "previous") ToolsJob.Tools.EquipPreviousTool();
            // A tool turn lets the icon's out clip (a second) finish and the in clip start.
            if (w[0] == "next" || w[0] == "previous") PlayerLoopRunner.RunSeconds(1.1f);
            else PlayerLoopRunner.RunFrames(1);
        }

        public static int Run(string[] args, TextReader input, TextWriter output)
        {
            Setup();
            output.WriteLine("start: " + State());
            Jobs.Lines(input, output, new[] { "time 3 14 0 30", "time 3 15 12 0", "time 12 31 23 59", "next", "previous", "add 3", "add 3", "add 6", "drop 9" }, line =>
            {
                Events.Clear();
                Do(line);
                output.WriteLine($"{line}: {State()}");
            });
            return 0;
        }
    }
}
