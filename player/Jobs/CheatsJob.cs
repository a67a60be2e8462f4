// J19 (013, 084): the cheat console: the developer opens the Quantum Console replacement (the game pauses, the player's
// input is off), types commands by name — items given (queued until the console closes) and removed, money through
// the dialogue's Lua functions, the forced recipe unlock, the dialogue skip flag — and closes it; methods without a
// [Command] attribute are not commands.
using System.IO;
using System.Linq;
using Opsive.UltimateInventorySystem.Core;
using Opsive.UltimateInventorySystem.Core.InventoryCollections;
using QFSW.QC;
using UnityEngine;
using UnityEngine.EventSystems;

namespace TalviNex.Player
{
    public static class CheatsJob
    {
        public static Inventory Bag;
        public static QuantumConsole Console;

        public static void Setup()
        {
            Player.Setup.Prefab("ExtendedQuantumConsole/ExtendedQuantumConsole", go =>
            {
                go.AddComponent<QuantumConsole>();
                Player.Setup.Obj("EventSystem", go.transform, typeof(EventSystem)).SetActive(false);
            });
            Bag = ItemsJob.Setup(4);
            Bag.gameObject.tag = "Player";
            new GameObject("Dialogue").transform.SetParent(Bag.transform);
            Bag.transform.GetChild(0).gameObject.AddComponent<DialogueInputController>();
            // The dialogue manager's Lua functions (043), the money ones among them.
            new GameObject("Dialogue Manager").AddComponent<CustomDialogueLuaFunctions>();
            Console = QuantumConsole.Instance;
            RecipeManager.ForceUnlock = false;
        }

        public static string Type(string command)
        {
            try { Console.InvokeCommand(command); return "ok"; }
            catch (System.Exception e) { return (e.InnerException ?? e).Message; }
        }

        public static int Run(string[] args, TextReader input, TextWriter output)
        {
            Setup();
            var commands = QuantumConsoleProcessor.GetAllCommands().Where(c => c.Member.DeclaringType.Assembly == Boot.Game).Select(c => c.CommandName).Distinct().OrderBy(n => n, System.StringComparer.Ordinal);
            output.WriteLine("commands: " + string.Join(", ", commands));
            Console.Activate();
            output.WriteLine($"console open: game time paused {PauseController.IsGameTimePaused}, player input {GameInputManager.PlayerInput.inputIsActive}");
            var lines = input.ReadToEnd().Split('\n').Select(l => l.Trim()).Where(l => l.Length > 0).ToArray();
            if (lines.Length == 0) lines = new[] { "item.give Apple 3", "item.give Unicorn", "gold 500", "gold 20 w", "unlock-craft true", "debug-skip.on", "FixCamera" };
            foreach (var line in lines)
                output.WriteLine($"> {line}: {Type(line)}; apples {Bag.GetItemCount(ItemsJob.Apple)}");
            Console.Deactivate();
            output.WriteLine($"console closed: game time paused {PauseController.IsGameTimePaused}, player input {GameInputManager.PlayerInput.inputIsActive}; apples {Bag.GetItemCount(ItemsJob.Apple)}, " +
                $"money {InventoryUtility.GetMoney()}, witch money {InventoryUtility.GetWitchMoney()}, recipes force-unlocked {RecipeManager.ForceUnlock}, " +
                $"dialogue skippable {Bag.GetComponentInChildren<DialogueInputController>().DebugConversationSkippable}");
            Console.Activate();
            output.WriteLine($"> item.remove Apple 2: {Type("item.remove Apple 2")}; apples {Bag.GetItemCount(ItemsJob.Apple)}");
            Console.Deactivate();
            return 0;
        }
    }
}
