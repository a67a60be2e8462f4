// A functional prop's states. A placed lamp (PropObject using prop state, animator sync and interaction with
// automatic state change) has three states: off, dim, bright. Each interaction the player makes moves it to the next
// state (PropInteractableHelper), wrapping back to the first; the animator's State follows each change
// (PropAnimatorAutoTransition) and the state's own event (FunctionalPropStateHandler) lights the lamp's glow a frame
// later; its reset switch (FunctionalPropStateChanger) sets the first state, and a state past the lamp's three is
// refused. Input lines: "use" (the player interacts), "reset", "set <n>".
using System.IO;
using TalviNex.GridBuildingSystem;
using TalviNex.Interaction;
using UnityEngine;

namespace TalviNex.Player
{
    public static class PropStatesJob
    {
        static PropObject _lamp;
        static GameObject _glow, _ellie;

        public static void Setup()
        {
            Boot.Start(null, null);
            var go = new GameObject("Lamp");
            go.SetActive(false);
            _glow = UIJobs.Child(go, "Glow");
            var handler = UIJobs.Add<FunctionalPropStateHandler>(go, "_maxStateCount", 3, "<State>k__BackingField", FunctionalPropState.State1);
            foreach (var (field, lit) in new[] { ("_state1Event", false), ("_state2Event", true), ("_state3Event", true) })
            {
                var e = new UnityEngine.Events.UnityEvent();
                e.AddPersistentListener(_glow, "SetActive", lit);
                Rows.Set(handler, field, e);
            }
            var animator = UIJobs.Child(go, "Sprite").AddComponent<Animator>();
            var sync = UIJobs.Add<PropAnimatorAutoTransition>(animator.gameObject, "_propStateHandler", handler, "_animator", animator);
            var interactable = UIJobs.Child(go, "Interactable").AddComponent<Interactable>();
            var helper = UIJobs.Add<PropInteractableHelper>(interactable.gameObject, "_interactable", interactable, "_stateHandler", handler);
            var reset = UIJobs.Add<FunctionalPropStateChanger>(UIJobs.Child(go, "ResetSwitch"));
            _lamp = UIJobs.Add<PropObject>(go, "<Interactable>k__BackingField", interactable, "<Animator>k__BackingField", animator, "<PropStateHandler>k__BackingField", handler,
                "_useAnimator", true, "_useAnimatorStateAutoControl", true, "_usePropState", true, "_useInteraction", true, "_useInteractionAutoStateChange", true,
                "_animatorAutoTransition", sync, "_propInteractableHelper", helper);
            Rows.Set(reset, "_propObject", _lamp);
            // The editor's validation switches the prop's parts by its options before play.
            typeof(PropObject).GetMethod("OnValidate", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).Invoke(_lamp, null);
            go.SetActive(true);
            _ellie = new GameObject("Ellie") { tag = "Player" };
            PlayerLoopRunner.RunFrames(1);
        }

        static string State() => $"state {_lamp.FunctionalPropState}, animator State {_lamp.Animator.GetInteger("State")}, glow {_glow.activeSelf}";

        public static void Do(string line)
        {
            var w = line.Split(' ');
            if (w[0] == "use") _lamp.Interactable.Interact(_ellie);
            else if (w[0] == "reset") _lamp.GetComponentInChildren<FunctionalPropStateChanger>().Change();
            else if (w[0] == "set") _lamp.FunctionalPropState = (FunctionalPropState)byte.Parse(w[1]);
            else throw new System.ArgumentException($"no '{w[0]}'");
            PlayerLoopRunner.RunFrames(1);
        }

        public static int Run(string[] args, TextReader input, TextWriter output)
        {
            Setup();
            output.WriteLine("placed: " + State());
            Jobs.Lines(input, output, new[] { "use", "use", "use", "use", "reset", "set 3", "set 4" }, line =>
            {
                Do(line);
                output.WriteLine($"{line}: {State()}");
            });
            return 0;
        }
    }
}
