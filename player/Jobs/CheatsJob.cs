// J19 (013, 084): the cheat console: the developer opens the Quantum Console replacement (the game pauses, the player's
// input is off), types commands by name — items given (queued until the console closes) and removed, money through
// the dialogue's Lua functions, the forced recipe unlock, the dialogue skip flag — and closes it; a command is found by
// its command name only (FixCamera is fix-cam). The scene also holds what the system cheats act on: the player's
// status effects, fatigue and stamina, prop inventory and move speed (with the V-key speed cheat), the follow camera,
// the version label, a baked terrain map, Anna's friendship (the actions the handler announces are printed) and the
// project's languages. Lines typed on standard input (else the item and money lines above) run one after another, each
// printing the console's answer (a wrong argument is refused), and for the system cheats the game's log lines and what
// the command's family changed.
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Cinemachine;
using TalviNex.Cheat.Command;
using TalviNex.Friendship;
using TalviNex.GridBuildingSystem;
using TalviNex.Terrain;
using TalviNex.Time;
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

        static CinemachineVirtualCamera Follow;
        static GameObject Body, Version;
        static TerrainMetadata Map;

        /// <summary>What the system cheats act on, as the gameplay scene holds it: the player's body (status effects,
        /// fatigue, stamina, props), her move speed group with the V-key speed cheat, the follow camera, the version label, a
        /// baked terrain map; a move-speed status effect; Anna's friendship.</summary>
        public static void CommandScene()
        {
            Resources.Unregister("StatusEffects/Swift");
            StatusEffectsJob.Define<MoveSpeedControlStatusEffectDefinition>("Swift", "DefaultMultipliedMoveSpeed", 0.5f);
            var ellie = Bag.gameObject;
            ellie.AddComponent<ObjectParent>();
            var speed = ellie.AddComponent<MultipliedFloatGroup>();
            Body = UIJobs.Child(ellie, "Body");
            Body.AddComponent<StatusEffectHandler>();
            Body.AddComponent<Fatigue>();
            Body.AddComponent<MainStamina>();
            Rows.Set(Body.AddComponent<PropDataInventoryOwner>(), "_inventory", new PropDataInventory());
            UIJobs.Add<SpeedCommands>(new GameObject("SpeedCheat"), "_multipliedFloatGroup", speed);
            CameraJob.Rig();
            Follow = new GameObject("MainFollowVCam").AddComponent<CinemachineVirtualCamera>();
            Follow.Follow = ellie.transform;
            Rows.Set(CameraManager.Instance, "_playerFollowCamera", Follow);
            Version = new GameObject("GameVersionUI");
            Map = new GameObject("Terrain", typeof(Grid), typeof(UnityEngine.Tilemaps.Tilemap), typeof(TerrainMetadata)).GetComponent<TerrainMetadata>();
            Rows.Tables(FriendshipJob.Tables());
            FriendshipJob.Scene();
            // The project's languages.
            foreach (var code in new[] { "en", "ko" })
                if (UnityEngine.Localization.Settings.LocalizationSettings.AvailableLocales.GetLocale(code) == null)
                    UnityEngine.Localization.Settings.LocalizationSettings.AvailableLocales.AddLocale(UnityEngine.Localization.Locale.CreateLocale(code));
        }

        // The friendship actions the handler announces (a villager's emoticon, a cat's voice listen to them).
        static readonly List<string> Announced = new List<string>();
        static void Announce(string characterID, string action, int delta) => Announced.Add($"{characterID} {action} {delta:+0;-0}");

        // What each family of commands changed, read back from the game (given the command's arguments).
        static readonly (string[] Commands, System.Func<string[], string> State)[] Families =
        {
            (new[] { "set_time", "SetDate", "set_time_scale", "PauseGameTimeToggle" }, a => $"clock {TimeManager.CurrentTime}, game time paused {PauseController.IsGameTimePaused}"),
            (new[] { "fix-cam", "unfix-cam" }, a => $"follow camera on {(Follow.Follow ? Follow.Follow.name : "nothing")}"),
            (new[] { "ForceResume", "ForceHUDShow", "PrintPauseResumeLog" }, a => $"game time paused {PauseController.IsGameTimePaused}, HUD shown {HUDVisibilityController.IsShowed(HUDType.Basic)}"),
            (new[] { "SetHUDVisibility" }, a => $"HUD shown {HUDVisibilityController.IsShowed(HUDType.Basic)}, version label shown {Version.activeSelf}"),
            (new[] { "SetPlayerZPosition" }, a => $"player at {Bag.transform.position}"),
            (new[] { "ApplyOthersStatusEffect", "ApplyPotionStatusEffect", "ApplyFoodStatusEffect", "ReleaseStatusEffect", "ReleaseStatusEffectAll" }, a =>
                $"effects [{string.Join(", ", Body.GetComponent<StatusEffectHandler>().StatusEffects.Select(e => $"{e.DefinitionName}({e.TypeOfGiver})"))}], move speed x{Bag.GetComponent<MultipliedFloatGroup>().Multiplier}"),
            (new[] { "EnableCheat", "DisableCheat" }, a => $"move speed x{Bag.GetComponent<MultipliedFloatGroup>().Multiplier}"),
            (new[] { "Teleport", "TeleportPlayer" }, a => $"player at {Bag.transform.position}"),
            (new[] { "UnlockMiniMap", "SetGameLevelUpdated" }, a => $"map {a[0]} unlocked {Core.MiniMap.MiniMapDataHandler.IsUnlocked(a[0])}, updated {Core.MiniMap.MiniMapDataHandler.IsUpdated(a[0])}"),
            (new[] { "SetGodMode" }, a => $"fatigue invincible {Body.GetComponent<Fatigue>().IsInvincible}, stamina invincible {Body.GetComponent<MainStamina>().IsInvincible}"),
            (new[] { "UnlockPresent", "UnlockPresentAll" }, a => $"{a[0]} known to like {a.ElementAtOrDefault(1)}: {PresentSystem.IsPresentUnlocked(a[0], a.ElementAtOrDefault(1))}"),
            (new[] { "Unlock", "UnlockAll", "Complete", "CompleteAll" }, a => ""),
            (new[] { "SetMaximumFrameRate", "ResetFrameRate" }, a => $"frame rate cap {Application.targetFrameRate}"),
            (new[] { "SetLocale" }, a => $"locale {UnityEngine.Localization.Settings.LocalizationSettings.SelectedLocale?.Identifier.Code}"),
            (new[] { "RegisterRandomFish", "RegisterFishByName", "RegisterFishForGoal" }, a => ""),
            (new[] { "AddFriendshipPoint", "FriendshipLevelUp" }, a => string.Concat(FriendshipHandler.GetAllCharacterData().Where(c => c.Item1 == a[0]).Select(c => $"{c.Item1} level {c.Item2.Level}, points {c.Item2.Point}, ")) + $"announced [{string.Join(", ", Announced)}]"),
            (new[] { "GiveProp", "GivePropAll" }, a => $"props [{string.Join(", ", Body.GetComponent<PropDataInventoryOwner>().Inventory.ItemCollection.Select(i => $"{i.GridBuildingAsset.ID} {i.TotalAmount}"))}]"),
            (new[] { "terrain-show", "terrain-hide" }, a => $"terrain preview renderers {Map.GetComponents<UnityEngine.Tilemaps.TilemapRenderer>().Length}, tiles alpha {Map.BakedTilemap.color.a}"),
        };

        /// <summary>Types <paramref name="line"/>: the console's answer, then for a system cheat the game's log lines meanwhile
        /// and what its family changed; for the others the apples in the bag.</summary>
        public static string Line(string line)
        {
            var logs = new List<string>();
            void OnLog(string message, string stack, LogType type) => logs.Add(message);
            Application.logMessageReceived += OnLog;
            string answer;
            try { answer = Type(line); } finally { Application.logMessageReceived -= OnLog; }
            var words = line.Split(' ');
            var state = Families.FirstOrDefault(f => f.Commands.Contains(words[0])).State;
            if (state == null) return $"{answer}; apples {Bag.GetItemCount(ItemsJob.Apple)}";
            var changed = state(words.Skip(1).ToArray());
            return answer + (logs.Count > 0 ? $"; log: {string.Join(" | ", logs)}" : "") + (changed.Length > 0 ? "; " + changed : "");
        }

        public static int Run(string[] args, TextReader input, TextWriter output)
        {
            Setup();
            CommandScene();
            Announced.Clear();
            FriendshipHandler.OnFriendshipActionPerformed += Announce;
            var commands = QuantumConsoleProcessor.GetAllCommands().Where(c => c.Member.DeclaringType.Assembly == Boot.Game).Select(c => c.CommandName).Distinct().OrderBy(n => n, System.StringComparer.Ordinal);
            output.WriteLine("commands: " + string.Join(", ", commands));
            Console.Activate();
            output.WriteLine($"console open: game time paused {PauseController.IsGameTimePaused}, player input {GameInputManager.PlayerInput.inputIsActive}");
            var lines = input.ReadToEnd().Split('\n').Select(l => l.Trim()).Where(l => l.Length > 0).ToArray();
            if (lines.Length == 0) lines = new[] { "item.give Apple 3", "item.give Unicorn", "gold 500", "gold 20 w", "unlock-craft true", "debug-skip.on", "FixCamera" };
            foreach (var line in lines)
                output.WriteLine($"> {line}: {Line(line)}");
            Console.Deactivate();
            output.WriteLine($"console closed: game time paused {PauseController.IsGameTimePaused}, player input {GameInputManager.PlayerInput.inputIsActive}; apples {Bag.GetItemCount(ItemsJob.Apple)}, " +
                $"money {InventoryUtility.GetMoney()}, witch money {InventoryUtility.GetWitchMoney()}, recipes force-unlocked {RecipeManager.ForceUnlock}, " +
                $"dialogue skippable {Bag.GetComponentInChildren<DialogueInputController>().DebugConversationSkippable}");
            Console.Activate();
            output.WriteLine($"> item.remove Apple 2: {Type("item.remove Apple 2")}; apples {Bag.GetItemCount(ItemsJob.Apple)}");
            Console.Deactivate();
            FriendshipHandler.OnFriendshipActionPerformed -= Announce;
            return 0;
        }
    }
}
