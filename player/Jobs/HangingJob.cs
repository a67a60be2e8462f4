// Job 15 (016): hang on a weight-based anchor. Interacting with the anchor makes the player jump onto it; the anchor
// sinks to the pulling point of the player's weight (heavy, or light under the diet potion) and reports it; the action
// key drops the player to the landing point and the empty anchor rises back.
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
        static readonly List<string> Log = BalloonJob.Log;
        public static StatusEffectDefinition Diet;
        public static GameObject Ellie;
        public static WeightBasedHangableAnchor Anchor;

        static Transform At(string name, Transform parent, float y)
        {
            var t = new GameObject(name).transform;
            t.SetParent(parent, false);
            t.position = new Vector3(0, y, 0);
            return t;
        }

        public static void Build()
        {
            Ellie = new GameObject("Ellie", typeof(ObjectParent), typeof(Rigidbody2D), typeof(BoxCollider2D), typeof(Animator)) { tag = "Player" };
            var effects = new GameObject("Effects").AddComponent<StatusEffectHandler>();
            effects.transform.SetParent(Ellie.transform, false);
            var hang = new GameObject("Hang").AddComponent<HangablePlayer>();
            hang.transform.SetParent(Ellie.transform, false);
            Rows.Set(hang, "_animator", Ellie.GetComponent<Animator>());
            Rows.Set(hang, "_physicsCollider", Ellie.GetComponent<BoxCollider2D>());
            hang.OnLandingFinished.AddListener(() => Log.Add($"landed at {Ellie.transform.position}"));
            var weight = Ellie.AddComponent<PlayerWeightHandlerWithDietPotion>();
            Rows.Set(weight, "_seHandler", effects);
            Rows.Set(weight, "_hangablePlayer", hang);
            Rows.Set(weight, "_dietSEDefinition", Diet);

            var anchorObject = new GameObject("Anchor");
            var rope = At("RopeEnd", anchorObject.transform, 10);
            Anchor = anchorObject.AddComponent<WeightBasedHangableAnchor>();
            Rows.Set(Anchor, "AnchorTransform", rope);
            Rows.Set(Anchor, "_hangingPointTransform", rope);
            Rows.Set(Anchor, "_landingPointTransform", At("Landing", anchorObject.transform, 0));
            Rows.Set(Anchor, "_objectSnapPoint", rope);
            Rows.Set(Anchor, "_pullingPoints", new object[] { At("Weight0", anchorObject.transform, 10), At("Weight1", anchorObject.transform, 8), At("Weight2", anchorObject.transform, 6) });
            Anchor.OnMovingComplete.AddListener(w => Log.Add($"anchor at weight {(int)w} ({w})"));
            Rows.Set(anchorObject.AddComponent<HangableAnchorInteractableHandler>(), "_anchor", Anchor);
        }

        public static void Start()
        {
            Log.Clear();
            Diet = Rows.Asset<ForceSleepShieldStatusEffectDefinition>("DietPotion");
            Boot.Start(Scene, s => Build());
            var asset = ScriptableObject.CreateInstance<InputActionAsset>();
            asset.AddActionMap("Playing").AddAction("Action", InputActionType.Button, "<Keyboard>/space");
            GameInputManager.PlayerInput.actions = asset;
            GameInputManager.SwitchCurrentActionMapWithBinding("Playing", false);
            PlayerLoopRunner.RunFrames(2);
        }

        /// <summary>The anchor's interactable raising its interact event for the player.</summary>
        public static string Hang()
        {
            Anchor.GetComponent<HangableAnchorInteractableHandler>().UnityEvent_OnInteract(Ellie, "Hang");
            PlayerLoopRunner.RunSeconds(5);
            return $"{BalloonJob.Flush()}; Ellie at {Ellie.transform.position}, hanging {Anchor.IsHanging}";
        }

        public static string Drop()
        {
            InputSystem.QueueKey("space");
            PlayerLoopRunner.RunSeconds(5);
            return $"{BalloonJob.Flush()}; rope end at {Anchor.AnchorTransform.position.y:0.0}, hanging {Anchor.IsHanging}";
        }

        public static int Run(string[] args, TextReader input, TextWriter output)
        {
            Start();
            output.WriteLine($"hang: {Hang()}");
            output.WriteLine($"action key: {Drop()}");
            Ellie.GetComponentInChildren<StatusEffectHandler>().Apply(Diet, StatusEffect.GiverType.Potion, null, 60f, null);
            output.WriteLine($"diet potion, hang: {Hang()}");
            output.WriteLine($"action key: {Drop()}");
            return 0;
        }
    }
}
