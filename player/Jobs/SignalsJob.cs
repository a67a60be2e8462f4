// The Star Sea Cave signal puzzle. A button lit by a mana flame sinks under the weight standing on it
// (a bulk-up potion makes the player count twice) and, pressed to its threshold, sends its coloured signal down its
// cable; the hub lights when both cables carry a signal, the gate behind it opens, and the puzzle manager, its gates
// all open, clears the buttons, cables and the balance weight away; the hall's barrier wall fades out over 3 s, blocking until it is gone.
// Flames, the open gate and the solved puzzle are saved with the scene.
using System.Collections.Generic;
using System.IO;
using System.Linq;
using TalviNex.Core.ContentDatabase.Puzzle;
using TalviNex.Core.EventTriggerArea;
using TalviNex.Puzzles.StarSeaCave;
using UnityEngine;
using UnityEngine.Events;

namespace TalviNex.Player
{
    /// <summary>
    /// Drives the puzzle by calling its scene start and physics callbacks directly, then prints the
    /// state after each step. Later code looks scene objects up by name, so the names given in
    /// Build and Button must match the strings used in StepOn, StepOff, Flame, Lit, State and
    /// Barrier.
    /// </summary>
    public static class SignalsJob
    {
        public const string Scene = "StarSeaCaveHall";
        /// <summary>
        /// This is the same list object as BalloonJob.Log, so the entries added by the listeners in
        /// Build are returned by the BalloonJob.Flush calls in State, Barrier and Run.
        /// </summary>
        static readonly List<string> Log = BalloonJob.Log;
        /// <summary>
        /// Start assigns this before the scene is built, because Button copies it into each
        /// button's _bulkUpStatusEffectDefinition at build time.
        /// </summary>
        public static StatusEffectDefinition BulkUp;

        static T Add<T>(string name, Transform parent, params object[] fields) where T : Component => BalloonJob.Add<T>(name, parent, fields);

        /// <summary>
        /// Builds one button from three separate objects: a platform one unit above position, a
        /// ground trigger at position, and a flame snapper left at the root's local origin. Its
        /// saver goes into savables, which Build hands to the AutoSaveApplier at the end.
        /// </summary>
        public static SignalButton Button(string name, Transform root, Vector3 position, SignalType signal, int threshold, List<Object> savables)
        {
            var platform = new GameObject(name + "Platform", typeof(Rigidbody2D), typeof(BoxCollider2D));
            platform.transform.SetParent(root, false);
            // For example, ButtonBlue at (0,0,0) gets its platform at y 1.0. State prints this y
            // for each button.
            platform.transform.position = position + new Vector3(0, 1, 0);
            var ground = new GameObject(name + "Ground", typeof(BoxCollider2D));
            ground.transform.SetParent(root, false);
            ground.transform.position = position;
            var snapper = new GameObject(name + "FlameSnapper", typeof(BoxCollider2D));
            snapper.transform.SetParent(root, false);
            var button = Add<SignalButton>(name, root, "_signalType", signal, "_thresholdWeight", threshold, "_groundTrigger", ground.GetComponent<Collider2D>(),
                "_platformTrigger", platform.GetComponent<Collider2D>(), "_movingPlatformArea", platform.AddComponent<MovingPlatformArea>(),
                "_manaFlamePartSnapper", snapper.AddComponent<TalviNex.Grabbing.GrabbableObjectSnapper>(), "_bulkUpStatusEffectDefinition", BulkUp);
            var saver = button.gameObject.AddComponent<SignalButtonSaver>();
            Rows.Set(saver, "_signalButton", button);
            savables.Add(saver);
            return button;
        }

        /// <summary>
        /// Each piece is created before the piece that lists it: buttons, then the cables that take
        /// the buttons, the hub that takes the cables, the gate that takes the hub, and last the
        /// manager that takes the gate and the Leftovers group.
        /// </summary>
        public static void Build()
        {
            var ellie = new GameObject("Ellie", typeof(Rigidbody2D), typeof(BoxCollider2D), typeof(ObjectParent)) { tag = "Player" };
            new GameObject("Effects", typeof(StatusEffectHandler)).transform.SetParent(ellie.transform, false);
            // The rock is tagged WeightObject and placed at x -5, away from the buttons. StepOn
            // only reports a trigger and moves no bodies, so this position does not matter for the
            // puzzle.
            new GameObject("Rock", typeof(Rigidbody2D), typeof(BoxCollider2D)) { tag = "WeightObject" }.transform.position = new Vector3(-5, 0, 0);
            var root = new GameObject("SignalPuzzle").transform;
            var savables = new List<Object>();
            // The thresholds differ: blue takes weight 1 and yellow takes 2.
            var blue = Button("ButtonBlue", root, new Vector3(0, 0, 0), SignalType.Blue, 1, savables);
            var yellow = Button("ButtonYellow", root, new Vector3(6, 0, 0), SignalType.Yellow, 2, savables);
            var cableBlue = Add<SignalCable>("CableBlue", root, "_signalTransmitters", new[] { blue });
            var cableYellow = Add<SignalCable>("CableYellow", root, "_signalTransmitters", new[] { yellow });
            var hub = Add<SignalHub>("Hub", root, "_signalTransmitters", new SignalTransmitterBase[] { cableBlue, cableYellow });
            // The gate's obstacle collider is created as a free object, and the next statement
            // re-parents it under the gate's _witchBarrier transform.
            var gate = BalloonJob.Add<SignalGate>("HallGate", root, 2, "_signalTransmitters", new[] { hub }, "_obstacleCollider", new GameObject("HallGateBlock").AddComponent<BoxCollider2D>());
            ((Component)Setup.Get(gate, "_obstacleCollider")).transform.SetParent(((Component)Setup.Get(gate, "_witchBarrier")).transform, false);
            var gateSaver = gate.gameObject.AddComponent<SignalGateSaver>();
            Rows.Set(gateSaver, "_signalGate", gate);
            savables.Add(gateSaver);
            // The balance weight gets an Interactable, a GrabbableObject and one SpriteRenderer.
            // Run reads its alpha from that SpriteRenderer.
            var weight = new GameObject("BalanceWeight", typeof(Rigidbody2D), typeof(TalviNex.Interaction.Interactable));
            weight.transform.SetParent(root, false);
            var balance = weight.AddComponent<SignalButtonBalanceWeight>();
            Rows.Set(balance, "_grabbableObject", weight.AddComponent<TalviNex.Grabbing.GrabbableObject>());
            Rows.Set(balance, "_spriteRenderers", new[] { weight.AddComponent<SpriteRenderer>() });
            Setup.Fill(balance, 1);
            // This group lists both buttons, both cables, the hub and the balance weight.
            var group = Add<DisappearGroup>("Leftovers", root, "_signalButtons", new[] { blue, yellow }, "_signalCables", new[] { cableBlue, cableYellow }, "_signalHubs", new[] { hub }, "_signalButtonBalanceWeights", new[] { balance });
            var manager = Add<SignalPuzzleManager>("SignalPuzzleManager", root, "_connectedSignalGates", new[] { gate }, "_disappearGroup", group);
            savables.Add(manager);
            ((UnityEvent<SignalGate>)Setup.Get(gate, "_onOpenCompleted")).AddListener(g => Log.Add("gate opened"));
            ((UnityEvent<SignalPuzzleManager>)Setup.Get(manager, "_onPuzzleSolved")).AddListener(m => Log.Add("puzzle solved"));
            ((UnityEvent<SignalPuzzleManager>)Setup.Get(manager, "_onLoadSolvedPuzzle")).AddListener(m => Log.Add("loaded solved"));
            // There are four savables: the two button savers, the gate saver and the manager.
            // Run's re-entry checks the gate and the blue button's flame against what these hold.
            Rows.Set(root.gameObject.AddComponent<AutoSaveApplier>(), "_savables", savables.ToArray());
            // Nothing links the barrier wall to the gate or the manager, so Run opens it directly
            // with Open.
            var wall = Add<BarrierWall>("HallBarrier", root, "_collider2Ds", new Collider2D[] { new GameObject("HallBarrierBlock").AddComponent<BoxCollider2D>() });
            ((UnityEvent)Setup.Get(wall, "_onOpenCompleted")).AddListener(() => Log.Add("barrier opened"));
        }

        /// <summary>
        /// Reports the barrier at one moment: the flushed log, the witch barrier's Height to two
        /// decimals, and whether the wall's first collider is still enabled.
        /// </summary>
        static string Barrier()
        {
            var wall = GameObject.Find("HallBarrier").GetComponent<BarrierWall>();
            return $"{BalloonJob.Flush()}; height {((TalviNex.EntityEnvironmentVFX.EnvironmentVFXController_WitchBarrier)Setup.Get(wall, "_witchBarrier")).Height:0.00}, " +
                $"blocking {((Collider2D[])Setup.Get(wall, "_collider2Ds"))[0].enabled}";
        }

        /// <summary>
        /// Runs in this order: BalloonJob state is made fresh, then the bulk-up asset is loaded,
        /// then the scene is booted with Build, then two frames are run before the first step.
        /// </summary>
        public static void Start()
        {
            BalloonJob.Fresh();
            BulkUp = Rows.Asset<ForceSleepShieldStatusEffectDefinition>("BulkUpPotion");
            Boot.Start(Scene, s => Build());
            PlayerLoopRunner.RunFrames(2);
        }

        /// <summary>What the physics engine reports when a body lands on a button's ground trigger.</summary>
        public static void StepOn(string body, string button)
        {
            // Sends OnTriggerEnter2D straight to the ground object with the body's collider,
            // instead of simulating physics. It then runs two seconds before returning.
            GameObject.Find(button + "Ground").SendMessage("OnTriggerEnter2D", GameObject.Find(body).GetComponent<Collider2D>());
            PlayerLoopRunner.RunSeconds(2);
        }

        public static void StepOff(string body, string button)
        {
            // Leaving a button is reported through the platform's MovingPlatformArea.Detach, not
            // through a trigger-exit message.
            GameObject.Find(button + "Platform").GetComponent<MovingPlatformArea>().Detach(GameObject.Find(body).GetComponent<Collider2D>());
            PlayerLoopRunner.RunSeconds(2);
        }

        public static void Flame(string button)
        {
            // Snaps a flame into this button's own _manaFlamePartSnapper, then runs one second.
            BalloonJob.Snap((TalviNex.Grabbing.GrabbableObjectSnapper)Setup.Get(GameObject.Find(button).GetComponent<SignalButton>(), "_manaFlamePartSnapper"));
            PlayerLoopRunner.RunSeconds(1);
        }

        /// <summary>
        /// Reads the Animator's HasSignalOn flag. A missing object or Animator gives "off", because
        /// the null-conditional comparison with true is then false.
        /// </summary>
        static string Lit(string name) => GameObject.Find(name)?.GetComponentInChildren<Animator>()?.GetBool("HasSignalOn") == true ? "on" : "off";

        public static string State() =>
            $"{BalloonJob.Flush()}; platforms at {GameObject.Find("ButtonBluePlatform").transform.position.y:0.0}/{GameObject.Find("ButtonYellowPlatform").transform.position.y:0.0}, " +
            $"cables {Lit("CableBlue")}/{Lit("CableYellow")}, hub {Lit("Hub")}, gate {(GameObject.Find("HallGate").GetComponent<SignalGate>().IsCompleted ? "open" : "closed")}";

        /// <summary>
        /// Each printed step builds on the one before it, so the order matters: weight on an unlit
        /// button, lighting it, the yellow button under one body, the potion, the barrier at two
        /// times, and re-entry.
        /// </summary>
        public static int Run(string[] args, TextReader input, TextWriter output)
        {
            Start();
            // The rock goes on before the flame, so the first line shows the blue button weighted
            // but unlit.
            StepOn("Rock", "ButtonBlue");
            output.WriteLine($"rock on the unlit blue button: {State()}");
            Flame("ButtonBlue");
            output.WriteLine($"flame in the blue button: {State()}");
            Flame("ButtonYellow");
            StepOn("Ellie", "ButtonYellow");
            output.WriteLine($"Ellie on the lit yellow button (needs 2): {State()}");
            // Applies bulk-up to Ellie for 60 seconds with a Potion giver type, then runs six
            // seconds before the state is read.
            GameObject.Find("Ellie").GetComponentInChildren<StatusEffectHandler>().Apply(BulkUp, StatusEffect.GiverType.Potion, null, 60f, null);
            PlayerLoopRunner.RunSeconds(6);
            // Prints "gone" if the BalanceWeight object can no longer be found.
            output.WriteLine($"bulk-up potion: {State()}; balance weight alpha {GameObject.Find("BalanceWeight")?.GetComponent<SpriteRenderer>().color.a.ToString() ?? "gone"}");
            GameObject.Find("HallBarrier").GetComponent<BarrierWall>().Open();
            // The first reading comes 1.5 s after Open. The next statement adds 2 s, so the second
            // reading comes at 3.5 s.
            PlayerLoopRunner.RunSeconds(1.5f);
            output.WriteLine($"the hall barrier opening, 1.5 s: {Barrier()}");
            PlayerLoopRunner.RunSeconds(2);
            output.WriteLine($"3.5 s: {Barrier()}; balance weight {(GameObject.Find("BalanceWeight") ? "there" : "gone")}");
            // Re-enters the scene, then reads the gate and the blue button's HasManaFlame from the
            // reloaded objects.
            BalloonJob.Reenter(Scene);
            output.WriteLine($"re-entered: {BalloonJob.Flush()}; gate {(GameObject.Find("HallGate").GetComponent<SignalGate>().IsCompleted ? "open" : "closed")}, " +
                $"blue button lit {GameObject.Find("ButtonBlue").GetComponent<SignalButton>().HasManaFlame}");
            return 0;
        }
    }
}
