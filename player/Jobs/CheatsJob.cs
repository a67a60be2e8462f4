// The cheat console: the developer opens the Quantum Console replacement (Unity time stops, the
// player's input is off, game time is left to PauseGameTimeToggle), types commands by name — items given (queued until
// the console closes) and removed, money through the dialogue's Lua functions, the forced recipe unlock, the dialogue
// skip flag — and closes it (the time scale set meanwhile then applies); a command is found by its command name only
// (FixCamera is fix-cam). The scene also holds what the system cheats act on: the player's status effects, fatigue and
// stamina, prop inventory and move speed (with the V-key speed cheat), the follow camera, the version label, a baked
// terrain map, Anna's friendship (the actions the handler announces are printed), the project's languages, a game level
// to teleport to (Meadow), the presents, fish, an encyclopedia page (Bat), a minimap (Forest), a potion (SwiftPotion),
// her tools (hand, fishing rod, quill, cat toy) and the dialogue manager with a conversation of two lines (1, Anna_Greeting).
// Lines typed on standard input (else the item and money lines above) run one after another, each printing the
// console's answer (a wrong or missing argument is refused, and the job goes on), and for the system cheats the game's
// log lines and what the command's family changed.
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Cinemachine;
using TalviNex.Cheat.Command;
using TalviNex.Core.ContentDatabase;
using TalviNex.Friendship;
using TalviNex.GridBuildingSystem;
using TalviNex.Terrain;
using TalviNex.Time;
using Opsive.UltimateInventorySystem.Core;
using Opsive.UltimateInventorySystem.Core.AttributeSystem;
using Opsive.UltimateInventorySystem.Core.InventoryCollections;
using PixelCrushers.DialogueSystem;
using QFSW.QC;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;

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
            // The dialogue manager, as the dialogue jobs make it: the Dialogue System's controller and the game's Lua functions, the
            // money ones among them, over a database with a conversation of the scene's own (loaded first: a reset clears Lua's
            // functions), and no default database that an earlier scene left (a later scene's reset would bring this one back).
            var database = ScriptableObject.CreateInstance<DialogueDatabase>();
            var greeting = new Conversation(1, "Anna_Greeting");
            greeting.dialogueEntries.Add(new DialogueEntry(1, 0, 0, 0, "Good morning, Ellie!") { isRoot = true });
            greeting.dialogueEntries.Add(new DialogueEntry(1, 1, 0, 0, "The lake is frozen today."));
            greeting.dialogueEntries[0].outgoingLinks.Add(new Link(1, 0, 1, 1));
            database.conversations.Add(greeting);
            DialogueManager.databaseManager.defaultDatabase = null;
            DialogueManager.ResetDatabase();
            DialogueManager.AddDatabase(database);
            DialogueCommandsJob.Manager();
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
            ellie.name = "Ellie";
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
            // The presents, the fish and the minimap of the Forest, as the presents and fishing jobs make them.
            PresentsJob.Items();
            Rows.Tables(FriendshipJob.Tables().Concat(new ContentTableBase[] { PresentsJob.Table(), FishingJob.Table(),
                Rows.Asset<MiniMapDataTableAsset>("MiniMapDataTableAsset", "_miniMapSpriteDictionary", new SerializableDictionary<string, MiniMapData> { ["Forest"] = new MiniMapData() }) }).ToArray());
            FriendshipJob.Scene();
            // The Carp and the Eel swim in the Green Forest, the theme a game starts in (unlocked below), so a random fish is theirs.
            FishingJob.Carp._themeType = FishingJob.Eel._themeType = LevelTheme.LevelThemeType.GreenForest;
            // A page of the encyclopedia, as the encyclopedia job makes it, and the themes' unlock flags ($0701-$0703, the Green Forest's set) it sets (with the ints a load reads).
            if (GameplayIngredients.Manager.TryGet(out GlobalVariableHandler old)) Object.DestroyImmediate(old.gameObject);
            Player.Setup.Prefab("GlobalVariableManager", go => Rows.Set(go.AddComponent<GlobalVariableHandler>(), "_metadata",
                Boot.Variables(Enumerable.Range(1, 703).Select(id => id > 700 ? GlobalVariablesJob.Variable(GlobalVariableData.Type.Boolean, id == 701) : GlobalVariablesJob.Variable(GlobalVariableData.Type.Int, 0, id >= 203)).ToArray())));
            GlobalVariable.Reset();
            Resources.Unregister("Encyclopedia Content Data");
            Resources.Register("Encyclopedia Content Data", Rows.Asset<EncyclopediaContentData>("Encyclopedia Content Data", "_contents", new[] { Rows.Make<EncyclopediaContentData.Category>(
                "DataType", Encyclopedia.DataType.Creature, "Pages", new Object[] { EncyclopediaJob.Page<CreatureInfo>("Bat", LevelTheme.LevelThemeType.RainbowForest, 0, 0, "ID", "Bat") }) }, "_levelThemes", new object[0]));
            Encyclopedia.Reset();
            // A potion that gives the Swift effect.
            var potion = ItemDefinition.Create("SwiftPotion", ItemsJob.Apple.Category);
            potion.Attributes.SetAttribute(new Attribute<PotionEffectSet>("DrinkEffectSet", Rows.Asset<PotionEffectSet>("Swifty", "_potionEffects",
                new object[] { Rows.Asset<StatusEffectGiveEffect>("GiveSwift", "_definition", Resources.Load<StatusEffectDefinition>("StatusEffects/Swift")) })));
            InventorySystemManager.RegisterItemDefinition(potion);
            // The level a teleport goes to, a game level of one scene whose "Environment" is where TeleportPlayer sets her
            // (she stays at its root, as Ellie, and her broomstick hears that she arrived); the scene's objects stay, as the
            // game's persistent scene does.
            SceneManager.RegisterSceneBuilder("Meadow", _ => new GameObject("Environment").transform.position = new Vector3(7, -2, 0));
            foreach (var level in Resources.LoadAll<GameLevel>("GameLevels")) Resources.Unregister("GameLevels/" + level.name);
            Resources.Register("GameLevels/Meadow", Rows.Asset<GameLevel>("Meadow", "_startupScenes", new object[] { "Meadow" }));
            Rows.Set(typeof(GameLevelGetter), "_levels", null);
            Player.Setup.Obj("Broomstick", ellie.transform, typeof(BroomstickEffector));
            foreach (var root in SceneManager.GetActiveScene().GetRootGameObjects()) Object.DontDestroyOnLoad(root);
            // The project's languages.
            foreach (var code in new[] { "en", "ko" })
                if (UnityEngine.Localization.Settings.LocalizationSettings.AvailableLocales.GetLocale(code) == null)
                    UnityEngine.Localization.Settings.LocalizationSettings.AvailableLocales.AddLocale(UnityEngine.Localization.Locale.CreateLocale(code));
            // Her tools, as the tools job gives them.
            ToolsJob.Give(ellie);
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
            (new[] { "Teleport", "TeleportPlayer" }, a => { PlayerLoopRunner.RunFrames(10); PlayerLoopRunner.RunUntil(() => !ScreenTransition.IsTransitioning); return $"player at {Bag.transform.position} in {Bag.gameObject.scene.name}, game time paused {PauseController.IsGameTimePaused}, " +
                $"scenes [{string.Join(", ", Enumerable.Range(0, SceneManager.sceneCount).Select(i => SceneManager.GetSceneAt(i).name))}], console open {Console.IsActive}"; }),
            (new[] { "UnlockMiniMap", "SetGameLevelUpdated" }, a => $"map {a[0]} unlocked {Core.MiniMap.MiniMapDataHandler.IsUnlocked(a[0])}, updated {Core.MiniMap.MiniMapDataHandler.IsUpdated(a[0])}"),
            (new[] { "SetGodMode" }, a => $"fatigue invincible {Body.GetComponent<Fatigue>().IsInvincible}, stamina invincible {Body.GetComponent<MainStamina>().IsInvincible}"),
            (new[] { "UnlockPresent", "UnlockPresentAll" }, a => $"{a[0]}'s presents known [{string.Join(", ", a.Skip(1).Concat(new[] { PresentsJob.Apple, PresentsJob.Cake, PresentsJob.Rose, PresentsJob.Rock }.Select(d => d.name)).Distinct().Where(i => PresentSystem.IsPresentUnlocked(a[0], i)))}]"),
            (new[] { "Unlock", "UnlockAll", "Complete", "CompleteAll" }, a => $"pages unlocked [{string.Join(", ", Encyclopedia.GetEnumerable().Where(p => Encyclopedia.IsUnlocked(p.id)).Select(p => p.id))}]"),
            (new[] { "SetMaximumFrameRate", "ResetFrameRate" }, a => $"frame rate cap {Application.targetFrameRate}"),
            (new[] { "SetLocale" }, a => $"locale {UnityEngine.Localization.Settings.LocalizationSettings.SelectedLocale?.Identifier.Code}"),
            (new[] { "RegisterRandomFish", "RegisterFishByName", "RegisterFishForGoal" }, a => $"fish registered [{string.Join(", ", FishingRecordDataHandler.GetAllFishRecordData().Where(f => f.recordData != null).Select(f => f.fishData.Item.name))}]"),
            (new[] { "AddFriendshipPoint", "FriendshipLevelUp" }, a => string.Concat(FriendshipHandler.GetAllCharacterData().Where(c => c.Item1 == a[0]).Select(c => $"{c.Item1} level {c.Item2.Level}, points {c.Item2.Point}, ")) + $"announced [{string.Join(", ", Announced)}]"),
            (new[] { "GiveProp", "GivePropAll" }, a => $"props [{string.Join(", ", Body.GetComponent<PropDataInventoryOwner>().Inventory.ItemCollection.Select(i => $"{i.GridBuildingAsset.ID} {i.TotalAmount}"))}]"),
            (new[] { "terrain-show", "terrain-hide" }, a => $"terrain preview renderers {Map.GetComponents<UnityEngine.Tilemaps.TilemapRenderer>().Length}, tiles alpha {Map.BakedTilemap.color.a}"),
            (new[] { "setToolAvailable", "setToolAvailableAll" }, a => { var tools = Bag.GetComponent<ToolController>();
                return $"tools available [{string.Join(", ", tools.Tools.Where(t => t.IsAvailable).Select(t => t.ToolType))}], in hand {tools.CurrentToolType}"; }),
            (new[] { "Dialogue.StartConversation", "Dialogue.StartConversation.Silent" }, a => ConversationShown()),
        };

        /// <summary>The four frames the conversation commands wait, with the warnings meanwhile (the Dialogue System's), then the conversation
        /// shown; the developer then ends it (the next line opens the console again).</summary>
        static string ConversationShown()
        {
            var logs = Logs(() => PlayerLoopRunner.RunFrames(4), warningsOnly: true);
            var shown = DialogueManager.isConversationActive ? $"conversation active, title {DialogueManager.lastConversationStarted}, line '{DialogueManager.currentConversationState?.subtitle.formattedText.text}'" : "no conversation active";
            DialogueManager.instance.StopConversation();
            return (logs.Count > 0 ? $"log: {string.Join(" | ", logs)}; " : "") + shown;
        }

        /// <summary>The game's log lines (only its warnings and errors when <paramref name="warningsOnly"/>) while <paramref name="run"/> runs.</summary>
        static List<string> Logs(System.Action run, bool warningsOnly)
        {
            var logs = new List<string>();
            void OnLog(string message, string stack, LogType type) { if (!warningsOnly || type != LogType.Log) logs.Add(message); }
            Application.logMessageReceived += OnLog;
            try { run(); } finally { Application.logMessageReceived -= OnLog; }
            return logs;
        }

        /// <summary>Types <paramref name="line"/>: the console's answer, then for a system cheat the game's log lines meanwhile
        /// and what its family changed; for the others the apples in the bag.</summary>
        public static string Line(string line)
        {
            string answer = null;
            var logs = Logs(() => answer = Type(line), warningsOnly: false);
            var words = line.Split(' ');
            var state = Families.FirstOrDefault(f => f.Commands.Contains(words[0])).State;
            if (state == null) return $"{answer}; apples {Bag.GetItemCount(ItemsJob.Apple)}";
            if (answer != "ok") return answer;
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
            Jobs.Lines(input, output, new[] { "item.give Apple 3", "item.give Unicorn", "gold 500", "gold 20 w", "unlock-craft true", "debug-skip.on", "FixCamera" },
                line => { Console.Activate(); output.WriteLine($"> {line}: {Line(line)}"); }); // opened again after a command closed it
            Console.Deactivate();
            output.WriteLine($"console closed: game time paused {PauseController.IsGameTimePaused}, time scale {UnityEngine.Time.timeScale}, player input {GameInputManager.PlayerInput.inputIsActive}; apples {Bag.GetItemCount(ItemsJob.Apple)}, " +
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
