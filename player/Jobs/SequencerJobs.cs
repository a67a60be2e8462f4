// Dialogue sequencer commands run by name through the Dialogue System replacement's sequencer; each
// sequence counts as finished once every command in it called Stop().
using System.Collections.Generic;
using System.IO;
using System.Linq;
using PixelCrushers.DialogueSystem;
using TalviNex.Time;
using TalviNex.VisualControl;
using UnityEngine;
using UnityEngine.Rendering;

namespace TalviNex.Player
{
    /// <summary>
    /// Every job drops or replaces _sequencer and then runs its sequences through Play, which steps
    /// the frames itself. Each public job returns its lines and has an overload that writes them to
    /// output.
    /// </summary>
    public static class SequencerJobs
    {
        /// <summary>
        /// Made on demand by Play. Jobs set it to null so the next Play makes a new one, or assign
        /// one directly.
        /// </summary>
        static Sequencer _sequencer;

        /// <summary>Plays <paramref name="sequence"/> and runs frames until it ends (at most <paramref name="seconds"/>).</summary>
        public static string Play(string sequence, float seconds = 3f)
        {
            // Unity's bool check on objects also treats a destroyed Sequencer as missing, so a new
            // one is made in that case too.
            if (!_sequencer)
            {
                // On the dialogue manager's object, which outlives scene changes.
                _sequencer = new GameObject("Sequencer").AddComponent<Sequencer>();
                // Kept across scene loads, so sequences that load or unload scenes do not take
                // their own sequencer with them.
                Object.DontDestroyOnLoad(_sequencer.gameObject);
            }
            _sequencer.PlaySequence(sequence);
            // Unscaled time does not depend on Time.timeScale, so the deadline holds even if a
            // sequence changes the time scale. With the default 3 s, a sequence that never ends
            // returns after about 3 s of frames.
            var end = UnityEngine.Time.unscaledTime + seconds;
            while (_sequencer.isPlaying && UnityEngine.Time.unscaledTime < end) PlayerLoopRunner.Frame();
            // "still running" means the deadline came first. The sequence is not stopped here and
            // goes on during later frames.
            return _sequencer.isPlaying ? "still running" : "done";
        }

        /// <summary>The popup's default prefab (and the popup canvas): its view pieces, an OK button taking the first selection,
        /// its window animator.</summary>
        public static void PopupPrefab<T>(System.Action<T> configure) where T : AnimatedPopup
        {
            // Both prefabs are registered under fixed folder names, and the popup's path uses its
            // type name, for example DefaultPopupPrefabs/ItemPopup.
            TalviNex.Player.Setup.Prefab("PopupCanvas/PopupCanvas", go => go.AddComponent<ViewportBorder>());
            TalviNex.Player.Setup.Prefab("DefaultPopupPrefabs/" + typeof(T).Name, go =>
            {
                UIJobs.Child(go, "Background");
                var ok = UIJobs.Child(go, "OK").AddComponent<SelectableUiElement>();
                var animator = go.AddComponent<Animator>();
                animator.runtimeAnimatorController = new RuntimeAnimatorController();
                var popup = (T)TalviNex.Player.Setup.Fill(go.AddComponent<T>(), 1);
                Rows.Set(popup, "_id", typeof(T).Name);
                Rows.Set(popup, "_windowAnimator", animator);
                // The OK element is both the popup's button and its first selection, so once it is
                // selected, Submit acts on it.
                Rows.Set(popup, "_button", ok);
                Rows.Set(popup, "_firstSelection", ok);
                // configure runs last, after the common fields are set, so a caller can add its
                // own fields or overwrite these.
                configure?.Invoke(popup);
            });
        }

        /// <summary>The player's hand on the selected button (submit).</summary>
        public static void Submit() => UnityEngine.EventSystems.ExecuteEvents.Execute(UnityEngine.EventSystems.EventSystem.current.currentSelectedGameObject,
            new UnityEngine.EventSystems.BaseEventData(UnityEngine.EventSystems.EventSystem.current), UnityEngine.EventSystems.ExecuteEvents.submitHandler);

        /// <summary>
        /// Writes each line and returns the same list, so each overload can print the lines a job
        /// produced.
        /// </summary>
        static List<string> Lines(TextWriter output, List<string> lines)
        {
            foreach (var line in lines) output.WriteLine(line);
            return lines;
        }

        // The clock set and moved from dialogue; the zone's light follows at once.
        public static List<string> Time()
        {
            // Fresh, empty VolumeProfiles replace any earlier ones under the three names before
            // ZoneLightingJob.Setup runs.
            foreach (var which in new[] { "Previous", "Next", "Current" })
            {
                Resources.Unregister("RuntimeVisualApplier_Profile_" + which);
                Resources.Register("RuntimeVisualApplier_Profile_" + which, ScriptableObject.CreateInstance<VolumeProfile>());
            }
            ZoneLightingJob.Setup();
            // Dropping the reference makes the first Play below create a new Sequencer after the
            // zone setup.
            _sequencer = null;
            var lines = new List<string>();
            // The sequences run in turn on one clock, so each clock reading shows the effect of
            // every sequence so far. The light colour is read right after each one.
            foreach (var sequence in new[] { "SetDateTime(1000, 3, 7, 9, 30)", "AddHour(4)", "AddTime(2, 45)", "SetTime(20)", "SetDate(-1, 4, 1)",
                "SetTargetTime(6, 0)", "SetTargetTime(5, 0)" })
            {
                var state = Play(sequence);
                var c = ZoneLightingJob.Light.color;
                lines.Add($"{sequence}: {state}; clock {TimeManager.CurrentTime}; light ({c.r:0.00}, {c.g:0.00}, {c.b:0.00})");
            }
            return lines;
        }

        public static int Time(string[] args, TextReader input, TextWriter output) { Lines(output, Time()); return 0; }
        // HUD parts hidden and shown (hides are counted), input and game time paused and resumed, the dialogue panel,
        // screen fades, the player's effect animator.
        public static List<string> Presentation()
        {
            Boot.Start(null, null);
            _sequencer = null;
            // The HUD and pause state are reset so the readings below do not carry over from an
            // earlier job.
            HUDVisibilityController.Reset(false);
            PauseController.Reset();
            var dialogue = new GameObject("Dialogue Manager");
            // The manager is built inactive so that dialogueUIComponent is assigned before the
            // controller's Awake and OnEnable run.
            dialogue.SetActive(false);
            var controller = dialogue.AddComponent<DialogueSystemController>();
            var panel = new GameObject("Dialogue UI");
            panel.transform.SetParent(dialogue.transform);
            controller.dialogueUIComponent = panel.AddComponent<StandardDialogueUI>();
            dialogue.SetActive(true);
            var fx = new GameObject("PlayerFx").AddComponent<Animator>();
            var lines = new List<string>();
            string Hud() => $"HUD basic {HUDVisibilityController.IsShowed(HUDType.Basic)}, quest {HUDVisibilityController.IsShowed(HUDType.Quest)}";
            string Pause() => $"input paused {PauseController.IsInputPaused}, game time paused {PauseController.IsGameTimePaused}";
            // In the interpolation, Play runs first, so state() is always read after the sequence
            // has ended or timed out.
            void Step(string sequence, System.Func<string> state) => lines.Add($"{sequence}: {Play(sequence)}; {state()}");
            Step("HideHUD(Quest)", Hud);
            Step("HideHUDAll()", Hud);
            Step("ShowHUDAll()", Hud);
            Step("ShowHUD(Quest)", Hud);
            // The argument here is Quests, not the Quest used in the steps above.
            Step("HideHUD(Quests)", Hud);
            // Pause and Resume steps mix input and time, so the printed flags show each pause
            // separately.
            Step("Pause(input)", Pause);
            Step("Pause()", Pause);
            Step("Resume(input)", Pause);
            Step("Resume(time)", Pause);
            Step("Resume(input)", Pause);
            Step("HideDialoguePanel()", () => $"panel alpha {panel.GetComponent<CanvasGroup>().alpha}");
            Step("ShowDialoguePanel()", () => $"panel alpha {panel.GetComponent<CanvasGroup>().alpha}");
            Step("FadeOut(0.5)", () => $"screen covered {ScreenTransition.Coverage}");
            // FadeOut is given 0.5 s, and 0.6 s more runs past that before the coverage is read
            // again.
            PlayerLoopRunner.RunSeconds(0.6f);
            lines.Add($"after 0.6 s: screen covered {ScreenTransition.Coverage}");
            // The state function itself runs 0.6 s before reading, so the reading comes after both
            // the sequence and that wait.
            Step("FadeIn()", () => { PlayerLoopRunner.RunSeconds(0.6f); return $"after 0.6 s: screen covered {ScreenTransition.Coverage}"; });
            Step("PlayFx(Sparkle)", () => $"effect Sparkle {fx.GetCurrentAnimatorStateInfo(0).IsName("Sparkle")}");
            // Stop ends whatever the sequencer still has running from PlayFx before StopFx is
            // played.
            _sequencer.Stop();
            Step("StopFx()", () => $"effect Empty {fx.GetCurrentAnimatorStateInfo(0).IsName("Empty")}");
            return lines;
        }

        public static int Presentation(string[] args, TextReader input, TextWriter output) { Lines(output, Presentation()); return 0; }
        // An item given through the item popup (added once the popup is confirmed), items removed, fatigue recovered,
        // a PlayerPrefs key set, the broomstick unequipped when none is equipped, an unknown item refused; gems given beyond
        // the bag's room, the popup's mail sign shown and what did not fit mailed.
        public static List<string> Items()
        {
            // The item popup prefab gets a Meal category for stamina and a MailSign child as its
            // only store sign, which the gem step reads later.
            PopupPrefab<ItemPopup>(popup =>
            {
                Rows.Set(popup, "_staminaCategory", Opsive.UltimateInventorySystem.Core.ItemCategory.Create("Meal"));
                Rows.Set(popup, "_storeSigns", new[] { UIJobs.Child(popup.gameObject, "MailSign") });
            });
            // ItemsJob.Setup(4) gives the inventory that stands for the player. Its
            // MainItemCollection is the bag checked after each step.
            var inventory = ItemsJob.Setup(4);
            // The mail catalog and the Addressables mail asset are both keyed by
            // AddItemFailsafeSendMail.CatalogID. Addressables is cleared first so only this one
            // asset is registered.
            UnityEngine.Resources.Unregister("MailCatalogContainer/MailCatalogContainer");
            UnityEngine.Resources.Register("MailCatalogContainer/MailCatalogContainer", Rows.Asset<TalviNex.MailSystem.MailCatalogContainer>("MailCatalogContainer",
                "_catalogs", new object[] { new TalviNex.MailSystem.MailCatalog(TalviNex.MailSystem.AddItemFailsafeSendMail.CatalogID) }));
            UnityEngine.AddressableAssets.Addressables.Clear();
            UnityEngine.AddressableAssets.Addressables.Register($"Mails/{TalviNex.MailSystem.AddItemFailsafeSendMail.CatalogID}.asset",
                Rows.Asset<TalviNex.MailSystem.MailAsset>(TalviNex.MailSystem.AddItemFailsafeSendMail.CatalogID, "_type", TalviNex.MailSystem.MailAsset.MailType.BoxMail));
            new GameObject("MailSystem", typeof(TalviNex.MailSystem.MailBoxData));
            _sequencer = null;
            UIJobs.InputMaps("Gameplay", "UI");
            var player = inventory.gameObject;
            // Tagged Player so code that looks up the player by tag reaches this inventory's
            // object.
            player.tag = "Player";
            var fatigue = player.AddComponent<Fatigue>();
            Rows.Set(fatigue, "_maxValue", 100f);
            // Fatigue starts at 20 out of a maximum of 100 before RecoverFatigue runs.
            fatigue.CurrentValue = 20f;
            // The key is deleted first, so the later read with a default of 0 shows only what the
            // sequence set.
            PlayerPrefs.DeleteKey("SeenIntro");
            var bag = inventory.MainItemCollection;
            string Bag() => $"bag Apple x{bag.GetItemAmount(ItemsJob.Apple)}";
            var lines = new List<string>();
            void Step(string sequence, System.Func<string> state) => lines.Add($"{sequence}: {Play(sequence)}; {state()}");

            // Started directly rather than through Play, so frames run for a fixed 1.5 s and the
            // popup can be read and confirmed by Submit while the sequence may still be running.
            _sequencer = new GameObject("Sequencer").AddComponent<Sequencer>();
            _sequencer.PlaySequence("GiveItemWithPopup(Apple, 3)");
            PlayerLoopRunner.RunSeconds(1.5f);
            // Read 1.5 s in, with the popup up: the screen texts, whether the sequence is still
            // running, and the apple count.
            lines.Add($"GiveItemWithPopup(Apple, 3): popup shows '{string.Join(" | ", Program.ScreenTexts())}', {(_sequencer.isPlaying ? "still running" : "done")}; {Bag()}");
            Submit();
            PlayerLoopRunner.RunSeconds(1.5f);
            lines.Add($"confirmed: {(_sequencer.isPlaying ? "still running" : "done")}; {Bag()}");
            Step("RemoveItem(Apple, 2)", Bag);
            Step("RecoverFatigue(-1, 0.5)", () => $"fatigue {fatigue.CurrentValue}");
            Step("PlayerPrefsSetInt(SeenIntro, 1)", () => $"SeenIntro {PlayerPrefs.GetInt("SeenIntro", 0)}");
            Step("UnequipVehicle()", Bag);
            // Played through Play like the steps around it, so unlike the apple no Submit confirms
            // anything here.
            Step("GiveItemWithPopup(Pebble, 1)", Bag);
            _sequencer.PlaySequence("GiveItemOrSendMailOnFailWithPopup(Gem, 12)");
            PlayerLoopRunner.RunSeconds(1.5f);
            // The sign is reached through the ItemPopup in the scene: the first entry of its
            // _storeSigns array and that entry's active flag.
            lines.Add($"GiveItemOrSendMailOnFailWithPopup(Gem, 12): mail sign {((GameObject[])TalviNex.Player.Setup.Get(Object.FindObjectOfType<ItemPopup>(), "_storeSigns"))[0].activeSelf}");
            Submit();
            PlayerLoopRunner.RunSeconds(1.5f);
            // Each mail prints its catalog id followed by its item and amount pairs.
            lines.Add($"confirmed: {(_sequencer.isPlaying ? "still running" : "done")}; bag Gem x{bag.GetItemAmount(ItemsJob.Gem)}; mails " +
                string.Join(", ", TalviNex.MailSystem.MailBoxData.NormalMails.Select(m => $"{m.CatalogID} [{string.Join(", ", m.ItemIDWithAmount.Select(i => $"{i.Object} x{i.Amount}"))}]")));
            return lines;
        }

        public static int Items(string[] args, TextReader input, TextWriter output) { Lines(output, Items()); return 0; }
        // Objects placed by position or marker, the player moved, a scene loaded and unloaded beside the village, an
        // NPC and the player moved into the forest scene.
        public static List<string> Scenes()
        {
            // Village is built with the player Ellie, the character Mira, and a Well at (3, 4).
            Boot.Start("Village", scene =>
            {
                TalviNex.Player.Setup.Player("Ellie", typeof(Rigidbody2D));
                DialogueCommandsJob.Character("Mira");
                new GameObject("Well").transform.position = new Vector3(3, 4, 0);
            });
            // Forest is built only when a sequence loads it. It holds an Environment object and a
            // ForestGate at (10, -2), the name the player teleport passes.
            UnityEngine.SceneManagement.SceneManager.RegisterSceneBuilder("Forest", scene =>
            {
                new GameObject("Environment");
                new GameObject("ForestGate").transform.position = new Vector3(10, -2, 0);
            });
            _sequencer = null;
            // Found by tag and by name after Boot has built the village.
            var player = GameObject.FindWithTag("Player");
            var mira = GameObject.Find("Mira");
            var lines = new List<string>();
            // Only x and y are printed.
            string At(GameObject go) => $"{go.name} in {go.scene.name} at ({go.transform.position.x}, {go.transform.position.y})";
            // This local function shadows the method's own name inside Scenes and lists every
            // loaded scene in order.
            string Scenes()
            {
                var names = new List<string>();
                for (int i = 0; i < UnityEngine.SceneManagement.SceneManager.sceneCount; i++) names.Add(UnityEngine.SceneManagement.SceneManager.GetSceneAt(i).name);
                return "scenes " + string.Join(", ", names);
            }
            // These steps allow 5 s instead of the default 3 s, giving scene loads and teleports
            // more frames to finish.
            void Step(string sequence, System.Func<string> state) => lines.Add($"{sequence}: {Play(sequence, 5f)}; {state()}");
            Step("SetPosition(Mira, 2, 3)", () => At(mira));
            Step("SetPosition(Mira, Well)", () => At(mira));
            Step("SetPlayerPosition(5, 6)", () => At(player));
            Step("SetPlayerPositionX(Well)", () => At(player));
            Step("LoadScene(Forest)", Scenes);
            Step("UnloadScene(Forest)", Scenes);
            Step("TeleportNPC(Mira, Forest, 8, 1)", () => $"{At(mira)}; {Scenes()}");
            Step("TeleportPlayerWithTag(Forest, ForestGate)", () => $"{At(player)}; {Scenes()}");
            // An NPC name that nothing built here carries, followed by the scene list.
            Step("TeleportNPC(Nobody, Forest, 0, 0)", Scenes);
            return lines;
        }

        public static int Scenes(string[] args, TextReader input, TextWriter output) { Lines(output, Scenes()); return 0; }
    }
}
