// Find and interact with nearby things. The player carries two search areas: talking (priority 0, finds
// dialogue targets) and the hand (priority 1, finds default ones); a continuous searcher targets the nearest thing each
// area's filter takes, and the hand gives way while there is someone to talk to. Input lines: "goto x y" walks the
// player there, "interact" presses the action on the talking target, or else on the hand's; "once" swaps the continuous
// searcher for a one-shot one, which searches until the hand finds something, interacts with it once and ends.
using System.Collections.Generic;
using System.IO;
using System.Linq;
using TalviNex.Interaction;
using UnityEngine;

namespace TalviNex.Player
{
    public static class InteractionJob
    {
        public static GameObject Ellie;
        public static Interactor Talk, Hand;
        public static readonly List<string> Events = new List<string>();

        static Interactor Module(string name, int priority, InteractionTypeFilter filter)
        {
            var area = UIJobs.Child(Ellie, name);
            area.AddComponent<BoxCollider2D>().size = new Vector2(3f, 3f);
            var interactor = UIJobs.Add<Interactor>(area, "_label", name);
            UIJobs.Add<InteractableSearchModule>(area, "_useLayered2D", false, "_priority", priority, "_interactor", interactor,
                "_searchLayers", (LayerMask)~0, "_interactionFilter", filter);
            return interactor;
        }

        public static Interactable Thing(string name, InteractionType type, Vector2 position)
        {
            var go = new GameObject(name, typeof(BoxCollider2D));
            go.SetActive(false);
            go.transform.position = position;
            var thing = UIJobs.Add<Interactable>(go, "_interactionType", type);
            thing.TargetEvent.AddListener(by => Events.Add($"{name} targeted by {by.name}"));
            thing.UntargetEvent.AddListener(() => Events.Add($"{name} untargeted"));
            thing.OnOutOfBounds += () => Events.Add($"{name} out of bounds");
            thing.OnInteract.AddListener((by, label) => Events.Add($"{name}: interaction by {by.name} ({label})"));
            go.SetActive(true);
            return thing;
        }

        public static void Setup()
        {
            Boot.Start(null, null);
            Events.Clear();
            Thing("Barrel", InteractionType.Default, new Vector2(-2f, 0f));
            Thing("Villager", InteractionType.Dialogue, new Vector2(4f, 0f));
            Thing("Rock", InteractionType.Pickaxe, new Vector2(0f, 1f));
            Thing("Chest", InteractionType.Default, new Vector2(1f, 0f));
            Ellie = new GameObject("Ellie");
            Ellie.SetActive(false);
            Talk = Module("Talk", 0, InteractionTypeFilter.Dialogue);
            Hand = Module("Hand", 1, InteractionTypeFilter.Default | InteractionTypeFilter.Hand);
            UIJobs.Add<ContinuousInteractableSearcher>(UIJobs.Child(Ellie, "Searcher"), "_searchModules", new object[] { Hand.GetComponent<InteractableSearchModule>(), Talk.GetComponent<InteractableSearchModule>() });
            Ellie.SetActive(true);
            PlayerLoopRunner.RunFrames(2);
        }

        public static void Do(string line)
        {
            var words = line.Split(' ');
            if (words[0] == "goto") Ellie.transform.position = new Vector2(float.Parse(words[1]), float.Parse(words[2]));
            else if (words[0] == "interact") ((ICommand)new InteractCommand(Talk.TargetInteractable ? Talk : Hand)).Execute();
            else if (words[0] == "once")
            {
                Ellie.GetComponentInChildren<ContinuousInteractableSearcher>().enabled = false;
                UIJobs.Add<OnceInteractableSearcher>(UIJobs.Child(Ellie, "OnceSearcher"), "_searchModules", new object[] { Hand.GetComponent<InteractableSearchModule>() });
            }
            PlayerLoopRunner.RunFrames(12);
        }

        static string Name(Interactor interactor) => interactor.TargetInteractable ? interactor.TargetInteractable.name : "nothing";

        public static int Run(string[] args, TextReader input, TextWriter output)
        {
            Setup();
            output.WriteLine($"start: talk {Name(Talk)}, hand {Name(Hand)}; {string.Join("; ", Events)}");
            var text = input.ReadToEnd().Trim();
            var lines = text.Length > 0 ? text.Split('\n') : new[] { "interact", "goto -3 0", "goto 2.5 0", "interact", "goto 9 0", "interact", "once", "goto 1.5 0", "goto -3 0" };
            foreach (var line in lines.Select(l => l.Trim()).Where(l => l.Length > 0))
            {
                Events.Clear();
                Do(line);
                output.WriteLine($"{line}: talk {Name(Talk)}, hand {Name(Hand)}; {string.Join("; ", Events)}");
            }
            return 0;
        }
    }
}
