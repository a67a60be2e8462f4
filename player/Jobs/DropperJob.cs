// A dropper in the world (an apple tree) drops items. Each drop's landing is simulated first and a new
// spot drawn while it would land in a blocked place (a pond, layer 9); the item then falls as a preview and is placed on
// the pixel grid, at the tree's height level, raising the drop-complete event; the player picks the apples up. A gem
// chest the player opens pops its gem up and towards the player, where it lands.
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.Events;

namespace TalviNex.Player
{
    /// <summary>
    /// Builds an apple tree that drops apples and a gem chest the player opens, then prints what
    /// falls, lands and is picked up at each stage.
    /// </summary>
    public static class DropperJob
    {
        /// <summary>
        /// Creates a pond collider on layer 9 spanning x 3 to 6 and y 8 to 12, and an apple tree at
        /// (4, 10, 1) whose dropper gives two apples per drop with a vertical fall.
        /// </summary>
        public static ItemDropper Setup()
        {
            DropsJob.Setup();
            var pond = new GameObject("Pond") { layer = 9 }.AddComponent<BoxCollider2D>();
            pond.transform.position = new Vector3(4.5f, 10, 1);
            pond.size = new Vector2(3, 4);
            var tree = new GameObject("AppleTree");
            // The tree stays inactive while UIJobs.Add fills in the component fields, and is
            // activated again only once they are all set.
            tree.SetActive(false);
            tree.transform.position = new Vector3(4, 10, 1);
            var fall = UIJobs.Add<ItemVerticalDropAnimation>(tree, "_spawnBounds", new Bounds(new Vector3(0, 1, 0), new Vector3(4, 0, 0)), "_targetHeight", 0f);
            var dropper = UIJobs.Add<ItemDropper>(tree, "_dropItemDefinition", ItemsJob.Apple, "_itemAmount", 2, "dropAnimation", fall,
                "_dropItemPrefab", Resources.Load<DropItem>("ItemObjectPrefabs/DropObject"), "_onDropComplete", new UnityEvent());
            tree.SetActive(true);
            return dropper;
        }

        /// <summary>
        /// Lists only active drop items, sorted by x, with x and y to at most four decimals; it
        /// gives an empty string when nothing lies on the ground.
        /// </summary>
        public static string Dropped() => string.Join(", ", Object.FindObjectsOfType<DropItem>().Where(d => d.gameObject.activeInHierarchy)
            .OrderBy(d => d.transform.position.x).Select(d => $"{d.Amount} {d.Item.name} at ({d.transform.position.x:0.####}, {d.transform.position.y:0.####}, {d.transform.position.z})"));

        /// <summary>
        /// Prints four scene stages and always returns 0.
        /// </summary>
        public static int Run(string[] args, TextReader input, TextWriter output)
        {
            var dropper = Setup();
            var completed = 0;
            ((UnityEvent)Setup_Get(dropper, "_onDropComplete")).AddListener(() => completed++);
            // Seeds Random from the first argument, or 3 if there is none, so the drawn landing
            // spots repeat from run to run; a non-numeric argument makes int.Parse throw.
            Random.InitState(args.Length > 0 ? int.Parse(args[0]) : 3);
            dropper.Drop(3);
            // While the items are still falling, each one shows as a sprite named
            // ItemDropPreviewer.
            output.WriteLine($"falling: {Object.FindObjectsOfType<SpriteRenderer>().Count(r => r.name.StartsWith("ItemDropPreviewer"))} previews, dropped [{Dropped()}]");
            // One simulated second lets every fall finish before the landing spots are read.
            PlayerLoopRunner.RunSeconds(1);
            var pond = Object.FindObjectsOfType<BoxCollider2D>().First(c => c.name == "Pond");
            // Counts the drop items whose position lies inside the pond's box.
            output.WriteLine($"landed: [{Dropped()}]; in the pond {Object.FindObjectsOfType<DropItem>().Count(d => pond.OverlapPoint(d.transform.position))}; drop-complete events {completed}");
            var player = InventoryUtility.PlayerInventory.gameObject;
            // ToArray takes a snapshot first, so picking items up does not disturb the query being
            // looped over.
            foreach (var apple in Object.FindObjectsOfType<DropItem>().Where(d => d.gameObject.activeInHierarchy).ToArray()) apple.PickupInteraction(player, "Pickup");
            PlayerLoopRunner.RunFrames(1);
            output.WriteLine($"picked up: Apple {InventoryUtility.GetItemCount(null, ItemsJob.Apple)}, on the ground [{Dropped()}]");

            // The player stands 3 units to the right of the chest at x 10.
            player.transform.position = new Vector3(13, 0, 1);
            var chest = new GameObject("GemChest");
            chest.SetActive(false);
            chest.transform.position = new Vector3(10, 0, 1);
            var pop = UIJobs.Add<ItemPopupAnimation>(chest, "_randomRange", Vector2.zero);
            var chestDropper = UIJobs.Add<ItemDropper>(chest, "_dropItemDefinition", ItemsJob.Gem, "dropAnimation", pop,
                "_dropItemPrefab", Resources.Load<DropItem>("ItemObjectPrefabs/DropObject"), "_onDropComplete", new UnityEvent());
            chest.SetActive(true);
            chestDropper.Drop(UIJobs.Child(player, "Interactor"), "Open");
            // After 0.4 s the gem is sampled mid-flight; if no previewer is found, the coordinates
            // print blank.
            PlayerLoopRunner.RunSeconds(0.4f);
            var popping = Object.FindObjectsOfType<SpriteRenderer>().FirstOrDefault(r => r.name.StartsWith("ItemDropPreviewer"));
            output.WriteLine($"chest opened by the player at (13, 0): gem in the air at ({popping?.transform.position.x:0.##}, {popping?.transform.position.y:0.##}), dropped [{Dropped()}]");
            PlayerLoopRunner.RunSeconds(1);
            output.WriteLine($"gem landed: [{Dropped()}]");
            return 0;
        }

        /// <summary>
        /// Reads the named field from the target through Setup.Get; Run uses it to reach the
        /// private drop-complete event.
        /// </summary>
        static object Setup_Get(object target, string field) => TalviNex.Player.Setup.Get(target, field);
    }
}
