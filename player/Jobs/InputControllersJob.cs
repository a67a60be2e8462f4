// The per-screen input controllers that the inputrouting job does not run. The vehicle input controller
// mounts the equipped broomstick with the ride key only while the HUD's submit prompt shows, reports the start of the
// movement input once, and gets off with the get-off key only when the broom is slow enough; none of it while input is
// paused; the broom's effects follow the flight (move, boost) once its animation unblocks them, and the vehicle HUD shows
// the equipped broom's durability gauge (its colour by quarter) and the can't-mount icon while riding. The encyclopedia input controller, bound while the book is open, toggles the recipe output with t unless the
// press only skips the book's playing animation, and opens the remote page with r where the category has one. An NPC's
// interaction marker is taken by a villager's schedule action for its 30 game minutes, and the interacting-for-NPC
// condition reads it. (The manufacture input controller's start and cancel keys run in the manufactureui job.)
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Opsive.UltimateInventorySystem.Core;
using Opsive.UltimateInventorySystem.Core.AttributeSystem;
using Opsive.UltimateInventorySystem.Core.DataStructures;
using TalviNex.Input;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.InputSystem;

namespace TalviNex.Player
{
    public static class InputControllersJob
    {
        public static VehicleDriver Driver;
        public static int MovementStarts;
        static readonly PauseResumeExecuteInfo Pauser = new PauseResumeExecuteInfo("InputControllersJob");

        // The broomstick set-up of the maprepair job, an equipped broom, the player's input controller (its movement
        // amount steers the broom) and the vehicle input controller with the ride (b), get-off (g) and WASD movement keys.
        public static void VehicleSetup()
        {
            MapRepairJob.Setup();
            CameraJob.Rig();
            var actions = GameInputManager.PlayerInput.actions;
            actions.FindActionMap("Playing").AddAction("Ride Broomstick", InputActionType.Button, "<Keyboard>/b");
            var riding = actions.FindActionMap("Playing.Broomstick");
            riding.AddAction("Get Off Broomstick", InputActionType.Button, "<Keyboard>/g");
            riding.AddAction("Movement", InputActionType.Value).AddCompositeBinding("2DVector")
                .With("Up", "<Keyboard>/w").With("Down", "<Keyboard>/s").With("Left", "<Keyboard>/a").With("Right", "<Keyboard>/d");
            GameInputManager.SwitchCurrentActionMapWithBinding("Playing", false);
            var bag = InventoryUtility.PlayerInventory;
            var player = bag.gameObject;
            player.AddComponent<PlayerInputController>();
            player.AddComponent<Animator>();
            // The HUD's broom panel (hidden until a broom is equipped): icons, the durability gauge and its four colours.
            var hud = new GameObject("VehicleHUD");
            hud.SetActive(false);
            var panel = UIJobs.Child(hud, "Panel");
            var gaugeObject = UIJobs.Child(panel, "Gauge");
            gaugeObject.AddComponent<RectTransform>();
            var gauge = gaugeObject.AddComponent<UnityEngine.UI.Image>();
            gauge.rectTransform.sizeDelta = new Vector2(300, 20);
            UIJobs.Add<VehicleHUD>(hud, "_hudObject", panel, "_vehicleActiveIcon", UIJobs.Child(panel, "Icon").AddComponent<UnityEngine.UI.Image>(),
                "_vehicleDeactiveIcon", UIJobs.Child(panel, "IconOff").AddComponent<UnityEngine.UI.Image>(), "_vehicleCategoryIcon", UIJobs.Child(panel, "Category").AddComponent<UnityEngine.UI.Image>(),
                "_durabilityGauge", gauge, "_partitionPrefab", TalviNex.Player.Setup.Prefab("UI/GaugePartition", go => go.AddComponent<RectTransform>()),
                "_gaugeColorsByDurabilityAmount", new[] { Color.red, new Color(1, 0.5f, 0), Color.yellow, Color.green });
            hud.SetActive(true);
            InventoryUtility.AddItem(bag, new ItemInfo(InventorySystemManager.Factory.CreateItem(EquipJob.Broom, new AttributeBase[] { new Attribute<float>("Durability", 10f) }), 1));
            MapRepairJob.Equipment.TryEquip(bag.MainItemCollection.GetAllItemStacks().First(s => s.Item != null && s.Item.ItemDefinition == EquipJob.Broom).ItemInfo);
            Driver = player.GetComponent<VehicleDriver>();
            // The broom's effects and wind animator, which the maprepair job's broom leaves empty.
            var visual = Driver.VehicleController.GetComponent<BroomstickVisual>();
            TalviNex.Player.Setup.Fill(visual, 1);
            visual.MountFxPrefab = TalviNex.Player.Setup.Prefab("FX/BroomMount", go => { });
            // The broom's speeds (faster than the broomstick job's, so that it can fly too fast to get off).
            var profile = TalviNex.Player.Setup.Get(Driver.VehicleController.Vehicle, "_customStatProfile");
            foreach (var (field, value) in new[] { ("MoveSpeed", 6f), ("BoostSpeed", 10f), ("DepartureAccelTime", 0.2f), ("BrakeDrag", 5f), ("Drag", 0.2f) })
                Rows.Set(profile, field, value);
            MovementStarts = 0;
            var start = new UnityEvent();
            start.AddListener(() => MovementStarts++);
            UIJobs.Add<VehicleInputController>(new GameObject("VehicleInput"), "_driver", Driver, "_onMovementStart", start);
            PlayerLoopRunner.RunFrames(1);
        }

        static string Fx(ParticleSystem fx) => fx.emission.enabled ? "on" : "off";

        /// <summary>The broom's effects (move, boost, breakdown emission) and the HUD's gauge and mount icon.</summary>
        public static string Broom()
        {
            var effector = Driver.VehicleController.GetComponent<BroomstickVisual>().Effector;
            var hud = Object.FindObjectOfType<VehicleHUD>();
            var gauge = hud.transform.Find("Panel/Gauge").GetComponent<UnityEngine.UI.Image>();
            return $"effects move {Fx(effector.MoveEffector)}, boost {Fx(effector.BoostEffector)}, breakdown {Fx(effector.BreakDownEffector)}; " +
                $"HUD shown {hud.transform.Find("Panel").gameObject.activeSelf}, gauge {gauge.fillAmount:0.00} {(gauge.color == Color.green ? "green" : gauge.color == Color.yellow ? "yellow" : gauge.color == Color.red ? "red" : "orange")}, " +
                $"can't-mount icon {hud.transform.Find("Panel/IconOff").GetComponent<UnityEngine.UI.Image>().enabled}";
        }

        public static string Vehicle() => $"mounted {Driver.IsMounted}, map {GameInputManager.PlayerInput.currentActionMap.name}, " +
            $"speed {Driver.VehicleController.Velocity.magnitude:0.0}, movement starts {MovementStarts}";

        public static List<string> RunVehicle()
        {
            VehicleSetup();
            var lines = new List<string>();
            void Step(string what) => lines.Add($"{what}: {Vehicle()}");
            HUDVisibilityController.Hide(HUDType.Submit);
            RepairJob.Press("b");
            Step("ride key, submit prompt hidden");
            HUDVisibilityController.Show(HUDType.Submit);
            PauseController.Pause(PauseType.Input, Pauser);
            RepairJob.Press("b");
            Step("ride key, input paused");
            PauseController.Resume(PauseType.Input, Pauser);
            RepairJob.Press("b");
            Step("ride key");
            InputSystem.PressKey("d");
            PlayerLoopRunner.RunSeconds(0.5f);
            InputSystem.PressKey("w");
            PlayerLoopRunner.RunSeconds(0.5f);
            Step("hold d, then w as well, 1 s");
            RepairJob.Press("g");
            Step("get-off key while flying");
            InputSystem.ReleaseKey("d");
            InputSystem.ReleaseKey("w");
            PlayerLoopRunner.RunSeconds(2f);
            Step("let go, 2 s");
            RepairJob.Press("g");
            Step("get-off key");
            return lines;
        }

        /// <summary>The broom's effects and HUD through a flight: equipped, mounted (effects blocked until the broom's animation
        /// event unblocks them), flying, boosting until it breaks, letting go.</summary>
        public static List<string> RunBroom()
        {
            VehicleSetup();
            var lines = new List<string> { $"equipped: {Broom()}" };
            RepairJob.Press("b");
            InputSystem.PressKey("d");
            PlayerLoopRunner.RunSeconds(0.5f);
            lines.Add($"ride, hold d 0.5 s: {Broom()}");
            Driver.VehicleController.GetComponent<BroomstickVisual>().Effector.UnblockEffectors();
            PlayerLoopRunner.RunFrames(2);
            lines.Add($"effects unblocked (the broom's animation event): {Broom()}");
            InputSystem.PressKey("leftShift");
            PlayerLoopRunner.RunFrames(3);
            lines.Add($"boost (shift) 3 frames: {Broom()}");
            PlayerLoopRunner.RunSeconds(1f);
            lines.Add($"boost 1 s: {Broom()}");
            InputSystem.ReleaseKey("leftShift");
            InputSystem.ReleaseKey("d");
            PlayerLoopRunner.RunSeconds(1f);
            lines.Add($"let go 1 s: {Broom()}");
            return lines;
        }

        public static EncyclopediaUI Book;
        public static int Toggles;
        static readonly System.Action CountToggle = () => Toggles++;

        // The encyclopedia book job's book as a page of the default UI (opened by id) with its remote page, its input map with
        // the toggle (t) and remote page (r) keys, and the encyclopedia input controller bound while the book is open (the scene's
        // listeners on the book's open and close events).
        public static void EncyclopediaSetup()
        {
            EncyclopediaBookJob.Setup();
            Object.DestroyImmediate(EncyclopediaBookJob.Book.gameObject);
            var asset = ScriptableObject.CreateInstance<InputActionAsset>();
            asset.AddActionMap("Playing");
            var map = asset.AddActionMap("UI.Encyclopedia");
            map.AddAction("ToggleRecipeOutput", InputActionType.Button, "<Keyboard>/t");
            map.AddAction("Open RemotePage", InputActionType.Button, "<Keyboard>/r");
            var remote = asset.AddActionMap("UI.EncyclopediaRemotePage");
            GameInputManager.PlayerInput.actions = asset;
            GameInputManager.SwitchCurrentActionMapWithBinding("Playing", false);
            var page = TalviNex.Player.Setup.Prefab("UI/EncyclopediaBook", go => EncyclopediaBookJob.RemotePage(EncyclopediaBookJob.Build(go), remote));
            var root = new GameObject("DefaultUI");
            root.SetActive(false);
            UIJobs.Add<RootUI>(root, "_id", "DefaultUI", "_uiTemplates", new[] { Rows.Make(Rows.Nested(typeof(RootUI), "UITemplate"), "Id", "Encyclopedia", "Prefab", page) });
            root.SetActive(true);
            Book = UIManager.GetRootUI("DefaultUI").GetUIController<EncyclopediaUI>();
            var controller = new GameObject("EncyclopediaInput").AddComponent<EncyclopediaInputController>();
            Book.OnOpen += controller.BindInputAction;
            Book.OnClose += controller.UnbindInputAction;
            Toggles = 0;
            Opsive.Shared.Events.EventHandler.UnregisterEvent("EncyclopediaToggleRecipeOutput", CountToggle);
            Opsive.Shared.Events.EventHandler.RegisterEvent("EncyclopediaToggleRecipeOutput", CountToggle);
            PlayerLoopRunner.RunFrames(2);
        }

        static string RemotePage() => Book.GetComponentInChildren<TalviNex.UI.Encyclopedia.Views.RemotePage_PageUIView>(true).IsOpened ? "open" : "closed";

        public static string Encyclopedia() => $"book {(Book.IsOpened ? "open" : "closed")}, animation {(Book.ActionPlayer.IsPlaying ? "playing" : "done")}, " +
            $"toggles {Toggles}, remote page {RemotePage()}";

        public static List<string> RunEncyclopedia()
        {
            EncyclopediaSetup();
            var lines = new List<string>();
            void Step(string what) => lines.Add($"{what}: {Encyclopedia()}");
            RepairJob.Press("t");
            Step("t, book closed");
            TalviNex.Encyclopedia.UnlockOrCountUp("Slime");
            UIManager.GetRootUI("DefaultUI").Open("Encyclopedia");
            GameInputManager.SwitchCurrentActionMapWithBinding("UI.Encyclopedia");
            PlayerLoopRunner.RunFrames(2);
            Step("slime unlocked, book opened");
            RepairJob.Press("t");
            Step("t");
            RepairJob.Press("t");
            Step("t");
            RepairJob.Press("r");
            PlayerLoopRunner.RunSeconds(1);
            Step("r");
            UIManager.GetRootUI("DefaultUI").Close();
            GameInputManager.SwitchCurrentActionMapWithBinding("UI.Encyclopedia");
            RepairJob.Press("t");
            Step("book closed, t");
            UIManager.GetRootUI("DefaultUI").Open("Encyclopedia");
            PlayerLoopRunner.RunFrames(2);
            RepairJob.Press("t");
            Step("reopened (nothing new to animate), t");
            UIManager.GetRootUI("DefaultUI").Close();
            Opsive.Shared.Events.EventHandler.UnregisterEvent("EncyclopediaToggleRecipeOutput", CountToggle);
            return lines;
        }

        public static List<string> RunMarker(bool stopWhileWaiting = false)
        {
            Boot.Start(null, null);
            var events = new List<string>();
            var baker = new GameObject("Baker");
            var marker = baker.AddComponent<NPCInteractionMarker>();
            marker.OnStartInteract.AddListener(() => events.Add("start with " + marker.Interactor.name));
            marker.OnFinishInteract.AddListener(() => events.Add("finish"));
            var signal = ScriptableObject.CreateInstance<global::NodeCanvas.Framework.SignalDefinition>();
            var villager = new GameObject("Mira");
            var owner = Graphs.Start(villager, new object[] { "Baker", baker },
                new TalviNex.NodeCanvas.ScheduleAction { GameObjectToInteract = Graphs.Var<GameObject>("Baker"), MinutesToGo = 30, ActionStartSignal = signal }, null);
            var check = new IsInteractingForNPC { GameObjectToCheck = Graphs.Var<GameObject>("Baker") };
            var lines = new List<string>();
            void Step(string what)
            {
                lines.Add($"{what}: baker interacting {marker.IsInteracting}, condition {check.CheckOnce(villager.transform, owner.blackboard)}, events [{string.Join(", ", events)}]");
                events.Clear();
            }
            PlayerLoopRunner.RunFrames(1);
            Step("schedule started");
            if (stopWhileWaiting)
            {
                owner.StopBehaviour();
                Step("graph stopped");
                return lines;
            }
            PlayerLoopRunner.RunSeconds(31);
            Step("31 s (game minutes) later");
            return lines;
        }

        public static int Run(string[] args, TextReader input, TextWriter output)
        {
            foreach (var line in RunMarker()) output.WriteLine(line);
            foreach (var line in RunVehicle()) output.WriteLine(line);
            foreach (var line in RunBroom()) output.WriteLine(line);
            foreach (var line in RunEncyclopedia()) output.WriteLine(line);
            return 0;
        }
    }
}
