// The fishing flow. The witch casts at the pond (input moves to "UI.Fishing"), the fish chosen by the
// zone bites after a while; hooking it starts the button-mashing game, whose success plays the catch effect, records
// the fish and puts it in her bag; a hook before the bite, or casting on dry land, fails. Falling asleep while fishing
// (the sleep's fade-out) cancels the fishing (input goes back to the previous map): the fish bites no more and the hook
// key does nothing. The hook is the fishing input's submit key (space), escape cancels; with a gamepad the bite makes
// it rumble until the hook, a cancel or a fail, and the catch rumbles strongly for half a second. The catch's result
// popup stays until the player's OK; closing it ends the fishing (the UI hides, the effect stops looping).
using System.IO;
using Opsive.UltimateInventorySystem.Core.InventoryCollections;
using TalviNex.Terrain;
using UnityEngine;
using UnityEngine.InputSystem;
using UnityEngine.Tilemaps;

namespace TalviNex.Player
{
    public static class FishingFlowJob
    {
        public static FishingFlowController Flow;
        public static Transform Target;
        public static Inventory Bag;
        static FishingFlow Waiting;
        static FishingResultEffect Effect;

        public static void Setup()
        {
            var water = Rows.Asset<TerrainTile>("WaterTile", "TerrainGUID", "water-guid");
            Resources.Unregister(TerrainSettings.ASSET_PATH);
            Resources.Register(TerrainSettings.ASSET_PATH, Rows.Asset<TerrainSettings>("TerrainSettings", "_terrainData", new object[] {
                Rows.Make<TerrainData>("Name", "Water", "GUID", water.TerrainGUID, "Tile", water, "Features", new ITerrainFeature[0]) }));
            TalviNex.Player.Setup.Prefab("PopupCanvas/PopupCanvas", go => go.AddComponent<ViewportBorder>());
            var resultPopup = TalviNex.Player.Setup.Prefab("FishingResultPopup", go =>
            {
                var ok = UIJobs.Child(go, "OK").AddComponent<SelectableUiElement>();
                var animator = go.AddComponent<Animator>();
                animator.runtimeAnimatorController = new RuntimeAnimatorController();
                UIJobs.Add<FishingResultPopup>(go, "_id", "FishingResultPopup", "_windowAnimator", animator, "_onCloseStarted", new UnityEngine.Events.UnityEvent(),
                    "_onCompletelyClosed", new UnityEngine.Events.UnityEvent(), "_fishText", UIJobs.Child(go, "Fish").AddComponent<TMPro.TextMeshProUGUI>(),
                    "_button", ok, "_firstSelection", ok);
            });
            FishingJob.Setup();
            Player.Setup.Notifications();
            var map = new GameObject("Terrain", typeof(Grid), typeof(Tilemap), typeof(TerrainMetadata)).GetComponent<TerrainMetadata>();
            for (int x = 0; x < 4; x++) map.BakedTilemap.SetTile(new Vector3Int(x, 0, 0), water);
            FishingJob.Zone.gameObject.layer = 4;
            FishingJob.Zone.transform.position = new Vector3(1, 0.25f, 0);

            var asset = ScriptableObject.CreateInstance<InputActionAsset>();
            asset.AddActionMap("Playing");
            asset.AddActionMap("UI");
            var fishing = asset.AddActionMap("UI.Fishing");
            fishing.AddAction("Submit", InputActionType.Button, "<Keyboard>/space");
            fishing.AddAction("Cancel", InputActionType.Button, "<Keyboard>/escape");
            var mashing = asset.AddActionMap("Mashing");
            var left = mashing.AddAction("Left", InputActionType.Button, "<Keyboard>/a");
            var right = mashing.AddAction("Right", InputActionType.Button, "<Keyboard>/d");
            GameInputManager.PlayerInput.actions = asset;
            GameInputManager.SwitchCurrentActionMapWithBinding("Playing", false);

            var witch = new GameObject("Witch") { tag = "Player" };
            witch.SetActive(false);
            var bag = new FixedSizeItemCollection { Name = "Bag", Purpose = ItemCollectionPurpose.Main };
            bag.SetNumberOfStacks(8);
            Bag = witch.AddComponent<Inventory>();
            Rows.Set(Bag, "m_ItemCollections", new System.Collections.Generic.List<ItemCollection> { bag });
            witch.AddComponent<Opsive.UltimateInventorySystem.Exchange.CurrencyOwner>();
            witch.AddComponent<InventoryIdentifier>();
            Target = UIJobs.Child(witch, "CastPoint").transform;
            var scanner = UIJobs.Add<TerrainScanner>(UIJobs.Child(witch, "Scanner"), "_targetTerrainTypes", new[] { water.TerrainGUID });
            // The fisher sits under the bob, whose offset from the witch says where the fishing UI goes.
            var bob = UIJobs.Child(witch, "Bob");
            bob.transform.localPosition = new Vector3(1, 0, 0);
            var fisher = UIJobs.Add<Fisher>(UIJobs.Child(bob, "Fisher"), "_targetPointTransform", Target, "_terrainScanner", scanner);

            var game = UIJobs.Child(witch, "ButtonMashing");
            var controller = UIJobs.Add<ButtonMashingController>(game, "_inputActionReferences", new[] { InputActionReference.Create(left), InputActionReference.Create(right) },
                "_mashingType", MashingType.Sequential);
            var value = UIJobs.Add<ButtonMashingValueController>(game, "_buttonMashingController", controller);
            value.PlusValue = 20; value.MinusValue = 10; value.DefaultValue = 40; value.MaxValue = 100;

            var ui = UIJobs.Child(witch, "FishingUI");
            var positions = System.Array.CreateInstance(Rows.Nested(typeof(FishingUIPositionSetter), "FishingUIPositionData"), 0);
            // The wait at the water lives under the fishing UI, so hiding the UI stops it.
            var flow = Waiting = UIJobs.Add<FishingFlow>(UIJobs.Child(ui, "Flow"), "_waitRange", new Vector2(1, 2), "_touchCountRange", new Vector2Int(1, 1), "_hookWindow", 1f);
            var effect = Effect = (FishingResultEffect)TalviNex.Player.Setup.Fill(UIJobs.Child(witch, "Effect").AddComponent<FishingResultEffect>(), 1);
            Rows.Set(effect, "_fishResultPopupBase", resultPopup.GetComponent<FishingResultPopup>());
            var mashingGame = UIJobs.Add<FishingButtonMashingController>(UIJobs.Child(witch, "Mashing"), "_buttonMashingController", controller, "_mashingActionMap", "Mashing");
            Flow = UIJobs.Add<FishingFlowController>(witch, "_fisher", fisher, "_fishingUIPositionSetter", UIJobs.Add<FishingUIPositionSetter>(ui, "_fishingUIPositionData", positions),
                "_fishingResultEffect", effect, "_fishingButtonMashingController", mashingGame, "_fishingFlow", flow,
                "_playerAnimator", witch.AddComponent<Animator>(), "_toolAnimator", UIJobs.Child(witch, "Rod").AddComponent<Animator>());
            Rows.Set(mashingGame, "_fishingFlowController", Flow);
            // The fishing UI shows from the start of fishing to its end, as the prefab's events switch it.
            Flow.FishingStartEvent += () => ui.SetActive(true);
            Flow.FishingEndEvent += () => ui.SetActive(false);
            ui.SetActive(false);
            var input = UIJobs.Add<FishingFlowInputController>(UIJobs.Child(witch, "FishingInput"), "_fishingFlow", flow, "_fishingFlowController", Flow, "_lowFrequency", 0.3f, "_highFrequency", 0.6f);
            // The prefab's events on the rumble: the bite's pulse stops on a cancel, a fail or the hook (the reel-in
            // starts); the catch rumbles strongly for half a second.
            Flow.FishingCancelEvent += input.StopRumble;
            Flow.FishingFailEvent += input.StopRumble;
            controller.MashingStartEvent += input.StopRumble;
            Flow.FishingSuccessEvent += () => input.StartStrongRumbleWithDuration(0.5f);
            witch.SetActive(true);
            PlayerLoopRunner.RunFrames(2);
        }

        static string Map() => GameInputManager.PlayerInput.currentActionMap.name;

        /// <summary>Casts at <paramref name="x"/>; returns what happened up to the bite (or the failed cast).</summary>
        public static string Cast(float x)
        {
            Target.position = new Vector3(x, 0.25f, 0);
            var result = "";
            System.Action failed = () => result = "nothing to fish here", started = () => result = "started";
            Flow.OnTryFishingFail += failed;
            Flow.OnTryFishingSuccess += started;
            Flow.TryFishing();
            var during = Map();
            PlayerLoopRunner.RunUntil(() => result.Length > 0, 300);
            Flow.OnTryFishingFail -= failed;
            Flow.OnTryFishingSuccess -= started;
            return $"cast at x {x}: map {during} while casting; " + (result != "started" ? result + $", map {Map()}" : $"fishing {Flow.IsFishing}");
        }

        public static bool WaitForBite() => PlayerLoopRunner.RunUntil(() => Waiting.CanHook, 600);

        public static string Mash(string keys)
        {
            var line = "";
            Flow.OnFishingSuccess += () => line += " success";
            Flow.OnFishingFail += () => line += " fail";
            Flow.OnFishingEnd += () => line += " end";
            foreach (var key in keys.Split(' ')) { InputSystem.QueueKey(key); PlayerLoopRunner.RunFrames(2); }
            PlayerLoopRunner.RunSeconds(3);
            return line.Trim();
        }

        static string Loop() => ((Animator)TalviNex.Player.Setup.Get(Effect, "_loopEffect")).GetCurrentAnimatorStateInfo(0).IsName("Idle") ? "reset" : "looping";

        /// <summary>Presses the result popup's OK (its selection) and prints the fishing's end.</summary>
        static string Ok()
        {
            var ends = 0;
            System.Action ended = () => ends++;
            Flow.OnFishingEnd += ended;
            StorageBoxJob.Submit(UnityEngine.EventSystems.EventSystem.current.currentSelectedGameObject);
            PlayerLoopRunner.RunSeconds(2); // the popup plays its hide before it is closed
            Flow.OnFishingEnd -= ended;
            return $"OK on the result: fishing ended {ends} time(s), fishing {Flow.IsFishing}, map {Map()}, loop effect {Loop()}";
        }

        static string Bag_() => string.Join(", ", System.Linq.Enumerable.Select(System.Linq.Enumerable.Where(Bag.MainItemCollection.GetAllItemStacks(), s => s.Amount > 0), s => $"{s.Item.name} x{s.Amount}"));

        static System.Collections.IEnumerator Asleep(System.Collections.IEnumerator fadeOut, System.Action done) { yield return fadeOut; done(); }

        public static int Run(string[] args, TextReader input, TextWriter output)
        {
            Setup();
            output.WriteLine(Cast(9));
            output.WriteLine(Cast(1));
            RepairJob.Press("space");
            PlayerLoopRunner.RunSeconds(2);
            output.WriteLine($"hooked before the bite: map {Map()}, fishing {Flow.IsFishing}, bag [{Bag_()}]");
            output.WriteLine(Cast(1));
            output.WriteLine($"bite: {WaitForBite()}");
            RepairJob.Press("space");
            output.WriteLine($"hooked: map {Map()}");
            output.WriteLine($"mashing: {Mash("a d a d a d")}; map {Map()}; bag [{Bag_()}]; result {string.Join(" | ", Program.ScreenTexts())}; fishing {Flow.IsFishing}, loop effect {Loop()}");
            output.WriteLine(Ok());
            FishingRecordDataHandler.TryGetFishRecordData(FishingJob.Carp, out var carp);
            output.WriteLine($"carp caught {carp?.TotalCatchCount ?? 0} time(s)");
            var pad = InputSystem.AddDevice<Gamepad>();
            pad.MakeCurrent();
            string Motors() => $"{pad.lowFrequencyMotorSpeed} {pad.highFrequencyMotorSpeed}";
            output.WriteLine(Cast(1));
            string rumble = null;
            Waiting.OnStartFishBiteEvent += () => rumble = Motors();
            output.WriteLine($"with a gamepad, bite: {PlayerLoopRunner.RunUntil(() => rumble != null, 600)}, rumble {rumble}");
            RepairJob.Press("escape");
            PlayerLoopRunner.RunSeconds(2);
            output.WriteLine($"escape: fishing {Flow.IsFishing}, map {Map()}, rumble {Motors()}");
            output.WriteLine(Cast(1));
            output.WriteLine($"bite: {WaitForBite()}, rumble {Motors()}");
            RepairJob.Press("space");
            output.WriteLine($"hooked: rumble {Motors()}");
            string caught = null;
            Flow.FishingSuccessEvent += () => caught = Motors();
            output.WriteLine($"mashing: {Mash("a d a d a d")}; rumble at the catch {caught}, after {Motors()}");
            output.WriteLine(Ok());
            InputSystem.RemoveDevice(pad);
            output.WriteLine(Cast(1));
            var asleep = false;
            GlobalCoroutineRunner.StartCoroutine(Asleep(SleepCoroutineEvent.Coroutine_OnBeginFadeOut.Invoke(), () => asleep = true));
            PlayerLoopRunner.RunUntil(() => asleep, 300);
            output.WriteLine($"she falls asleep (fade-out) while fishing: fishing {Flow.IsFishing}, map {Map()}");
            output.WriteLine($"asleep: bite {WaitForBite()}");
            RepairJob.Press("space");
            output.WriteLine($"asleep, space: map {Map()}, fishing {Flow.IsFishing}");
            return 0;
        }
    }
}
