// The player's input routed to gameplay and UI by PlayerInputController: WASD moves (the movement amount
// the character reads), shift walks, space presses and releases the tool in hand, q/e turn the tool wheel, j opens the
// quest view (a UI-open notification) and, in the quest view's map, closes it again; esc is the cancel and opens the game
// menu (MenuInputController). While input is paused ("pause"/"resume") none of it reaches the game. Input lines: keys, "hold <key>"/"let <key>", "pause", "resume".
using System.Collections.Generic;
using System.IO;
using System.Linq;
using TalviNex.Input;
using UnityEngine;
using UnityEngine.InputSystem;

namespace TalviNex.Player
{
    public static class InputRoutingJob
    {
        /// <summary>
        /// Set by Setup; State and the other jobs read it, so calling State before Setup throws a
        /// NullReferenceException.
        /// </summary>
        public static PlayerInputController Controller;
        public static UIPanel Menu;
        /// <summary>
        /// Every handler wired in Setup appends a line here. Run clears the list before each input
        /// line, so a printed line shows only the notifications that one line caused.
        /// </summary>
        public static readonly List<string> Events = new List<string>();
        /// <summary>
        /// The same instance is handed to both PauseController.Pause and PauseController.Resume, so
        /// "pause" and "resume" always name one input pauser.
        /// </summary>
        static readonly PauseResumeExecuteInfo Pauser = new PauseResumeExecuteInfo("InputRoutingJob");
        /// <summary>
        /// The UIInputControlForwardingObserver events are static and outlive repeated Setup calls.
        /// The flag keeps the two handlers subscribed once; otherwise each further Setup would add
        /// another copy, and every UI open or close would be logged once per Setup.
        /// </summary>
        static bool _listening;

        public static void Setup()
        {
            // Runs first because the tool object it creates carries the controller and the menu
            // input below.
            ToolsJob.Setup();
            Events.Clear();
            // The map names built here are the strings the later switches use: "Playing" for play,
            // "UI.QuestView" for the quest view and "UI.NewInventory" for the inventory.
            var asset = ScriptableObject.CreateInstance<InputActionAsset>();
            var playing = asset.AddActionMap("Playing");
            // w/s/a/d feed up/down/left/right. By default the Input System's 2DVector composite
            // normalizes, so holding d and w reads about (0.71, 0.71) rather than (1, 1).
            playing.AddAction("Movement", InputActionType.Value).AddCompositeBinding("2DVector")
                .With("Up", "<Keyboard>/w").With("Down", "<Keyboard>/s").With("Left", "<Keyboard>/a").With("Right", "<Keyboard>/d");
            playing.AddAction("Enable Walk", InputActionType.Button, "<Keyboard>/leftShift");
            playing.AddAction("Action", InputActionType.Button, "<Keyboard>/space");
            // The 1DAxis composite reads q as -1 and e as +1. With both held, the default gives 0.
            playing.AddAction("Change Tool", InputActionType.Value).AddCompositeBinding("1DAxis").With("Negative", "<Keyboard>/q").With("Positive", "<Keyboard>/e");
            playing.AddAction("QuestToggle", InputActionType.Button, "<Keyboard>/j");
            // Cancel_ and Escape(Menu) share the escape key, so one escape press fires both
            // actions.
            playing.AddAction("Cancel_", InputActionType.Button, "<Keyboard>/escape");
            playing.AddAction("Escape(Menu)", InputActionType.Button, "<Keyboard>/escape");
            playing.AddAction("Open Inventory", InputActionType.Button, "<Keyboard>/i");
            // The quest view's map has its own j binding. While that map is current, j still
            // reaches the closing handler, even though the Playing map's j is not current.
            asset.AddActionMap("UI.QuestView").AddAction("QuestToggle", InputActionType.Button, "<Keyboard>/j");
            asset.AddActionMap("UI.NewInventory").AddAction("Close Inventory", InputActionType.Button, "<Keyboard>/i");
            GameInputManager.PlayerInput.actions = asset;
            // Playing is current when the first frame runs.
            GameInputManager.SwitchCurrentActionMapWithBinding("Playing", false);
            UIJobs.DefaultUI();
            var ellie = ToolsJob.Tools.gameObject;
            // Inactive while the components are added, so Unity delays their Awake and OnEnable
            // until the field values passed to UIJobs.Add are in place.
            ellie.SetActive(false);
            Controller = UIJobs.Add<PlayerInputController>(ellie, "_toolController", ToolsJob.Tools);
            var inventory = UIJobs.Child(ellie, "InventoryInput").AddComponent<InventoryInputController>();
            // Opening the inventory switches to its own map. The close handler subscribed below
            // switches back.
            inventory.OpenInventoryInput += () => { Events.Add("inventory opens"); GameInputManager.SwitchCurrentActionMapWithBinding("UI.NewInventory"); };
            Menu = UIJobs.Add<UIPanel>(new GameObject("GameMenu"), "_id", "Menu", "_firstSelection", UIJobs.Child(new GameObject("MenuButtons"), "Resume").AddComponent<UnityEngine.UI.Button>());
            UIJobs.Add<MenuInputController>(UIJobs.Child(ellie, "MenuInput"), "_menuUIPanel", Menu);
            // Reactivated only after the menu controller holds its panel.
            ellie.SetActive(true);
            Controller.OnPressAction += a => Events.Add($"press {a.name}");
            Controller.OnReleaseAction += a => Events.Add($"release {a.name}");
            Controller.OnTryMovement += () => Events.Add("try move");
            Controller.OnPressCancel += () => Events.Add("cancel");
            // Opening switches to UI.QuestView. Closing returns to the map that was current before
            // the switch, normally Playing.
            Controller.OnPressOpenQuestView += () => { Events.Add("quest view opens"); GameInputManager.SwitchCurrentActionMapWithBinding("UI.QuestView"); };
            Controller.OnPressCloseQuestView += () => { Events.Add("quest view closes"); GameInputManager.SwitchCurrentActionMapToPreviousActionMap(); };
            if (!_listening)
            {
                UIInputControlForwardingObserver.OnOpenInput += causer => Events.Add("UI open " + causer);
                UIInputControlForwardingObserver.OnCloseInput += causer =>
                {
                    Events.Add("UI close " + causer);
                    // Only the inventory's close restores the map here; the quest view restores
                    // its own map in its close handler above.
                    if (causer == "DefaultUI/NewInventory") GameInputManager.SwitchCurrentActionMapToPreviousActionMap();
                };
                _listening = true;
            }
            // One frame lets the reactivated components start and the map switch apply before the
            // first State is read.
            PlayerLoopRunner.RunFrames(1);
        }

        /// <summary>
        /// The map name shows which action map is current, for example "UI.QuestView" after j.
        /// </summary>
        public static string State() => $"move {Controller.MovementInputAmount}, walk {Controller.IsEnableWalk}, action {Controller.IsEnableAction}, tool {ToolsJob.Tools.CurrentToolType}, menu {(Menu.IsOpened ? "open" : "closed")}, map {GameInputManager.PlayerInput.currentActionMap.name}";

        public static void Do(string line)
        {
            // Words are split on single spaces. "hold d" gives ["hold", "d"], while a bare key
            // such as "e" falls through to QueueKey. A "hold" or "let" with no key name throws
            // IndexOutOfRangeException.
            var w = line.Split(' ');
            if (w[0] == "hold") InputSystem.PressKey(w[1]);
            else if (w[0] == "let") InputSystem.ReleaseKey(w[1]);
            else if (line == "pause") PauseController.Pause(PauseType.Input, Pauser);
            else if (line == "resume") PauseController.Resume(PauseType.Input, Pauser);
            else InputSystem.QueueKey(line);
            // One frame after every line, so the state read next reflects that input.
            PlayerLoopRunner.RunFrames(1);
        }

        public static int Run(string[] args, TextReader input, TextWriter output)
        {
            Setup();
            output.WriteLine("start: " + State());
            var text = input.ReadToEnd().Trim();
            // With empty input, a fixed script runs: it walks diagonally with shift, presses and
            // releases space, turns the wheel, opens and closes the quest view and the inventory,
            // then repeats inputs while paused, resumes and cancels.
            var lines = text.Length > 0 ? text.Split('\n') : new[] { "hold d", "hold w", "hold leftShift", "let d", "let w", "let leftShift", "hold space", "let space",
                "e", "e", "q", "j", "space", "j", "i", "w", "i", "pause", "hold d", "space", "e", "j", "esc", "resume", "let d", "esc" };
            // Trim also strips a trailing '\r' from CRLF input, and blank lines are skipped.
            foreach (var line in lines.Select(l => l.Trim()).Where(l => l.Length > 0))
            {
                Events.Clear();
                Do(line);
                output.WriteLine($"{line}: {State()}" + (Events.Count > 0 ? "; " + string.Join(", ", Events) : ""));
            }
            // Always returns 0; the outcome is only in the printed lines.
            return 0;
        }
    }
}
