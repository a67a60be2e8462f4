// Input tasks on the player's input routing: a graph reads the movement amount while D is held and waits for
// the stick to rest; blocking leaves only the excepted action working (BlockInputAction: the tool's Action;
// UnblockAndBlockInputAction: Movement), UnblockInputAction frees them all; a condition waits for the Playing map while
// the quest view's map is current.
using System.IO;
using System.Linq;
using TalviNex.NodeCanvas;
using UnityEngine;
using UnityEngine.InputSystem;
using static TalviNex.Player.Graphs;

namespace TalviNex.Player
{
    public static class InputTasksJob
    {
        /// <summary>
        /// The tool object that carries PlayerInputController; every graph in Run is started on it.
        /// </summary>
        public static GameObject Ellie;

        public static void Setup()
        {
            // Reuses the routing job's setup, so the Playing map and its actions exist before any
            // reference is made.
            InputRoutingJob.Setup();
            Ellie = InputRoutingJob.Controller.gameObject;
        }

        /// <summary>
        /// Looks the action up in the Playing map each call and wraps it in a reference, the form
        /// the blocking tasks take.
        /// </summary>
        static InputActionReference Ref(string action) => InputActionReference.Create(GameInputManager.PlayerInput.actions.FindActionMap("Playing").FindAction(action));

        /// <summary>
        /// Lists the names of the Playing map's enabled actions in map order, which shows what a
        /// block left working.
        /// </summary>
        public static string Enabled() => string.Join(", ", GameInputManager.PlayerInput.actions.FindActionMap("Playing").actions.Where(a => a.enabled).Select(a => a.name));

        /// <summary>
        /// A running owner reports the state it waits in; one that stopped reports "done".
        /// </summary>
        static string Graph(global::NodeCanvas.StateMachines.FSMOwner owner) => owner.isRunning ? "waits in " + owner.currentRootStateName : "done";

        public static int Run(string[] args, TextReader input, TextWriter output)
        {
            Setup();
            // D is already held when the graph starts, so its first read is a nonzero amount.
            InputRoutingJob.Do("hold d");
            // The read amount is saved into the blackboard variable Move, seeded with
            // Vector2.zero. The check for a zero amount then keeps the graph waiting while D is
            // held.
            var reader = Start(Ellie, new object[] { "Move", Vector2.zero }, new GetMovementInputAmount { SaveAs = Var<Vector2>("Move") },
                new CheckMovementInputAmount { Value = Vector2.zero }, null);
            // Two frames: one to read the amount, one to evaluate the check.
            PlayerLoopRunner.RunFrames(2);
            output.WriteLine($"holding D: read {reader.Get<Vector2>("Move")}, graph {Graph(reader)}");
            InputRoutingJob.Do("let d");
            PlayerLoopRunner.RunFrames(2);
            output.WriteLine($"released: graph {Graph(reader)}");
            // Clears the events, holds D and space together and records the movement amount and
            // events while they are held. It then releases both, so the next call starts from
            // rest.
            string Try()
            {
                InputRoutingJob.Events.Clear();
                InputRoutingJob.Do("hold d");
                InputRoutingJob.Do("hold space");
                var state = $"move {InputRoutingJob.Controller.MovementInputAmount}, events [{string.Join(", ", InputRoutingJob.Events)}]";
                InputRoutingJob.Do("let d");
                InputRoutingJob.Do("let space");
                return state;
            }
            Start(Ellie, new object[0], Fsm(new BlockInputAction { BlockingInputActions = new[] { Ref("Action") } }));
            output.WriteLine($"blocked but Action: enabled [{Enabled()}]; D and space: {Try()}");
            Start(Ellie, new object[0], Fsm(new UnblockAndBlockInputAction { Exceptions = new[] { Ref("Movement") } }));
            output.WriteLine($"blocked but Movement: enabled [{Enabled()}]; D and space: {Try()}");
            Start(Ellie, new object[0], Fsm(new UnblockInputAction()));
            output.WriteLine($"unblocked: enabled [{Enabled()}]; D and space: {Try()}");
            // j in the Playing map opens the quest view and switches to UI.QuestView.
            InputRoutingJob.Do("j");
            // A graph with only a condition, waiting for the Playing map to become current again.
            var waiter = Start(Ellie, new object[0], Fsm(null, new CheckCurrentActionMap { ActionMapName = "Playing" }, null));
            PlayerLoopRunner.RunFrames(2);
            output.WriteLine($"quest view open (map {GameInputManager.PlayerInput.currentActionMap.name}): graph {Graph(waiter)}");
            // The second j uses the quest view map's binding, closes the view and restores
            // Playing, so the waiting graph can finish.
            InputRoutingJob.Do("j");
            PlayerLoopRunner.RunFrames(2);
            output.WriteLine($"closed (map {GameInputManager.PlayerInput.currentActionMap.name}): graph {Graph(waiter)}");
            return 0;
        }
    }
}
