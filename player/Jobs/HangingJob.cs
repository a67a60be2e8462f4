// Hang on a weight-based anchor. Interacting with the anchor makes the player jump onto it; the anchor
// sinks to the pulling point of the player's weight (heavy, or light under the diet potion) and reports it; the action
// key drops the player to the landing point and the empty anchor rises back. On the Rainbow Forest weight prop the
// player (or a weight object snapped to it) hangs from its point and tells the prop's graph its weight by signal.
using System.Collections.Generic;
using System.IO;
using TalviNex.Hangable;
using UnityEngine;
using UnityEngine.InputSystem;

namespace TalviNex.Player
{
    public static class HangingJob
    {
        public const string Scene = "RainbowForest";
        /// <summary>
        /// One list is shared with BalloonJob instead of owning a separate one, so the entries
        /// written by the listeners below come back through BalloonJob.Flush after each Hang and
        /// Drop step.
        /// </summary>
        static readonly List<string> Log = BalloonJob.Log;
        /// <summary>
        /// Start loads this before Boot.Start calls Build, because Build copies it into both the
        /// weight handler and the WeightPlayer; if Build ran first, both would receive null.
        /// </summary>
        public static StatusEffectDefinition Diet;
        public static GameObject Ellie;
        public static WeightBasedHangableAnchor Anchor;

        /// <summary>
        /// Makes an empty child at local height y under parent. SetParent with worldPositionStays
        /// false keeps the position relative to parent, so At("Weight1", anchor, 8) sits 8 units
        /// above the anchor object's origin whatever the parent's world position.
        /// </summary>
        static Transform At(string name, Transform parent, float y)
        {
            var t = new GameObject(name).transform;
            t.SetParent(parent, false);
            t.localPosition = new Vector3(0, y, 0);
            return t;
        }

        public static void Build()
        {
            // The Player tag and the ObjectParent, body, collider and Animator all sit on one
            // object, which is later handed to every interact call as the interactor.
            Ellie = new GameObject("Ellie", typeof(ObjectParent), typeof(Rigidbody2D), typeof(BoxCollider2D), typeof(Animator)) { tag = "Player" };
            var effects = new GameObject("Effects").AddComponent<StatusEffectHandler>();
            effects.transform.SetParent(Ellie.transform, false);
            var hang = new GameObject("Hang").AddComponent<HangablePlayer>();
            hang.transform.SetParent(Ellie.transform, false);
            // The hangable part is a child of Ellie but is pointed at Ellie's own Animator and
            // BoxCollider2D, not at components of its own.
            Rows.Set(hang, "_animator", Ellie.GetComponent<Animator>());
            Rows.Set(hang, "_physicsCollider", Ellie.GetComponent<BoxCollider2D>());
            hang.OnLandingFinished.AddListener(() => Log.Add($"landed at {Ellie.transform.position}"));
            // The weight handler is tied to the status effect handler, the hangable part and the
            // Diet definition, so whether Diet is active on Ellie decides the weight it reports.
            var weight = Ellie.AddComponent<PlayerWeightHandlerWithDietPotion>();
            Rows.Set(weight, "_seHandler", effects);
            Rows.Set(weight, "_hangablePlayer", hang);
            Rows.Set(weight, "_dietSEDefinition", Diet);

            var anchorObject = new GameObject("Anchor");
            // One rope-end transform at height 10 serves as the anchor transform, the hanging
            // point and the object snap point, so whatever hangs there moves with the rope end.
            var rope = At("RopeEnd", anchorObject.transform, 10);
            Anchor = anchorObject.AddComponent<WeightBasedHangableAnchor>();
            Rows.Set(Anchor, "AnchorTransform", rope);
            Rows.Set(Anchor, "_hangingPointTransform", rope);
            Rows.Set(Anchor, "_landingPointTransform", At("Landing", anchorObject.transform, 0));
            Rows.Set(Anchor, "_objectSnapPoint", rope);
            // The pulling points stand at heights 10, 8 and 6. Index 0 matches the rope end's rest
            // height of 10, so any movement of the anchor goes down to 8 or 6. The listener below
            // logs the weight both as an int and as its own text form.
            Rows.Set(Anchor, "_pullingPoints", new object[] { At("Weight0", anchorObject.transform, 10), At("Weight1", anchorObject.transform, 8), At("Weight2", anchorObject.transform, 6) });
            Anchor.OnMovingComplete.AddListener(w => Log.Add($"anchor at weight {(int)w} ({w})"));
            // The interactable handler is given the anchor; Hang drives it through
            // UnityEvent_OnInteract instead of going through real interaction.
            Rows.Set(anchorObject.AddComponent<HangableAnchorInteractableHandler>(), "_anchor", Anchor);

            // The Rainbow Forest weight puzzle: a prop whose hanging point takes the player or a snapped weight object,
            // each announcing its weight to the prop's graph through the hanging signal.
            var hangSignal = ScriptableObject.CreateInstance<global::NodeCanvas.Framework.SignalDefinition>();
            // The same two signal assets go to both the WeightPlayer and the WeightObject, so one
            // pair of listeners logs the player and the rock alike.
            var releaseSignal = ScriptableObject.CreateInstance<global::NodeCanvas.Framework.SignalDefinition>();
            // The listener reads the second invoke argument as the weight and names the sender and
            // the receiver.
            hangSignal.onInvoke += (sender, receiver, global, a) => Log.Add($"{receiver.name} hears {sender.name} hang, weight {a[1]}");
            releaseSignal.onInvoke += (sender, receiver, global, a) => Log.Add($"{receiver.name} hears {sender.name} let go");
            var prop = new GameObject("WeightProp").transform;
            prop.position = new Vector3(20, 0, 0);
            // Run and the prop's bridge locate these children by their exact names, so renaming
            // any of them breaks the Find calls.
            foreach (var part in new[] { "Hang Interactable", "GrabbableObjectSnapArea", "Release Interactable", "GrabbableObjectTriggerArea" }) new GameObject(part).transform.SetParent(prop, false);
            // Only the release interactable starts hidden; Run reports the hang interactable's
            // activeSelf after Ellie hangs.
            prop.Find("Release Interactable").gameObject.SetActive(false);
            var bridge = prop.gameObject.AddComponent<TalviNex.Puzzles.RainbowForest.RainbowForestPuzzlePropFSMBridge>();
            Rows.Set(bridge, "_hangingPointTransform", At("PropHangPoint", prop, 5));
            Rows.Set(bridge, "_landingPointTransform", At("PropLanding", prop, 0));
            // The WeightPlayer type is looked up by name in Boot.Game and added through
            // AddComponent(Type), so its fields are set on the plain Component that comes back.
            var weightPlayer = new GameObject("WeightPlayer").AddComponent(Boot.Game.GetType("TalviNex.Puzzles.RainbowForest.WeightPlayer"));
            weightPlayer.transform.SetParent(Ellie.transform, false);
            Rows.Set(weightPlayer, "_dietStatusEffectDefinition", Diet);
            Rows.Set(weightPlayer, "_hangingSignal", hangSignal);
            Rows.Set(weightPlayer, "_releaseSignal", releaseSignal);
            // The rock gets a Rigidbody2D and a SpriteRenderer plus a child carrying an
            // Interactable; the WeightObject below is wired to its GrabbableObject and sprite.
            var rock = new GameObject("Rock", typeof(Rigidbody2D), typeof(SpriteRenderer));
            new GameObject("RockHandle", typeof(TalviNex.Interaction.Interactable)).transform.SetParent(rock.transform, false);
            var weightObject = rock.AddComponent(Boot.Game.GetType("TalviNex.Puzzles.RainbowForest.WeightObject"));
            Rows.Set(weightObject, "_grabbableObject", rock.AddComponent<TalviNex.Grabbing.GrabbableObject>());
            Rows.Set(weightObject, "_weightSpriteRenderer", rock.GetComponent<SpriteRenderer>());
            Rows.Set(weightObject, "_hangingSignal", hangSignal);
            Rows.Set(weightObject, "_releaseSignal", releaseSignal);
        }

        /// <summary>
        /// The order matters: the log is cleared, Diet is loaded, the scene boots and calls Build,
        /// and only then is the space-bound Action installed that Drop relies on.
        /// </summary>
        public static void Start()
        {
            Log.Clear();
            Diet = Rows.Asset<ForceSleepShieldStatusEffectDefinition>("DietPotion");
            Boot.Start(Scene, s => Build());
            var asset = ScriptableObject.CreateInstance<InputActionAsset>();
            asset.AddActionMap("Playing").AddAction("Action", InputActionType.Button, "<Keyboard>/space");
            // The new asset replaces the player's actions, and the Playing map is switched in so
            // that Action is live; two frames then run before any step.
            GameInputManager.PlayerInput.actions = asset;
            GameInputManager.SwitchCurrentActionMapWithBinding("Playing", false);
            PlayerLoopRunner.RunFrames(2);
        }

        /// <summary>The anchor's interactable raising its interact event for the player.</summary>
        public static string Hang()
        {
            // Ellie is passed as the interacting object; the five simulated seconds that follow
            // cover the jump and the anchor's move.
            Anchor.GetComponent<HangableAnchorInteractableHandler>().UnityEvent_OnInteract(Ellie, "Hang");
            PlayerLoopRunner.RunSeconds(5);
            return $"{BalloonJob.Flush()}; Ellie at {Ellie.transform.position}, hanging {Anchor.IsHanging}";
        }

        public static string Drop()
        {
            // A queued space press reaches the Action binding set up in Start and is processed
            // during the five seconds that follow.
            InputSystem.QueueKey("space");
            PlayerLoopRunner.RunSeconds(5);
            return $"{BalloonJob.Flush()}; rope end at {Anchor.AnchorTransform.position.y:0.0}, hanging {Anchor.IsHanging}";
        }

        /// <summary>
        /// Runs a hang and a drop without Diet, then the same with Diet, so the two logged anchor
        /// weights and rope heights can be compared, and then moves on to the weight prop and the
        /// rock.
        /// </summary>
        public static int Run(string[] args, TextReader input, TextWriter output)
        {
            Start();
            output.WriteLine($"hang: {Hang()}");
            output.WriteLine($"action key: {Drop()}");
            // Diet lasts 60 seconds. The next Hang and Drop use 10 seconds and the prop hang adds
            // 2, so at 12 seconds Diet is still on for the prop, as its output label says.
            Ellie.GetComponentInChildren<StatusEffectHandler>().Apply(Diet, StatusEffect.GiverType.Potion, null, 60f, null);
            output.WriteLine($"diet potion, hang: {Hang()}");
            output.WriteLine($"action key: {Drop()}");

            var bridge = GameObject.Find("WeightProp").GetComponent<TalviNex.Puzzles.RainbowForest.RainbowForestPuzzlePropFSMBridge>();
            // The prop's hang and release are called straight on its bridge with Ellie as
            // interactor, and a few simulated seconds run after each call.
            bridge.UnityEvent_OnInteract_Hang(Ellie, "Hang");
            PlayerLoopRunner.RunSeconds(2);
            output.WriteLine($"weight prop, Ellie hangs (diet potion on): {BalloonJob.Flush()}; Ellie at {Ellie.transform.position}, hang interactable shown {bridge.transform.Find("Hang Interactable").gameObject.activeSelf}");
            bridge.UnityEvent_OnInteract_Release(Ellie, "Release");
            PlayerLoopRunner.RunSeconds(3);
            output.WriteLine($"she lets go: {BalloonJob.Flush()}; Ellie at {Ellie.transform.position}");
            // The snap event receives null as its first argument and the rock's GrabbableObject.
            // The output then prints the name of the rock's parent, which is empty if the rock has
            // none.
            bridge.UnityEvent_OnSnapped(null, GameObject.Find("Rock").GetComponent<TalviNex.Grabbing.GrabbableObject>());
            PlayerLoopRunner.RunFrames(2);
            output.WriteLine($"a rock snapped to the prop: {BalloonJob.Flush()}; rock under {GameObject.Find("Rock").transform.parent?.name}");
            return 0;
        }
    }
}
