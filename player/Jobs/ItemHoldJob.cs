// The held item (HoldingItemInputController, as the potion selector and the player's graph use it): a
// potion taken in hand shows over the player with its throw/drink hints and the item-hold controls take over; used, a
// throwable potion is thrown (one used up, the bottle bursting at the target), and the hand is empty and the walking
// controls back. Input lines: "hold", "use", "cancel", "wait <seconds>".
using System.IO;
using System.Linq;
using Opsive.UltimateInventorySystem.Core.DataStructures;
using UnityEngine;
using UnityEngine.InputSystem;

namespace TalviNex.Player
{
    public static class ItemHoldJob
    {
        public static HoldingItemInputController Hands;

        public static void Setup()
        {
            var (drinker, thrower) = PotionsJob.Setup();
            InventoryUtility.AddItem(InventoryUtility.PlayerInventory, ItemsJob.Info(PotionsJob.Potion, 3));
            var asset = ScriptableObject.CreateInstance<InputActionAsset>();
            asset.AddActionMap("Playing");
            asset.AddActionMap("Playing.ItemHold");
            GameInputManager.PlayerInput.actions = asset;
            GameInputManager.SwitchCurrentActionMapWithBinding("Playing", false);
            LegacyHoldingJob.Build();
            var ellie = LegacyHoldingJob.Ellie;
            ellie.SetActive(false);
            Hands = UIJobs.Add<HoldingItemInputController>(ellie, "_drinker", drinker, "_thrower", thrower);
            ellie.SetActive(true);
        }

        static ItemInfo Potion() => Jobs.Known(InventoryUtility.PlayerInventory.MainItemCollection.GetAllItemStacks().FirstOrDefault(s => s.Item != null), "potion").ItemInfo;

        public static string State() => $"{LegacyHoldingJob.State()}; map {GameInputManager.PlayerInput.currentActionMap.name}, potions {InventoryUtility.GetItemCount(null, PotionsJob.Potion)}, " +
            $"bursts {Object.FindObjectsOfType<PotionProduct>().Count(p => p.gameObject.activeInHierarchy)}";

        public static int Run(string[] args, TextReader input, TextWriter output)
        {
            Setup();
            output.WriteLine("start: " + State());
            Jobs.Lines(input, output, new[] { "hold", "cancel", "hold", "use", "wait 1.5" }, line =>
            {
                if (line == "hold") Hands.HoldItem(Potion());
                else if (line == "use") Hands.PerformAction();
                else if (line == "cancel") Hands.CancelItemActionIfAvailable();
                if (line.StartsWith("wait ")) PlayerLoopRunner.RunSeconds(float.Parse(line.Substring(5)));
                else PlayerLoopRunner.RunFrames(1);
                output.WriteLine($"{line}: {State()}");
            });
            return 0;
        }
    }
}
