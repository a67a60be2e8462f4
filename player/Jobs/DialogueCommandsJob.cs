// Dialogue commands run as the game's dialogue runs them: each step is a line of a conversation started
// on the dialogue manager (which holds the game's Lua functions), its sequence and Lua script played, and the job prints
// what the commands left in the scene once the line ended (the bubble job shows the dialogue screen's own parts).
// sequencer-moves: an NPC and the player moved into the forest scene onto markers (MoveScene, PlayerMoveScene,
// TeleportNPCWithTag), the player teleported to a point and into the forest level by a code read from Lua ($ parameters),
// the player's height set by number and by marker; an NPC that is not there is skipped.
// lua-time: the dialogue's Lua sets the date and time (a negative part kept), adds time (dropped while game time is
// paused unless forced), reads each part back; the zone's light follows at once; a manual save is made and the latest
// manual save loaded back.
// lua-player: the dialogue's Lua reads and grows the bag's slots, takes a tool away and gives it back (a misspelt tool
// refused), sends an event to the conversant's state machine, on which Mira leaves (none without a conversant), and
// writes analytics logs (a place expanded, a save with the money held).
// lua-world: the dialogue's Lua over the world's data: a villager's presents revealed (once), all her shown presents
// unlocked or not, her unlock reward marked, her note's notifications; the durability of the pot whose state machine
// set up the repair context (none once the conversation ended); a quest's header shown (its title and category);
// whether a quest is posted on the notice board after the night's new posts.
// lua-potions: the dialogue's Lua over a giver's potion-delivery quests: generated for Diane, whether one more may be
// accepted, an accepted one abandoned (logged), all of hers failed, their IDs listed and the failed ones removed
// (logged), her offers removed; a quest whose delivery data is gone is dropped from her list when a save is loaded.
// sequencer-delivery: OpenDeliveryUI(order, client, display) from a line opens the delivery page for Rosa's order with
// the dialogue panel hidden and holds the line; the player hands in part of it and leaves (Lua DeliveryResult false),
// Rosa's stash is saved by her DeliverySaver and loaded back; opened again, the player fills the order (the page
// closes, DeliveryResult true, the panel shown again; the page pays nothing itself); CloseDeliveryViewer() closes the
// open page (DeliveryResult false); OpenDeliveryUIWithQuest(quest, client) opens her order as the player's quest, to be
// handed in at once, and completes the quest (counted in the delivery stat).
// sequencer-viewer: OpenDeliveryViewer(order) opens the default UI's delivery preview page (the delivery viewer) on the
// order (its title, what it asks for, what it pays), OpenDeliveryViewerWithQuest(quest, client) the viewer page on the
// quest's order, CloseDeliveryViewer() closes the open page; none holds the line.
// sequencer-friendship: PerformFriendshipAction(character, action) lines add an action's points while today's allowance
// lasts (then refused); the night's reset (the resetter the scene holds, sent a line's SendMessage) gives the allowance
// back.
// sequencer-screen: presentation lines: ShakeCamera(camera, force, seconds) shakes a virtual camera's noise and settles
// it, TransitionOut/TransitionIn(name, seconds) cover and uncover the screen, ShowZoneEnterText(zone) puts the zone's
// name up, ShowStaticPopup(address) holds the line until the player closes the popup.
// sequencer-cutscenes: with Milo adopted, ShowCutscene(name) shows that cutscene of the hidden cutscene panel (the panel
// shown), HideCutscene() hides it and the panel, ShowAdoptCatCutscene() shows the adopted cat's (Adopt_Milo); the custom
// cutscene panel shows one of its cutscenes by name (ShowCustomCutscene) and hides it with the panel (HideCustomCutscene).
// sequencer-holding: HoldObject(grabber, resource) lines make Ellie carry a copy of the lantern, ReleaseObject(grabber)
// lets it go (the copy destroyed); PrepareStore() (obsolete) only ends.
// sequencer-crafting: the dialogue's Lua reads whether furniture, broomstick and skin crafting are open (the three
// share one switch here) and how many recipes of each kind are registered; OpenCollectiblesCraftingUI() opens the
// furniture catalogue with the dialogue panel hidden and holds the line until the player leaves it; opened again with
// the chair's wood and money, the player picks the chair and crafts it on the ingredient page: its result popup's close
// sends Craft_Chair and ends the line; ForceUIClose() shuts a page left open.
// sequencer-loadui: after a save, OpenLoadUI() opens the save list with the dialogue panel hidden and holds the line
// until the player closes the list, when the panel comes back.
// sequencer-trading: OpenItemTradingCatalog(merchant) opens Nell's trading catalogue with the game paused and holds the
// line; the brooch picked opens its trade, where the player's pebbles (a point each, 5 a brooch) are traded for a brooch
// (the rest of the score kept); leaving the trade brings the catalogue back, and the player's cancel ends the line and
// gives the pause back.
// bubble: the dialogue screen's text animator database is set up as it wakes; a speech bubble's typewriter shows
// a line, and once it is shown the bubble sizer picks the small bubble for up to two lines, the medium one for more,
// hides the text for the rest of the frame and fits the frame to the bubble.
// sequencer-management: with a worn broomstick equipped, OpenManagementUI() opens its repair page (the broomstick's
// management data) with the dialogue panel hidden and input frozen, and holds the line until the player closes it.
using System.Collections.Generic;
using System.IO;
using System.Linq;
using NodeCanvas.Tasks.Actions;
using NodeCanvas.Tasks.Conditions;
using PixelCrushers.DialogueSystem;
using TalviNex.Core.Delivery.Potion;
using TalviNex.Time;
using TalviNex.VisualControl;
using UnityEngine;
using UnityEngine.Rendering;
using UnityEngine.SceneManagement;

namespace TalviNex.Player
{
    public static class DialogueCommandsJob
    {
        static int _id = 4000;

        /// <summary>The dialogue manager's object: the Dialogue System controller and the game's Lua functions.</summary>
        public static DialogueSystemController Manager()
        {
            var existing = Object.FindObjectOfType<DialogueSystemController>();
            if (existing) return existing;
            var go = new GameObject("Dialogue Manager");
            go.SetActive(false);
            Object.DontDestroyOnLoad(go);
            go.AddComponent<CustomDialogueLuaFunctions>();
            var controller = go.AddComponent<DialogueSystemController>();
            controller.dialogueUIComponent = UIJobs.Child(go, "Dialogue UI").AddComponent<StandardDialogueUI>();
            go.SetActive(true);
            return controller;
        }

        /// <summary>Ends the job: the dialogue manager goes (the next job's scene brings its own).</summary>
        public static List<string> Done(List<string> lines)
        {
            Object.DestroyImmediate(Manager().gameObject);
            return lines;
        }

        /// <summary>A character as the game's prefabs hold it: with its effects, which restart after a teleport.</summary>
        public static GameObject Character(string name, params System.Type[] components)
        {
            var go = new GameObject(name, components);
            go.SetActive(false);
#pragma warning disable CS0618
            UIJobs.Add<TalviNex.EntityEnvironmentVFX.Effects.EntityPrefabEffector>(go, "_commonWaterSurfaceEffect", UIJobs.Child(go, "Ripples"),
                "_flowerWaterSurfaceEffect", UIJobs.Child(go, "Petals"), "_excludeParticleSystems", new ParticleSystem[0]);
#pragma warning restore CS0618
            go.SetActive(true);
            return go;
        }

        /// <summary>Says one line (no text; after the conversation's START) with <paramref name="sequence"/> and <paramref name="script"/>, with the
        /// <paramref name="conversant"/>; runs frames until the conversation ends (at most <paramref name="seconds"/>).</summary>
        public static string Say(string sequence, string script = "", float seconds = 5f, Transform conversant = null)
        {
            Begin(sequence, script, conversant);
            return Wait(seconds);
        }

        /// <summary>Starts that line's conversation and leaves it running.</summary>
        public static void Begin(string sequence, string script = "", Transform conversant = null)
        {
            var manager = Manager();
            var id = ++_id;
            var database = ScriptableObject.CreateInstance<DialogueDatabase>();
            var conversation = new Conversation(id, "Line " + id);
            var start = new DialogueEntry(id, 0, 0, 0, "") { isRoot = true, Title = "START" };
            start.outgoingLinks.Add(new Link(id, 0, id, 1));
            conversation.dialogueEntries.Add(start);
            conversation.dialogueEntries.Add(new DialogueEntry(id, 1, 0, 0, "", sequence) { userScript = script });
            database.conversations.Add(conversation);
            DialogueManager.AddDatabase(database);
            manager.StartConversation("Line " + id, null, conversant);
        }

        /// <summary>Runs frames until the conversation ends (at most <paramref name="seconds"/>).</summary>
        public static string Wait(float seconds = 5f)
        {
            var manager = Manager();
            var end = UnityEngine.Time.unscaledTime + seconds;
            while (manager.isConversationActive && UnityEngine.Time.unscaledTime < end) PlayerLoopRunner.Frame();
            return manager.isConversationActive ? "still running" : "done";
        }

        /// <summary>Runs the Lua <paramref name="code"/> as a line's script, then keeps <paramref name="read"/> in the dialogue's
        /// variable Result and returns it.</summary>
        public static string Lua(string code, string read = "'-'")
        {
            DialogueLua.SetVariable("Result", "-");
            Say("", $"{code}; Variable['Result'] = {read}");
            return DialogueLua.GetVariable("Result").AsString;
        }

        static int Print(List<string> lines, TextWriter output)
        {
            foreach (var line in lines) output.WriteLine(line);
            return 0;
        }

        public static List<string> Moves()
        {
            Boot.Start("Village", scene =>
            {
                Character("Mira");
                Character("Tom");
                new GameObject("Well").transform.position = new Vector3(3, 4, 0);
            });
            SceneManager.RegisterSceneBuilder("Forest", scene =>
            {
                new GameObject("Environment");
                new GameObject("ForestGate").transform.position = new Vector3(10, -2, 0);
                new GameObject("Stump").transform.position = new Vector3(7, 5, 0);
            });
            foreach (var old in Resources.LoadAll<GameLevel>("GameLevels")) Resources.Unregister("GameLevels/" + old.name);
            Resources.Register("GameLevels/Forest", Rows.Asset<GameLevel>("Forest", "_startupScenes", new object[] { "Forest" }));
            Rows.Set(typeof(GameLevelGetter), "_levels", null);
            DialogueLua.SetVariable("Destination", "Forest");
            // The player, Ellie, stands in the game's own scene, which outlives the levels.
            var player = Character("Ellie", typeof(Rigidbody2D));
            player.tag = "Player";
            Object.DontDestroyOnLoad(player);
            var lines = new List<string>();
            string At(string name) { var go = GameObject.Find(name); return go ? $"{go.name} in {go.scene.name} at ({go.transform.position.x}, {go.transform.position.y})" : name + " gone"; }
            string Scenes()
            {
                var names = new List<string>();
                for (int i = 0; i < SceneManager.sceneCount; i++) names.Add(SceneManager.GetSceneAt(i).name);
                return "scenes " + string.Join(", ", names);
            }
            void Step(string sequence, System.Func<string> state) => lines.Add($"{sequence}: {Say(sequence)}; {state()}");
            Step("MoveScene(Mira, Forest, Stump)", () => $"{At("Mira")}; {Scenes()}");
            Step("TeleportNPCWithTag(Tom, Forest, ForestGate)", () => At("Tom"));
            Step("MoveScene(Nobody, Forest, Stump)", Scenes);
            Step("SetPlayerPositionY(2.5)", () => At("Ellie"));
            Step("SetPlayerPositionY(Well)", () => At("Ellie"));
            Step("TeleportPlayer(Village, 1, 1)", () => $"{At("Ellie")}; {Scenes()}");
            Step("PlayerMoveScene(Forest, Stump)", () => $"{At("Ellie")}; {Scenes()}");
            Step("TeleportPlayer(Village, -4, 2)", () => $"{At("Ellie")}; {Scenes()}");
            Step("TeleportPlayerCharacter($Variable[\"Destination\"], ForestGate)", () => $"{At("Ellie")}; {Scenes()}; HUD shown {HUDVisibilityController.IsShowed(HUDType.Basic)}");
            Step("TeleportPlayerCharacter(Forest, 6, 3, false)", () => At("Ellie"));
            Step("TeleportPlayerCharacter(Nowhere, 1, 1)", () => At("Ellie"));
            return Done(lines);
        }

        public static int Moves(string[] args, TextReader input, TextWriter output) => Print(Moves(), output);

        public static List<string> LuaTime()
        {
            foreach (var which in new[] { "Previous", "Next", "Current" })
            {
                Resources.Unregister("RuntimeVisualApplier_Profile_" + which);
                Resources.Register("RuntimeVisualApplier_Profile_" + which, ScriptableObject.CreateInstance<VolumeProfile>());
            }
            ZoneLightingJob.Setup();
            ZoneLightingJob.Light.gameObject.AddComponent<Volume>();
            Object.DestroyImmediate(ZoneLightingJob.Light.GetComponent<RuntimeVisualPresetApplier>());
            ZoneLightingJob.Light.gameObject.AddComponent<RuntimeVisualPresetApplier>();
            var lines = new List<string>();
            const string Read = "GetYear() .. '/' .. GetMonth() .. '/' .. GetDay() .. ' ' .. GetHour() .. ':' .. GetMinute() .. ', day of week ' .. GetDayOfWeek()";
            void Step(string code)
            {
                var read = Lua(code, Read);
                var c = ZoneLightingJob.Light.color;
                lines.Add($"{code}: {read}; light ({c.r:0.00}, {c.g:0.00}, {c.b:0.00})");
            }
            Step("SetDateTime(1000, 3, 7, 9, 30)");
            Step("SetDateTime(-1, -1, 8, -1, 0)");
            Step("SetTime(20, 15)");
            Step("AddTime(3, 50, false)");
            // While a cutscene holds game time.
            var cutscene = new PauseResumeExecuteInfo("Cutscene");
            PauseController.Pause(PauseType.TimePause, cutscene);
            Step("AddTime(1, 0, false)");
            Step("AddTime(1, 0, true)");
            PauseController.Resume(PauseType.TimePause, cutscene);
            var files = Save.Utility.SaveFileGetter.GetAllSaveFiles().Count();
            Step("SaveManually()");
            PlayerLoopRunner.RunSeconds(1);
            lines.Add($"save files +{Save.Utility.SaveFileGetter.GetAllSaveFiles().Count() - files}");
            Step("SetDateTime(1001, 1, 1, 6, 0)");
            Lua("LoadLatestManualSaveFile()");
            PlayerLoopRunner.RunSeconds(4);
            lines.Add($"LoadLatestManualSaveFile(): clock {TimeManager.CurrentTime}");
            return Done(lines);
        }

        public static int LuaTime(string[] args, TextReader input, TextWriter output) => Print(LuaTime(), output);

        public static List<string> LuaPlayer()
        {
            ToolsJob.Setup();
            var mira = new GameObject("Mira");
            Graphs.Start(mira, new object[0], Graphs.Fsm(null, new CheckEvent("Greeted"), new SetObjectActive { setTo = SetObjectActive.SetActiveMode.Disable }));
            var lines = new List<string>();
            void Step(string code, string read) => lines.Add($"{(code == "" ? "at first" : code)}: {Lua(code, read)}");
            Step("", "GetInventorySlotSize() .. ' slots, ' .. GetRemainInventorySlotSize() .. ' free'");
            Step("GiveItem('Apple', 2); AddInventorySlotSize(2.9)", "GetInventorySlotSize() .. ' slots, ' .. GetRemainInventorySlotSize() .. ' free'");
            Step("AddInventorySlotSize(-1)", "GetInventorySlotSize() .. ' slots, ' .. GetRemainInventorySlotSize() .. ' free'");
            Step("SetToolAvailable('Quill', false)", "tostring(IsAvailableTool('Quill')) .. ', fishing rod ' .. tostring(IsAvailableTool('FishingRod'))");
            Step("SetToolAvailable('quill', true)", "tostring(IsAvailableTool('Quill'))");
            Step("SetToolAvailable('Quill', true)", "tostring(IsAvailableTool('Quill'))");
            Say("", "SendEventForFSM('Greeted')");
            PlayerLoopRunner.RunFrames(2);
            lines.Add($"SendEventForFSM('Greeted') with no conversant: Mira there {mira.activeSelf}");
            Say("", "SendEventForFSM('Greeted')", 5f, mira.transform);
            PlayerLoopRunner.RunFrames(2);
            lines.Add($"SendEventForFSM('Greeted') talking to Mira: Mira there {mira.activeSelf}");
            lines.Add(Logs(() => Lua("GiveMoney(250); WriteLog_ExpandPlace('Garden', 'East'); WriteLog_Save(false, 'Bed')")));
            return Done(lines);
        }

        public static int LuaPlayer(string[] args, TextReader input, TextWriter output) => Print(LuaPlayer(), output);

        public static List<string> LuaWorld()
        {
            NotebookJob.Setup();
            NoticeBoardJob.Setup();
            // The settings asset's superscripts of the villagers' note notifications.
            Resources.Unregister("StaticVariables");
            var settings = ScriptableObject.CreateInstance(Boot.Game.GetType("TalviNex.StaticVariableAsset"));
            Rows.Set(settings, "_noteUIUnlockNotificationSuperscript", new UnityEngine.Localization.LocalizedString("People", "NoteUnlocked"));
            Rows.Set(settings, "_revealPeoplePresentNotificationSuperscript", new UnityEngine.Localization.LocalizedString("People", "PresentRevealed"));
            Resources.Register("StaticVariables", settings);
            GlobalVariablesJob.Run(NoticeBoardJob.Data.GetComponent<NoticeBoardDataSaver>().Load());
            // The villagers' notebook keeps up with the presents (the board's scene came after the notebook's).
            TalviNex.Player.Setup.Notifications();
            new GameObject("PeopleNote").AddComponent<TalviNex.People.PeopleNoteEventHandler>();
            Manager();
            var lines = new List<string>();
            void Step(string code, string read) => lines.Add($"{(code == "" ? "asked" : code)}: {Lua(code, read)}");
            void Note(string code) { Lua(code); lines.Add($"{code}: Anna's note {NotebookJob.Note("Anna")}"); }
            Note("RevealPeoplePresent('Anna', 'Cake')");
            Note("RevealPeoplePresent('Anna', 'Cake')");
            Step("", "tostring(IsAllPeoplePresentsUnlocked('Anna')) .. ', reward received ' .. tostring(HasReceivedPeoplePresentUnlockReward('Anna'))");
            foreach (var item in new[] { "Cake", "Rock", "Trout" }) PresentSystem.UnlockPresent("Anna", item);
            Step("MarkAsReceivedPeoplePresentUnlockReward('Anna')", "tostring(IsAllPeoplePresentsUnlocked('Anna')) .. ', reward received ' .. tostring(HasReceivedPeoplePresentUnlockReward('Anna'))");
            Note("NotifyNoteUIUnlockMessage('Anna')");

            // The pot's state machine hands its blackboard variables to the repair context.
            var pot = new GameObject("BrewingPot");
            Graphs.Start(pot, new object[] { "Key", "BrewingPot_Basement", "Durability", 6f, "MaxDurability", 20f, "Efficiency", 1f },
                new SetupManagementWithBBVariablesSequencerTask { KeyVariable = Graphs.Var<string>("Key"), CurrentValueVariable = Graphs.Var<float>("Durability"),
                    MaxValueVariable = Graphs.Var<float>("MaxDurability"), RecoverEfficiencyVariable = Graphs.Var<float>("Efficiency") });
            PlayerLoopRunner.RunFrames(2);
            const string Durability = "GetCurrentManageableDurability() .. '/' .. GetMaxManageableDurability() .. ' (' .. GetManageableDurabilityPercent() .. ')'";
            lines.Add($"pot durability: {Lua("", Durability)}; after that conversation: {Lua("", Durability)}");


            // The quest header on the hub: the quest's title and its group's category.
            UnityEngine.Localization.Settings.LocalizationSettings.RegisterString("UI", "Quest.Main", "Main quest");
            var lantern = ScriptableObject.CreateInstance<PixelCrushers.QuestMachine.Quest>();
            lantern.id = new PixelCrushers.StringField("Q_Lantern");
            lantern.title = new PixelCrushers.StringField("Find the lantern");
            lantern.group = new PixelCrushers.StringField("Chapter1");
            PixelCrushers.QuestMachine.QuestMachine.RegisterQuestAsset(lantern);
            var header = TalviNex.Player.Setup.Get(Object.FindObjectOfType<NotificationCenter>(), "_questHeaderNotificationPresenter");
            Rows.Set(header, "_questGroupConverter", Rows.Asset<TalviNex.Quest.QuestGroupConverter>("QuestGroups", "_categories", new[] {
                Rows.Make(Rows.Nested(typeof(TalviNex.Quest.QuestGroupConverter), "Category"), "FieldName", "Main", "Groups", new[] { "Chapter1" }, "Text", new UnityEngine.Localization.LocalizedString("UI", "Quest.Main")) }));
            Lua("NotifyQuestHeaderMessage('Q_Lantern')");
            PlayerLoopRunner.RunFrames(3);
            lines.Add($"NotifyQuestHeaderMessage('Q_Lantern'): header '{string.Join(" | ", ((Component)TalviNex.Player.Setup.Get(header, "_viewer")).GetComponentsInChildren<TMPro.TMP_Text>(true).Select(t => t.text))}'");

            const string Posted = "tostring(CheckQuestIsPosted('Q_Herbs'))";
            var before = Lua("", Posted);
            DialogueLua.SetVariable("HerbQuestOpen", true);
            NoticeBoardDataManager.Instance.LevelUp();
            UnityEngine.Random.InitState(1);
            NoticeBoardDataManager.Instance.GetNewPosts();
            lines.Add($"herb quest posted: {before}; after the night's posts {Lua("", Posted)}");
            return Done(lines);
        }

        public static int LuaWorld(string[] args, TextReader input, TextWriter output) => Print(LuaWorld(), output);

        /// <summary>The analytics logs written while <paramref name="act"/> runs.</summary>
        public static string Logs(System.Action act)
        {
            var logs = new List<string>();
            void Logged(ILogSchema log) => logs.Add(log switch
            {
                Log_Save save => $"save auto {save.IsAuto} by {save.SaveTrigger}, {string.Join(", ", save.CurrentProperties.Select(p => p.Type + " " + p.Value))}",
                Log_ExpandPlace place => $"expand {place.PlaceName} {place.ExpandOption}",
                Log_CandyDelivery delivery => $"delivery {delivery.Status} for {delivery.QuestGiver} ({delivery.LevelTheme}, {delivery.Difficulty}): {string.Join(", ", delivery.Costs.Select(c => c.ItemID + " x" + c.Count))} for {string.Join(", ", delivery.Rewards.Select(r => r.Type + " " + r.Value))}",
                _ => log.GetType().Name,
            });
            LogManager.OnLogWritten += Logged;
            try { act(); }
            finally { LogManager.OnLogWritten -= Logged; }
            return "logs: " + (logs.Count == 0 ? "none" : string.Join("; ", logs));
        }

        public static List<string> LuaPotions()
        {
            // Diane sells for money, and pays 120 for each potion delivery.
            Rows.Database(Rows.Asset<TalviNex.Core.ContentDatabase.NPCMerchantTableAsset>("NPCMerchantTableAsset", "_fields",
                new SerializableDictionary<string, TalviNex.Core.ContentDatabase.MerchantInfo> { ["Diane"] = Rows.Make<TalviNex.Core.ContentDatabase.MerchantInfo>("Currency",
                    Opsive.UltimateInventorySystem.Exchange.Currency.Create(InventoryUtility.CURRENCY_NAME_MONEY)) }));
            var (giver, generator) = PotionQuestsJob.Setup();
            Rows.Set(Resources.Load<PotionDeliveryData>("PotionDeliveryData/GreenPotions"), "_rewardValues", new[] {
                Rows.Make(Rows.Nested(typeof(PotionDeliveryData), "RewardValue"), "QuestGiverID", "Diane", "Value", 120f, "IsFactor", false) });
            // Beside her, as her scene holds them: her delivery client (her key) and her shop.
            var client = new GameObject("DianeDelivery");
            client.SetActive(false);
            client.transform.SetParent(giver.transform);
            client.AddComponent<Opsive.UltimateInventorySystem.Core.InventoryCollections.Inventory>();
            UIJobs.Add<DeliveryClient>(client, "<Key>k__BackingField", "Diane", "_useSaver", false);
            var shop = UIJobs.Child(giver.gameObject, "DianeShop");
            var actor = shop.AddComponent<DialogueActor>();
            actor.actor = "Diane";
            UIJobs.Add<StoreMerchantObject>(shop, "_dialogueActor", actor);
            client.SetActive(true);
            Manager();
            var journal = PixelCrushers.QuestMachine.QuestMachine.GetQuestJournal("Player");
            string Quests(PixelCrushers.QuestMachine.IdentifiableQuestListContainer list) => "[" + string.Join(", ", list.questList.Select(q => $"{q.id.value} {q.GetState()}")) + "]";
            string State() => $"Diane offers {Quests(giver)}, journal {Quests(journal)}";
            var lines = new List<string>();
            Lua("GeneratePotionDeliveryQuests('Diane')");
            lines.Add($"GeneratePotionDeliveryQuests('Diane'): {State()}");
            var can = $"tostring(CanAcceptPotionDeliveryQuest('{giver.questList[1].id.value}'))";
            lines.Add($"may accept {giver.questList[1].id.value}: {Lua("", can)}");
            var first = giver.GiveQuestToQuester(giver.questList[0], "Player").id.value;
            lines.Add($"{first} accepted (one at most): may accept another {Lua("", can)}; {State()}");
            lines.Add($"AbandonPotionDeliveryQuest('{first}'): {Logs(() => Lua($"AbandonPotionDeliveryQuest('{first}')"))}; {State()}");
            foreach (var quest in giver.questList.ToArray()) giver.GiveQuestToQuester(quest, "Player");
            lines.Add($"both accepted, FailPotionDeliveryQuests('Diane'): failed {Lua("FailPotionDeliveryQuests('Diane')", "GetFailedPotionDeliveryQuestIDs('Diane')[0] .. ', ' .. GetFailedPotionDeliveryQuestIDs('Diane')[1]")}");
            lines.Add($"DestroyAllFailedPotionDeliveryQuest('Diane'): {Logs(() => Lua("DestroyAllFailedPotionDeliveryQuest('Diane')"))}; {State()}");
            Lua("DestroyPotionDeliveryQuests('Diane'); GeneratePotionDeliveryQuests('Diane')");
            lines.Add($"DestroyPotionDeliveryQuests, GeneratePotionDeliveryQuests: {State()}");
            // A save whose quest lost its delivery data (its data container) is mended as it loads.
            DeliveryQuestUtility.GetPotionDeliveryQuestDataContainer(giver.questList[0]).DeliveryData = null;
            GlobalVariablesJob.Run(new GameObject("SaveFixer").AddComponent<CorruptedPotionDeliveryQuestSaveFixer>().Load());
            lines.Add($"a save loaded while Diane_Daily_0 has lost its delivery data: {State()}");
            return Done(lines);
        }

        public static int LuaPotions(string[] args, TextReader input, TextWriter output) => Print(LuaPotions(), output);

        public static List<string> Delivery()
        {
            // Rosa's order, as the game's data folder holds it (its items are made with the page's bag).
            var order = Rows.Asset<NormalDeliveryData>("RosaFence", "<Key>k__BackingField", "RosaFence");
            Resources.Unregister("DeliveryData/RosaFence");
            Resources.Register("DeliveryData/RosaFence", order);
            DeliveryCompleteJob.Popup();
            DeliveryPageJob.Setup();
            foreach (var field in new[] { "_offeringList", "_rewardList", "<DeliveryName>k__BackingField" }) Rows.Set(order, field, TalviNex.Player.Setup.Get(DeliveryPageJob.Order, field));
            InventoryUtility.PlayerInventory.gameObject.AddComponent<Opsive.UltimateInventorySystem.Exchange.CurrencyOwner>();
            // Rosa keeps what she is handed for her order, and saves it.
            var rosa = new GameObject("Rosa");
            rosa.SetActive(false);
            Rows.Set(rosa.AddComponent<Opsive.UltimateInventorySystem.Core.InventoryCollections.Inventory>(), "m_ItemCollections",
                new List<Opsive.UltimateInventorySystem.Core.InventoryCollections.ItemCollection> { new Opsive.UltimateInventorySystem.Core.InventoryCollections.ItemCollection { Name = "Default", Purpose = Opsive.UltimateInventorySystem.Core.InventoryCollections.ItemCollectionPurpose.Main } });
            var client = UIJobs.Add<DeliveryClient>(rosa, "<Key>k__BackingField", "Rosa");
            rosa.SetActive(true);
            client.RegisterDelivery(order);
            var manager = Manager();
            var panel = manager.GetComponentInChildren<StandardDialogueUI>();
            string Stash()
            {
                var stash = rosa.GetComponent<Opsive.UltimateInventorySystem.Core.InventoryCollections.Inventory>().GetItemCollection("RosaFence");
                return stash == null ? "none" : $"twig {stash.GetItemAmount(RepairJob.Twig)}, oil {stash.GetItemAmount(RepairJob.Oil)}";
            }
            string State() => $"page open {RepairJob.Page.IsOpened}, conversation {(manager.isConversationActive ? "held" : "ended")}, dialogue panel alpha {(panel.GetComponent<CanvasGroup>() ? panel.GetComponent<CanvasGroup>().alpha : 1)}";
            var lines = new List<string>();
            Begin("OpenDeliveryUI(RosaFence, Rosa, false)");
            RepairJob.Focus();
            lines.Add($"OpenDeliveryUI(RosaFence, Rosa, false): {State()}; rows {DeliveryPageJob.RowsText()}");
            for (var i = 0; i < 3; i++) RepairJob.Press("rightArrow");
            RepairJob.Press("enter", 1.2f);
            PlayerLoopRunner.RunSeconds(1);
            RepairJob.Press("escape");
            lines.Add($"3 twigs handed in, page left: {Wait()}; {State()}; stash {Stash()}, bag {RepairJob.Bag()}; DeliveryResult {Lua("", "tostring(DeliveryResult())")}");
            var saver = rosa.GetComponent<DeliverySaver>();
            saver.Save();
            rosa.GetComponent<Opsive.UltimateInventorySystem.Core.InventoryCollections.Inventory>().GetItemCollection("RosaFence").RemoveAll();
            lines.Add($"saved under {saver.FullKey}, stash emptied: {Stash()}");
            saver.Load();
            lines.Add($"loaded: stash {Stash()}");
            var money = InventoryUtility.GetMoney();
            Begin("OpenDeliveryUI(RosaFence, Rosa, false)");
            RepairJob.Focus();
            RepairJob.Press("f");
            RepairJob.Press("enter", 1.2f);
            lines.Add($"opened again, filled: {Wait()}; {State()}; stash {Stash()}, bag {RepairJob.Bag()}, money +{InventoryUtility.GetMoney() - money}; DeliveryResult {Lua("", "tostring(DeliveryResult())")}");
            const string closing = "OpenDeliveryUI(RosaFence, Rosa, false); CloseDeliveryViewer()@1";
            lines.Add($"{closing}: {Say(closing)}; {State()}; DeliveryResult {Lua("", "tostring(DeliveryResult())")}");
            // Rosa's order as the player's quest: handed in at once and the quest completed.
            var journal = new GameObject("Journal").AddComponent<PixelCrushers.QuestMachine.QuestJournal>();
            journal.id = new PixelCrushers.StringField("Player");
            var template = ScriptableObject.CreateInstance<PixelCrushers.QuestMachine.Quest>();
            template.id = new PixelCrushers.StringField("Q_RosaFence");
            template.isProcedurallyGenerated = true;
            template.SetDeliveryData(order, "Daily");
            journal.AddQuest(template).SetState(PixelCrushers.QuestMachine.QuestState.Active);
            foreach (var (item, amount) in new[] { (RepairJob.Twig, 3), (RepairJob.Oil, 2) })
                InventoryUtility.AddItem(InventoryUtility.PlayerInventory, new Opsive.UltimateInventorySystem.Core.DataStructures.ItemInfo(Opsive.UltimateInventorySystem.Core.InventorySystemManager.CreateItem(item), amount));
            var stats = GameplayIngredients.Manager.Get<TalviNex.StatsAndAchievement.StatsAndAchievementManager>();
            var delivered = stats.GetIntStat("STAT_CANDY_DELIVERY_COUNT");
            Begin("OpenDeliveryUIWithQuest(Q_RosaFence, Rosa)");
            RepairJob.Focus();
            var rows = DeliveryPageJob.RowsText();
            RepairJob.Press("f");
            RepairJob.Press("enter", 1.2f);
            lines.Add($"OpenDeliveryUIWithQuest(Q_RosaFence, Rosa): rows {rows}; filled and handed in: {Wait()}; {State()}; bag {RepairJob.Bag()}; " +
                $"quest {PixelCrushers.QuestMachine.QuestMachine.GetQuestInstance("Q_RosaFence").GetState()}, deliveries counted +{stats.GetIntStat("STAT_CANDY_DELIVERY_COUNT") - delivered}");
            return Done(lines);
        }

        public static int Delivery(string[] args, TextReader input, TextWriter output) => Print(Delivery(), output);

        public static List<string> Viewer()
        {
            // The default UI holds the delivery viewer as its viewer page and as its preview page.
            var order = DeliveryJob.Viewers("DeliveryViewer", "DeliveryPreview");
            foreach (var (table, key, text) in new[] { (TalviNex.Core.ContentDatabase.Localization.StringTableResources.TABLE_ITEM, "Apple_Name", "Apple"), ("Common", "NormalCoin", "Coins") })
                UnityEngine.Localization.Settings.LocalizationSettings.RegisterString(table, key, text);
            var journal = new GameObject("Journal").AddComponent<PixelCrushers.QuestMachine.QuestJournal>();
            journal.id = new PixelCrushers.StringField("Player");
            var quest = ScriptableObject.CreateInstance<PixelCrushers.QuestMachine.Quest>();
            quest.id = new PixelCrushers.StringField("Q_AppleOrder");
            quest.isProcedurallyGenerated = true;
            quest.SetDeliveryData(order, "Daily");
            journal.AddQuest(quest).SetState(PixelCrushers.QuestMachine.QuestState.Active);
            var lines = new List<string>();
            foreach (var sequence in new[] { "OpenDeliveryViewer(AppleOrder)", "CloseDeliveryViewer()", "OpenDeliveryViewerWithQuest(Q_AppleOrder, Mira)", "CloseDeliveryViewer()" })
            {
                var state = Say(sequence);
                lines.Add($"{sequence}: {state}; open '{UIManager.GetRootUI("DefaultUI").GetOpenedUI()}'; on screen '{string.Join(" | ", Program.ScreenTexts())}'");
            }
            return Done(lines);
        }

        public static int Viewer(string[] args, TextReader input, TextWriter output) => Print(Viewer(), output);

        public static List<string> Friendship()
        {
            FriendshipJob.Setup();
            new GameObject("FriendshipReset").AddComponent(Boot.Game.GetType("TalviNex.Friendship.FriendshipActionPerformAllowanceResetter"));
            var lines = new List<string>();
            var heard = new List<string>();
            TalviNex.Friendship.FriendshipHandler.FriendshipActionPerformedDelegate performed = (id, action, delta) => heard.Add($"{id} {action} {delta:+0;-0;0}");
            TalviNex.Friendship.FriendshipHandler.FriendshipActionPerformFailedDelegate refused = (id, action) => heard.Add($"{id} {action} refused");
            TalviNex.Friendship.FriendshipHandler.OnFriendshipActionPerformed += performed;
            TalviNex.Friendship.FriendshipHandler.OnFriendshipActionPerformFailed += refused;
            string Anna() => $"Anna level {TalviNex.Friendship.FriendshipHandler.GetFriendshipLevel("Anna")}, Talk left {TalviNex.Friendship.FriendshipHandler.GetFriendshipActionAllowance("Anna", "Talk")}";
            foreach (var sequence in new[] { "PerformFriendshipAction(Anna, Talk)", "PerformFriendshipAction(Anna, Talk)", "PerformFriendshipAction(Anna, Talk)",
                "SendMessage(ResetAllFriendshipActionPerformAllowances, , FriendshipReset)", "PerformFriendshipAction(Anna, Gift)" })
            {
                heard.Clear();
                lines.Add($"{sequence}: {Say(sequence)}; [{string.Join(", ", heard)}] {Anna()}");
            }
            TalviNex.Friendship.FriendshipHandler.OnFriendshipActionPerformed -= performed;
            TalviNex.Friendship.FriendshipHandler.OnFriendshipActionPerformFailed -= refused;
            return Done(lines);
        }

        public static int Friendship(string[] args, TextReader input, TextWriter output) => Print(Friendship(), output);

        public static List<string> Screen()
        {
            ZoneTitleJob.Register();
            SequencerJobs.PopupPrefab<StaticPopup>(null);
            UnityEngine.AddressableAssets.Addressables.Register("Popups/Notice", Resources.Load<GameObject>("DefaultPopupPrefabs/StaticPopup"));
            Boot.Start("Forest", _ => { });
            UIJobs.InputMaps("Gameplay", "UI");
            TalviNex.Player.Setup.Notifications();
            // The zone name's viewer (its text, its "Enter" clip) on the hub's large centre presenter.
            var viewer = TalviNex.Player.Setup.Prefab("UI/ZoneEnterViewer", go =>
            {
                go.AddComponent<Animator>().runtimeAnimatorController = new RuntimeAnimatorController { clips = new[] { new AnimationClip { name = "Enter", length = 3f } } };
                var text = UIJobs.Child(go, "Text").AddComponent<UnityEngine.Localization.Components.LocalizeStringEvent>();
                text.OnUpdateString.AddPersistentListener(text.gameObject.AddComponent<TMPro.TextMeshProUGUI>(), "text");
                UIJobs.Add<ZoneEnterNotificationViewer>(go, "_zoneEnterText", text);
            });
            Rows.Set(TalviNex.Player.Setup.Get(Object.FindObjectOfType<NotificationCenter>(), "_largeCenterNotificationPresenter"), "_zoneEnterNotificationViewerPrefab",
                viewer.GetComponent<ZoneEnterNotificationViewer>());
            var camera = new GameObject("CloseUpCam").AddComponent<global::Cinemachine.CinemachineVirtualCamera>();
            var noise = camera.AddCinemachineComponent<global::Cinemachine.CinemachineBasicMultiChannelPerlin>();
            var lines = new List<string>();
            Begin("ShakeCamera(CloseUpCam, 2, 1.5)");
            PlayerLoopRunner.RunSeconds(0.5f);
            var shaking = noise.m_AmplitudeGain;
            lines.Add($"ShakeCamera(CloseUpCam, 2, 1.5): noise {shaking} after 0.5 s; {Wait()}, noise {noise.m_AmplitudeGain}");
            foreach (var sequence in new[] { "TransitionOut(Iris, 0.5)", "TransitionIn(Iris)" })
            {
                var state = Say(sequence);
                PlayerLoopRunner.RunSeconds(0.6f);
                lines.Add($"{sequence}: {state}; screen covered {ScreenTransition.Coverage} after 0.6 s");
            }
            var zone = Say("ShowZoneEnterText(Forest)");
            PlayerLoopRunner.RunSeconds(1);
            lines.Add($"ShowZoneEnterText(Forest): {zone}; on screen '{string.Join(" | ", Program.ScreenTexts())}'");
            Begin("ShowStaticPopup(Popups/Notice)");
            PlayerLoopRunner.RunSeconds(1.5f);
            var popup = Object.FindObjectOfType<StaticPopup>() != null;
            SequencerJobs.Submit();
            lines.Add($"ShowStaticPopup(Popups/Notice): popup shown {popup}; closed: {Wait()}");
            return Done(lines);
        }

        public static int Screen(string[] args, TextReader input, TextWriter output) => Print(Screen(), output);

        public static List<string> Cutscenes()
        {
            // Milo adopted as the dialogue's adoption does it.
            CatAdoptJob.Setup();
            Cat.Utility.CheckCanAdoptCat("Milo");
            Cat.Utility.AdoptCat();
            // The dialogue screen's two cutscene panels, hidden, each holding its cutscenes (blank pictures).
            var panels = new[] { Panel<CutscenePanel>("CutscenePanel", "Opening", "Adopt_Coco", "Adopt_Milo"), Panel<CustomCutscenePanel>("CustomCutscene Panel", "Fireworks", "Lanterns") };
            string Shown() => string.Join("; ", panels.Select(p => $"{p.name} {(p.activeSelf ? "shown" : "hidden")} [{string.Join(", ", p.transform.Cast<Transform>().Where(t => t.gameObject.activeSelf).Select(t => t.name))}]"));
            var lines = new List<string> { "at first: " + Shown() };
            foreach (var sequence in new[] { "ShowCutscene(Opening)", "HideCutscene()", $"ShowAdoptCatCutscene() (adopted {Cat.CatDataManager.AdoptedCatID})", "HideCutscene()",
                "ShowCustomCutscene(Fireworks)", "HideCustomCutscene(Fireworks)", "ShowCustomCutscene(Lanterns)", "HideCustomCutscene(Lanterns)" })
                lines.Add($"{sequence}: {Say(sequence.Split(' ')[0])}; {Shown()}");
            return Done(lines);
        }

        static GameObject Panel<T>(string name, params string[] cutscenes) where T : Component
        {
            var panel = new GameObject(name, typeof(RectTransform));
            panel.SetActive(false);
            UIJobs.Add<T>(panel, "_cutscenes", cutscenes.Select(cutscene =>
            {
                var go = UIJobs.Child(panel, cutscene);
                go.AddComponent<UnityEngine.UI.Image>();
                go.SetActive(false);
                return go;
            }).ToArray());
            return panel;
        }

        public static int Cutscenes(string[] args, TextReader input, TextWriter output) => Print(Cutscenes(), output);

        public static List<string> Holding()
        {
            GrabLuaJob.Setup();
            var lines = new List<string> { "at first: " + GrabLuaJob.State() };
            foreach (var sequence in new[] { "HoldObject(Ellie, Lantern)", "ReleaseObject(Ellie)", "PrepareStore()" })
            {
                var state = Say(sequence);
                PlayerLoopRunner.RunFrames(1);
                lines.Add($"{sequence}: {state}; {GrabLuaJob.State()}");
            }
            return Done(lines);
        }

        public static int Holding(string[] args, TextReader input, TextWriter output) => Print(Holding(), output);

        public static List<string> Crafting()
        {
            CraftingCatalogJob.Setup();
            var common = TalviNex.Core.ContentDatabase.ContentDatabaseHandler.GetTable<TalviNex.Core.ContentDatabase.CollectiblesCraftingCommonDataTableAsset>();
            Rows.Set(common, "BroomstickCraftUnlockGlobalVariableID", 1);
            Rows.Set(common, "EllieSkinCraftUnlockGlobalVariableID", 1);
            // The player carries her furniture inventory.
            var player = InventoryUtility.PlayerInventory.gameObject;
            player.tag = "Player";
            Object.FindObjectOfType<TalviNex.GridBuildingSystem.PropDataInventoryOwner>().transform.SetParent(player.transform);
            var manager = Manager();
            var lines = new List<string>();
            const string Read = "tostring(IsGridBuildingPropCraftUnlocked()) .. ', ' .. tostring(IsBroomstickCraftUnlocked()) .. ', ' .. tostring(IsEllieSkinCraftUnlocked()) .. '; recipes ' .. " +
                "GetRegisteredGridBuildingPropCraftingRecipeCount() .. ', ' .. GetRegisteredBroomstickCraftingRecipeCount() .. ', ' .. GetRegisteredEllieSkinCraftingRecipeCount()";
            lines.Add($"at first: crafting open {Lua("", Read)}");
            TalviNex.Core.CollectiblesCraftingSystem.CollectiblesCraftingSystemManager.TryRegisterRecipe(new Opsive.UltimateInventorySystem.Core.DataStructures.ItemInfo(
                Opsive.UltimateInventorySystem.Core.InventorySystemManager.CreateItem(CollectiblesJob.ChairRecipe), 1));
            GlobalVariable.Set(1, true);
            lines.Add($"chair recipe registered, crafting opened: crafting open {Lua("", Read)}");
            Begin("OpenCollectiblesCraftingUI()");
            PlayerLoopRunner.RunFrames(10);
            var panel = manager.GetComponentInChildren<StandardDialogueUI>().GetComponent<CanvasGroup>();
            lines.Add($"OpenCollectiblesCraftingUI(): open '{UIManager.GetRootUI("DefaultUI").GetOpenedUI()}', {CraftingCatalogJob.Shown()}, dialogue panel alpha {panel.alpha}, conversation held {manager.isConversationActive}");
            UnityEngine.EventSystems.ExecuteEvents.Execute(UnityEngine.EventSystems.EventSystem.current.currentSelectedGameObject,
                new UnityEngine.EventSystems.BaseEventData(UnityEngine.EventSystems.EventSystem.current), UnityEngine.EventSystems.ExecuteEvents.cancelHandler);
            lines.Add($"left the catalogue: {Wait()}; open '{UIManager.GetRootUI("DefaultUI").GetOpenedUI()}', dialogue panel alpha {panel.alpha}");
            // With the chair's wood and money the player crafts it: the line sends Craft_Chair and ends.
            var inventory = InventoryUtility.PlayerInventory;
            InventoryUtility.AddItem(inventory, new Opsive.UltimateInventorySystem.Core.DataStructures.ItemInfo(Opsive.UltimateInventorySystem.Core.InventorySystemManager.CreateItem(CollectiblesJob.Wood), 5));
            InventoryUtility.PlayerCurrencyOwner.AddCurrency(Opsive.UltimateInventorySystem.Core.InventorySystemManager.GetCurrency(InventoryUtility.CURRENCY_NAME_WITCH_MONEY), 80);
            var sent = new List<string>();
            GameplayIngredients.Messager.Message listener = _ => sent.Add("Craft_Chair");
            GameplayIngredients.Messager.RegisterMessage("Craft_Chair", listener);
            string Spent() => $"wood {InventoryUtility.GetItemCount(inventory, CollectiblesJob.Wood)}, money {InventoryUtility.GetCurrency(InventoryUtility.CURRENCY_NAME_WITCH_MONEY)}, chairs {InventoryUtility.GetItemCount(inventory, CollectiblesJob.Chair)}";
            Begin("OpenCollectiblesCraftingUI()");
            PlayerLoopRunner.RunFrames(10);
            UnityEngine.EventSystems.ExecuteEvents.Execute(UnityEngine.EventSystems.EventSystem.current.currentSelectedGameObject,
                new UnityEngine.EventSystems.BaseEventData(UnityEngine.EventSystems.EventSystem.current), UnityEngine.EventSystems.ExecuteEvents.submitHandler);
            PlayerLoopRunner.RunFrames(10);
            lines.Add($"again, the chair picked: open '{UIManager.GetRootUI("DefaultUI").GetOpenedUI()}'; {Spent()}");
            RepairJob.Press("enter", 1.2f);
            PlayerLoopRunner.RunSeconds(2);
            var popup = Object.FindObjectOfType<ItemPopup>();
            lines.Add($"held submit: {Spent()}; result popup {(popup ? "shown" : "none")}");
            if (popup) UnityEngine.EventSystems.ExecuteEvents.Execute(popup.transform.Find("OK").gameObject,
                new UnityEngine.EventSystems.BaseEventData(UnityEngine.EventSystems.EventSystem.current), UnityEngine.EventSystems.ExecuteEvents.submitHandler);
            lines.Add($"popup confirmed: {Wait()}; sent [{string.Join(", ", sent)}], open '{UIManager.GetRootUI("DefaultUI").GetOpenedUI()}', dialogue panel alpha {panel.alpha}");
            GameplayIngredients.Messager.RemoveMessage("Craft_Chair", listener);
            // A page left open when a story line forces every page shut (and any broomstick ride ended).
            player.AddComponent<VehicleDriver>();
            CraftingCatalogJob.Open();
            PlayerLoopRunner.RunFrames(5);
            var open = UIManager.GetRootUI("DefaultUI").GetOpenedUI();
            lines.Add($"ForceUIClose() with '{open}' open: {Say("ForceUIClose()")}; open '{UIManager.GetRootUI("DefaultUI").GetOpenedUI()}', exits [{string.Join(", ", CraftingCatalogJob.Events)}]");
            return Done(lines);
        }

        public static int Crafting(string[] args, TextReader input, TextWriter output) => Print(Crafting(), output);

        public static List<string> LoadUI()
        {
            TitleScene.Assets();
            GlobalVariablesJob.Setup();
            UIJobs.InputMaps("Gameplay", "UI");
            SaveJob.SaveSession();
            var list = TitleScene.SaveFileLoadUI(new GameObject("Canvas", typeof(RectTransform)).transform);
            var manager = Manager();
            var panel = manager.GetComponentInChildren<StandardDialogueUI>();
            string State() => $"save list open {list.IsOpened}, dialogue panel alpha {(panel.GetComponent<CanvasGroup>() ? panel.GetComponent<CanvasGroup>().alpha : 1)}, conversation {(manager.isConversationActive ? "held" : "ended")}";
            Begin("OpenLoadUI()");
            PlayerLoopRunner.RunFrames(10);
            var lines = new List<string> { $"OpenLoadUI(): {State()}" };
            list.Close();
            lines.Add($"the player closes the list: {Wait()}; {State()}");
            return Done(lines);
        }

        public static int LoadUI(string[] args, TextReader input, TextWriter output) => Print(LoadUI(), output);

        public static List<string> Trading()
        {
            TradingCatalogJob.Setup();
            var manager = Manager();
            string State() => $"{TradingCatalogJob.State()}; conversation {(manager.isConversationActive ? "held" : "ended")}";
            foreach (var (d, n) in new[] { (InventoryPageJob.Pebble, 7), (InventoryPageJob.Bread, 3) }) InventoryUtility.AddItem(InventoryUtility.PlayerInventory, ItemsJob.Info(d, n));
            Begin("OpenItemTradingCatalog(Nell)");
            PlayerLoopRunner.RunSeconds(1);
            InventoryPageJob.Open(null, false);
            var lines = new List<string> { "OpenItemTradingCatalog(Nell): " + State() };
            // The brooch picked: the trade page opens on it; all the pebbles offered (a pebble a point, 5 a brooch).
            InventoryPageJob.Press("enter");
            PlayerLoopRunner.RunSeconds(0.5f);
            InventoryPageJob.Open(null, false);
            lines.Add($"brooch picked: open {InventoryPageJob.Page.IsOpened}; {TradeJob.Offer()}; bag {InventoryPageJob.Bag()}");
            InventoryPageJob.Press("enter");
            InventoryPageJob.Press("downArrow");
            InventoryPageJob.Press("enter");
            lines.Add($"all the pebbles offered: {TradeJob.Offer()}");
            InventoryPageJob.Press("enter", 2.5f);
            PlayerLoopRunner.RunSeconds(1);
            var popup = Object.FindObjectOfType<ItemPopup>();
            lines.Add($"held submit: bag {InventoryPageJob.Bag()}; {TradeJob.Offer()}; popup {(popup ? "shown" : "none")}");
            if (popup) StorageBoxJob.Submit(popup.transform.Find("OK").gameObject);
            PlayerLoopRunner.RunSeconds(1.5f);
            InventoryPageJob.Press("escape");
            PlayerLoopRunner.RunSeconds(1);
            InventoryPageJob.Open(null, false);
            lines.Add("trade left, back to the catalogue: " + State());
            InventoryPageJob.Press("escape");
            lines.Add($"cancel: {Wait()}; {State()}");
            return Done(lines);
        }

        public static int Trading(string[] args, TextReader input, TextWriter output) => Print(Trading(), output);

        public static List<string> Bubble()
        {
            Boot.Start("Village", _ => { });
            var before = Febucci.UI.Core.TAnimBuilder.IsGlobalDatabaseInitialized;
            new GameObject("DialogueScreen").AddComponent<TextAnimatorDatabaseInitializer>();
            var lines = new List<string> { $"text animator database initialized: before {before}, after the screen woke {Febucci.UI.Core.TAnimBuilder.IsGlobalDatabaseInitialized}" };
            // The bubble as its prefab holds it: the animator with its sizes, the text with its typewriter, the frame.
            var bubble = new GameObject("Bubble", typeof(RectTransform));
            bubble.SetActive(false);
            var animator = bubble.AddComponent<Animator>();
            animator.runtimeAnimatorController = new RuntimeAnimatorController { clips = new[] { new AnimationClip { name = "Small", length = 0.2f }, new AnimationClip { name = "Medium", length = 0.2f } } };
            var textObject = new GameObject("Text", typeof(RectTransform));
            textObject.transform.SetParent(bubble.transform, false);
            var text = textObject.AddComponent<TMPro.TextMeshProUGUI>();
            var typewriter = textObject.AddComponent<CustomTextAnimatorPlayer>();
            var frame = new GameObject("Frame", typeof(RectTransform));
            frame.transform.SetParent(bubble.transform, false);
            var fitter = UIJobs.Add<ContentSizeFitterFromParentBorder>(frame, "_border", new RectOffset(2, 2, 3, 3));
            var sizer = UIJobs.Add<TextBubbleSizeSetter>(bubble, "_text", text, "_animator", animator, "_sizeFitter", fitter);
            typewriter.onTextShowed.AddListener(sizer.SetBubbleSize);
            bubble.SetActive(true);
            foreach (var line in new[] { "Good morning!", "The lantern went out.\nThe well is dark.\nCould you bring oil?" })
            {
                typewriter.ShowText(line);
                var hidden = !textObject.activeSelf;
                PlayerLoopRunner.RunFrames(2);
                var rect = (RectTransform)frame.transform;
                lines.Add($"'{line.Replace("\n", " / ")}': bubble {(animator.GetCurrentAnimatorStateInfo(0).IsName("Small") ? "Small" : animator.GetCurrentAnimatorStateInfo(0).IsName("Medium") ? "Medium" : "?")}, " +
                    $"text hidden that frame {hidden}, shown after {textObject.activeSelf}; frame offsets {rect.offsetMin} {rect.offsetMax}");
            }
            return lines;
        }

        public static int Bubble(string[] args, TextReader input, TextWriter output) => Print(Bubble(), output);

        public static List<string> Management()
        {
            // The broomstick's management data, as the game's data folder holds it (its materials are made with the bag).
            UnityEngine.Localization.Settings.LocalizationSettings.RegisterString("UI", "Broom.Repair", "Broomstick repair");
            var data = Rows.Asset<ManagementData>("Broom", "<Key>k__BackingField", "Broom", "<ManagementTitle>k__BackingField", new UnityEngine.Localization.LocalizedString("UI", "Broom.Repair"),
                "<TargetName>k__BackingField", new UnityEngine.Localization.LocalizedString("UI", "Broom.Repair"), "<OfferingList>k__BackingField", new ISlotItem[0]);
            Resources.Unregister("ManagementData/Broom");
            Resources.Register("ManagementData/Broom", data);
            MapRepairJob.Setup();
            Rows.Set(data, "<OfferingList>k__BackingField", new ISlotItem[] { new SlotItemWeight { ItemDefinition = MapRepairJob.Kit, Weight = 3 } });
            var bag = InventoryUtility.PlayerInventory;
            InventoryUtility.AddItem(bag, new Opsive.UltimateInventorySystem.Core.DataStructures.ItemInfo(Opsive.UltimateInventorySystem.Core.InventorySystemManager.Factory.CreateItem(EquipJob.Broom,
                new Opsive.UltimateInventorySystem.Core.AttributeSystem.AttributeBase[] { new Opsive.UltimateInventorySystem.Core.AttributeSystem.Attribute<float>("Durability", 10f) }), 1));
            bag.AddItem(MapRepairJob.Kit, 2);
            // The broomstick's sprite sheet (a blank placeholder), which the repair page shows.
            EquipJob.Broom.Attributes.SetAttribute(new Opsive.UltimateInventorySystem.Core.AttributeSystem.Attribute<Sprite>("SpriteSheet", Sprite.Create(new Texture2D(8, 8), new Rect(0, 0, 8, 8), Vector2.zero)));
            MapRepairJob.Equipment.TryEquip(bag.MainItemCollection.GetAllItemStacks().First(st => st.Item != null && st.Item.ItemDefinition == EquipJob.Broom).ItemInfo);
            InventoryUtility.GetBroomstickEquipmentInfo().Item.GetAttribute<Opsive.UltimateInventorySystem.Core.AttributeSystem.Attribute<float>>("Durability").SetOverrideValue(5f);
            // The default UI with the repair page.
            Object.DestroyImmediate(GameObject.Find("DefaultUI"));
            var page = TalviNex.Player.Setup.Prefab("UI/NewDelivery", go => RepairJob.BuildPage(go, UnityEngine.InputSystem.InputActionSetupExtensions.AddActionMap(GameInputManager.PlayerInput.actions, "UI.NewDelivery")));
            var root = new GameObject("DefaultUI");
            root.SetActive(false);
            UIJobs.Add<RootUI>(root, "_id", "DefaultUI", "_uiTemplates", new[] { Rows.Make(Rows.Nested(typeof(RootUI), "UITemplate"), "Id", "NewDelivery", "Prefab", page) });
            root.SetActive(true);
            var manager = Manager();
            var panel = manager.GetComponentInChildren<StandardDialogueUI>();
            string State() => $"page open {RepairJob.Page.IsOpened}, dialogue panel alpha {(panel.GetComponent<CanvasGroup>() ? panel.GetComponent<CanvasGroup>().alpha : 1)}, " +
                $"input paused {PauseController.IsInputPaused}, conversation {(manager.isConversationActive ? "held" : "ended")}";
            Begin("OpenManagementUI()");
            RepairJob.Focus();
            var lines = new List<string> { $"OpenManagementUI(): {State()}; rows {RepairJob.Offers()}" };
            RepairJob.Press("escape");
            PlayerLoopRunner.RunSeconds(1);
            lines.Add($"closed: {Wait()}; {State()}");
            return Done(lines);
        }

        public static int Management(string[] args, TextReader input, TextWriter output) => Print(Management(), output);
    }
}
