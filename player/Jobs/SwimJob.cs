// A swimmer (tag "Swimmer") enters a water area and a shallow-ground patch, and sprints for a one-shot dash.
// A reef's trigger event tells its diving checker to forbid diving (no dive guide); the deep water's allows it again.
using System.IO;
using UnityEngine;
using UnityEngine.InputSystem;

namespace TalviNex.Player
{
    /// <summary>
    /// Static harness whose fields hold the objects Setup builds; Touch and Run read them, so Setup
    /// must run first, and each Run call builds a fresh set.
    /// </summary>
    public static class SwimJob
    {
        /// <summary>
        /// Touch and the UnityEvents in Run hand this swimmer's own collider to the checkers, so a
        /// null here makes both throw.
        /// </summary>
        public static Swimmer Swimmer;
        public static GameObject Water, Ground;

        public static void Setup()
        {
            // The scene callback is empty, so everything used below is created after boot.
            Boot.Start("Lake", _ => { });
            // A fresh input asset whose only map, "Playing", binds "Enable Sprint" to left shift;
            // it replaces the player input's actions before that map is made current.
            var asset = ScriptableObject.CreateInstance<InputActionAsset>();
            asset.AddActionMap("Playing").AddAction("Enable Sprint", InputActionType.Button, "<Keyboard>/leftShift");
            GameInputManager.PlayerInput.actions = asset;
            GameInputManager.SwitchCurrentActionMapWithBinding("Playing", false);
            // The player stays inactive while its parts are added, so Awake and OnEnable of the
            // Swimmer run only at SetActive(true), after "_diveKeyGuide" already points at the
            // guide.
            var player = new GameObject("Player") { tag = "Swimmer" };
            player.SetActive(false);
            player.AddComponent<CapsuleCollider2D>();
            // The guide is the player's first child, which Run reads back with
            // transform.GetChild(0).
            var guide = UIJobs.Child(player, "DiveKeyGuide");
            Swimmer = UIJobs.Add<Swimmer>(player, "_diveKeyGuide", guide);
            player.SetActive(true);
            Water = new GameObject("Water");
            Water.AddComponent<SwimmingAreaChecker>();
            Ground = new GameObject("Shallows");
            Ground.AddComponent<SwimmingAreaGroundChecker>();
        }

        /// <summary>
        /// SendMessage calls the trigger method by name on every component of the area and passes
        /// the swimmer's collider, so enter and exit happen at once without a physics step.
        /// </summary>
        public static void Touch(GameObject area, bool enter) => area.SendMessage(enter ? "OnTriggerEnter2D" : "OnTriggerExit2D", Swimmer.GetComponent<Collider2D>());

        /// <summary>
        /// The steps share one swimmer whose state carries over, so each printed line depends on
        /// every earlier step.
        /// </summary>
        public static int Run(string[] args, TextReader input, TextWriter output)
        {
            Setup();
            output.WriteLine($"on land: swimming {Swimmer.IsSwimming}");
            Touch(Water, true);
            output.WriteLine($"in water: swimming {Swimmer.IsSwimming}");
            Touch(Ground, true);
            output.WriteLine($"on shallow ground: swimming {Swimmer.IsSwimming}");
            // The ground is left before the reef event, so the next line shows water-only state
            // with diving forbidden.
            Touch(Ground, false);
            var reef = new UnityEngine.Events.UnityEvent<Collider2D>();
            // A persistent listener added at runtime makes Invoke call SetDivingDisallowed on the
            // Reef checker with the given collider, as an event wired in the editor would.
            reef.AddPersistentListener(new GameObject("Reef").AddComponent<DivingAllowedChecker>(), "SetDivingDisallowed");
            reef.Invoke(Swimmer.GetComponent<Collider2D>());
            output.WriteLine($"off the ground: swimming {Swimmer.IsSwimming}, dive guide {Swimmer.transform.GetChild(0).gameObject.activeSelf}");
            InputSystem.QueueKey("<Keyboard>/leftShift");
            // Two frames let the input system deliver the queued shift press and the swimmer's
            // update read it.
            PlayerLoopRunner.RunFrames(2);
            output.WriteLine($"sprint before the stroke ends: dash {Swimmer.DoDash}");
            // The second press comes after StartGetInputKey, so the two dash lines compare
            // sprinting with and without it.
            Swimmer.StartGetInputKey();
            InputSystem.QueueKey("<Keyboard>/leftShift");
            PlayerLoopRunner.RunFrames(2);
            // DoDash is read twice in one string, left to right, so the second value shows whether
            // the first read used the dash up.
            output.WriteLine($"sprint after the stroke: dash {Swimmer.DoDash}, again {Swimmer.DoDash}");
            // The swimmer exits the water before the deep-water event, so the last two lines show
            // the dive flag and swimming state after leaving.
            Touch(Water, false);
            var deep = new UnityEngine.Events.UnityEvent<Collider2D>();
            deep.AddPersistentListener(new GameObject("DeepWater").AddComponent<DivingAllowedChecker>(), "SetDivingAllowed");
            deep.Invoke(Swimmer.GetComponent<Collider2D>());
            output.WriteLine($"into deep water: dive allowed {Swimmer.AllowDive}");
            output.WriteLine($"left the water: swimming {Swimmer.IsSwimming}");
            return 0;
        }
    }
}
