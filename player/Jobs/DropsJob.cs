// Items dropped into the world and picked up. A pickup that does not all fit in the bag adds
// what fits and drops the rest at the player's feet as a new drop; one that fits is taken whole.
using System.IO;
using System.Linq;
using UnityEngine;

namespace TalviNex.Player
{
    public static class DropsJob
    {
        public static GameObject Setup()
        {
            // Passes 1 to ItemsJob.Setup, the same argument EquipJob uses as its stack count, so
            // the bag is small and a large pickup cannot all fit.
            var inventory = ItemsJob.Setup(1);
            inventory.gameObject.tag = "Player";
            // A leftover is dropped at the player's feet, so a new drop from a pickup reads "at x
            // -1".
            inventory.transform.position = new Vector3(-1, 0, 0);
            GameObject prefab = null;
            // The drop prefab is built as an asset with a DropItem whose _icon is its
            // SpriteRenderer.
            PlayerLoopRunner.Build(() =>
            {
                prefab = new GameObject("DropObject");
                Rows.Set(prefab.AddComponent<DropItem>(), "_icon", prefab.AddComponent<SpriteRenderer>());
                PlayerLoopRunner.MakeAsset(prefab);
            });
            // Any earlier registration is removed first, so a repeated setup replaces the prefab
            // instead of adding a second one.
            Resources.Unregister("ItemObjectPrefabs/DropObject");
            Resources.Register("ItemObjectPrefabs/DropObject", prefab);
            return inventory.gameObject;
        }

        public static int Run(string[] args, TextReader input, TextWriter output)
        {
            var player = Setup();
            var prefab = Resources.Load<DropItem>("ItemObjectPrefabs/DropObject");
            // Only drops active in the hierarchy are listed, so disabled drops do not show.
            string Drops() => string.Join(", ", Object.FindObjectsOfType<DropItem>().Where(d => d.gameObject.activeInHierarchy)
                .Select(d => $"{d.Amount} {d.Item.name} at x {d.transform.position.x:0}"));
            // Fifteen apples are dropped at x 2.
            var drop = ItemObjectFactory.CreateItemObject(ItemsJob.Info(ItemsJob.Apple, 15), new Vector3(2, 0, 0), Vector3.zero, null, prefab);
            output.WriteLine($"dropped: {Drops()}");
            // The bag takes what fits; the rest becomes a new drop at x -1.
            drop.PickupInteraction(player, "Pickup");
            PlayerLoopRunner.RunFrames(1);
            output.WriteLine($"picked up: Apple {InventoryUtility.GetItemCount(null, ItemsJob.Apple)}; on the ground: {Drops()}");
            // Ten apples are removed to make room before picking up the remaining drop; First
            // throws if no active drop is left.
            InventoryUtility.RemoveItem(null, ItemsJob.Info(ItemsJob.Apple, 10));
            Object.FindObjectsOfType<DropItem>().First(d => d.gameObject.activeInHierarchy).PickupInteraction(player, "Pickup");
            PlayerLoopRunner.RunFrames(1);
            // Prints "nothing" when Drops() returns an empty string.
            output.WriteLine($"after making room: Apple {InventoryUtility.GetItemCount(null, ItemsJob.Apple)}; on the ground: {(Drops().Length > 0 ? Drops() : "nothing")}");
            return 0;
        }
    }
}
