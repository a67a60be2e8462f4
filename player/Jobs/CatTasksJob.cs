// The cat tasks under graph owners. A director's graph reads the adopted cat's ID and give-up count and
// dresses a dummy cat in the adopted cat's data; the cat's own graph picks its next action from the weight table, plays
// the transition animations from its previous action to the picked one, meows, stops, and hisses when fleeing (only
// once its cooldown is over); the unhappy-signal check picks the conversation for the cat's stage until the player has
// seen the signal; then the cat is given up, and every village cat switched off and on.
using System.IO;
using System.Linq;
using ClockStone;
using NodeCanvas.Framework;
using NodeCanvas.StateMachines;
using NodeCanvas.Tasks.Actions;
using TalviNex.AudioControl;
using TalviNex.Cat;
using TalviNex.Cat.Audio;
using TalviNex.Core.ContentDatabase;
using UnityEngine;
using static TalviNex.Cat.CatActionDataAsset;
using static TalviNex.Player.Graphs;

namespace TalviNex.Player
{
    /// <summary>
    /// Runs cat graph tasks on one dummy CatController and reports blackboard values, sounds,
    /// animator states and the give-up manager's state after each step; Setup must run first
    /// because every step uses Dummy.
    /// </summary>
    public static class CatTasksJob
    {
        public static CatController Dummy;
        /// <summary>
        /// Holds the director graph whose blackboard Run reads for the adopted ID and the give-up
        /// count.
        /// </summary>
        public static FSMOwner Director;

        /// <summary>Cats with the action table of the cat-data job, Milo adopted; a dummy cat (Coco's data) with an animator
        /// and a voice: meow on interaction, a hiss on fleeing with a 2 s cooldown.</summary>
        public static void Setup()
        {
            CatAdoptJob.Setup();
            CatDataJob.MakeActions();
            // Every cat in the table gets the cat-data job's action table, so GetRandomCatAction
            // draws from it whichever cat the dummy wears.
            foreach (var entry in ContentDatabaseHandler.GetTable<CatDataTable>(null).CatDataList) entry.CatDataAsset.ActionDataAsset = CatDataJob.Actions;
            Cat.Utility.CheckCanAdoptCat("Milo");
            Cat.Utility.AdoptCat();
            var go = new GameObject("DummyCat");
            go.SetActive(false);
            Dummy = (CatController)Player.Setup.Fill(go.AddComponent<CatController>(), 1);
            // Starts as Coco; the director's last task replaces this with the adopted cat's data.
            Dummy.CatDataAsset = ContentDatabaseHandler.GetTable<CatDataTable>(null).GetCatDataAsset("Coco");
            // The animator that PlayCatConnectionAnimation drives and that Run polls for state
            // names.
            Rows.Set(Dummy, "_catAnimator", go.AddComponent<Animator>());
            var voice = Dummy.CatAudioController.gameObject;
            var priority = UIJobs.Add<PriorityAudioPlayer>(voice, "_priorityDictionary", new StringPrioritySerializableDictionary());
            Rows.Set(priority, "_locationalAudioPlayer", voice.GetComponent<LocationalAudioPlayer>());
            // With flee probability 1 a hiss depends only on the 2 s flee cool time, which the 2.1
            // s wait in Run clears.
            Set(Dummy.CatAudioController, "_priorityAudioPlayer", priority, "_animator", go.GetComponent<Animator>(), "_interactAudioId", "Cat_Meow",
                "_fleeAudioId", "Cat_Hiss", "_fleeProbability", 1f, "_fleeCoolTime", 2f, "_defaultAudioId", "Cat_Purr", "_defaultCoolTimeList", new[] { 100f }, "_excludeAnimationNames", new string[0]);
            go.SetActive(true);
            // The tasks chain through CatID, so GetCatGiveUpCount must follow GetAdoptedCatID; ""
            // and -1 start there so the output shows whether they wrote.
            Director = Start(new GameObject("Director"), new object[] { "Dummy", go, "CatID", "", "GiveUps", -1 },
                new GetAdoptedCatID { SaveAs = Var<string>("CatID") },
                new GetCatGiveUpCount { CatID = Var<string>("CatID"), SaveAs = Var<int>("GiveUps") },
                new SetAdoptedCatDataToObject { DummyCatObject = Var<GameObject>("Dummy") });
            // Five frames let the director graph finish before Run reads it.
            PlayerLoopRunner.RunFrames(5);
        }

        /// <summary>
        /// Takes name/value pairs; an odd count throws IndexOutOfRangeException at the last name.
        /// </summary>
        static void Set(object o, params object[] fields) { for (int i = 0; i < fields.Length; i += 2) Rows.Set(o, (string)fields[i], fields[i + 1]); }

        /// <summary>
        /// Names of the AudioObjects still playing under the dummy, or "none".
        /// </summary>
        public static string Sounds() => string.Join(", ", Dummy.GetComponentsInChildren<AudioObject>().Where(a => a.IsPlaying()).Select(a => a.audioID).DefaultIfEmpty("none"));

        /// <summary>The cat's graph runs <paramref name="steps"/> to their end.</summary>
        public static FSMOwner Run(params global::NodeCanvas.Framework.Task[] steps)
        {
            // Pumps frames until the graph stops, with 600 as the cap, then returns the owner so
            // its blackboard can be read.
            var owner = Start(Dummy.gameObject, new object[0], Fsm(steps));
            PlayerLoopRunner.RunUntil(() => !owner.isRunning, 600);
            return owner;
        }

        /// <summary>The cat's graph runs <paramref name="task"/> in this frame.</summary>
        public static void Act(ActionTask task) => Start(Dummy.gameObject, new object[0], Fsm(task));

        public static int Run(string[] args, TextReader input, TextWriter output)
        {
            Setup();
            // Unity's Random is seeded from the first argument, else 2, before any graph draws.
            Random.InitState(args.Length > 0 ? int.Parse(args[0]) : 2);
            output.WriteLine($"director: adopted {Director.Get<string>("CatID")}, given up {Director.Get<int>("GiveUps")} times; dummy now {Dummy.name} ({Dummy.CatDataAsset.ID})");
            // An empty graph that only declares Action, Animation, Count and Title; the later
            // graphs on the dummy object read and write these same variables.
            var cat = Start(Dummy.gameObject, new object[] { "Action", CatAction.Up, "Animation", "", "Count", 0, "Title", "" }, Fsm());
            // The pick is made from the row of the action the cat is leaving.
            Dummy.CurrentCatAction = CatAction.Sleep;
            Run(new GetRandomCatAction { SelectedCatAction = Var<CatAction>("Action"), SelectedCatAnimation = Var<string>("Animation"), AnimationPlayCount = Var<int>("Count") });
            output.WriteLine($"after Sleep the graph picks {cat.Get<CatAction>("Action")}: {cat.Get<string>("Animation")} x{cat.Get<int>("Count")}");
            // The cat's schedule graph makes the picked action the current one.
            Dummy.CurrentCatAction = cat.Get<CatAction>("Action");
            var animator = Dummy.GetComponent<Animator>();
            // Every ordered pair of action names joined, for example Sleep and Up give "SleepUp",
            // as candidate animator states; the first one the animator is in names the transition
            // playing.
            var names = System.Enum.GetNames(typeof(CatAction)).SelectMany(a => System.Enum.GetNames(typeof(CatAction)).Select(b => a + b)).ToArray();
            var played = new System.Collections.Generic.List<string>();
            var owner = Start(Dummy.gameObject, new object[0], Fsm(new PlayCatConnectionAnimation()));
            float start = UnityEngine.Time.time;
            PlayerLoopRunner.RunUntil(() =>
            {
                // A name is kept once, on first sight, so the list shows the states in the order
                // they played.
                var now = names.FirstOrDefault(n => animator.GetCurrentAnimatorStateInfo(0).IsName(n));
                if (now != null && !played.Contains(now)) played.Add($"{now}");
                return !owner.isRunning;
            }, 600);
            // The time counts from the graph's start to its last polled frame.
            output.WriteLine($"transition {Dummy.PreviousCatAction} > {Dummy.CurrentCatAction}: {string.Join(", ", played)} in {UnityEngine.Time.time - start:0.0} s");
            // A sound with no clip ends on the next frame: each is read in the frame its task ran.
            Act(new PlayCatInteractAudio());
            output.WriteLine($"interaction: {Sounds()}");
            Act(new StopCatCurrentAudio());
            output.WriteLine($"stopped: {Sounds()}");
            Act(new PlayCatFleeAudio());
            output.WriteLine($"flee: {Sounds()}");
            // One frame clears the first hiss before the second flee, which still falls inside the
            // 2 s cool time.
            PlayerLoopRunner.RunFrames(1);
            Act(new PlayCatFleeAudio());
            output.WriteLine($"flee again at once: {Sounds()}");
            // 2.1 s is past the 2 s flee cool time set in Setup.
            PlayerLoopRunner.RunSeconds(2.1f);
            Act(new PlayCatFleeAudio());
            output.WriteLine($"flee 2 s later: {Sounds()}");
            var giveUp = GameplayIngredients.Manager.Get<GiveUpCatManager>();
            giveUp.InitializeOnLoad();
            // Runs the signal check for three frames; "passed" means the graph has left its Idle
            // root state by then, and it is stopped afterwards so the next call starts fresh.
            string Check()
            {
                var check = Start(Dummy.gameObject, new object[0], Fsm(null, new CheckShowUnhappySignal { FirstSignalConversationTitle = "Milo_Sulk", SecondSignalConversationTitle = "Milo_Hiss",
                    SuggestGiveUpConversationTitle = "Milo_Leave", SelectedConversationTitle = Var<string>("Title") }, new StopCatCurrentAudio()));
                PlayerLoopRunner.RunFrames(3);
                var passed = check.currentRootStateName != "Idle";
                check.StopBehaviour();
                return $"state {giveUp.CurrentState}, signal check {(passed ? "passed" : "holds")}, title '{check.Get<string>("Title")}'";
            }
            output.WriteLine("happy: " + Check());
            CatAdoptJob.Night();
            CatAdoptJob.Night();
            output.WriteLine("two nights without care: " + Check());
            // Marks the signal as seen; Title is cleared so the next check's title comes only from
            // that check.
            giveUp.CheckCatStateSignal();
            cat.blackboard.GetVariable<string>("Title").value = "";
            output.WriteLine("signal seen: " + Check());
            // The reset runs once while sulking and once after giving up was suggested, so the
            // output compares the state and unhappiness each leaves.
            Act(new ResetUnhappySignalEffect());
            output.WriteLine($"reset while sulking: state {giveUp.CurrentState}, unhappiness {giveUp.CurrentUnhappyPoint}");
            for (var night = 0; night < 4; night++) CatAdoptJob.Night();
            output.WriteLine($"four more nights: state {giveUp.CurrentState}, unhappiness {giveUp.CurrentUnhappyPoint}");
            Act(new ResetUnhappySignalEffect());
            output.WriteLine($"reset after giving up was suggested: state {giveUp.CurrentState}, unhappiness {giveUp.CurrentUnhappyPoint}");
            Run(new GiveUpCat());
            // The count is asked for "Milo" by name, so it doesn't depend on what the adopted ID
            // reads after giving up.
            Start(Director.gameObject, new object[0], Fsm(new GetAdoptedCatID { SaveAs = Var<string>("CatID") }, new GetCatGiveUpCount { CatID = "Milo", SaveAs = Var<int>("GiveUps") }));
            PlayerLoopRunner.RunFrames(3);
            output.WriteLine($"given up: adopted '{Director.Get<string>("CatID")}' ({CatDataManager.HasAdoptedCat}), Milo given up {Director.Get<int>("GiveUps")} time(s)");
            // Loads the village built by CatsJob.BuildVillage, so its cats are what
            // SetAllCatActive switches.
            UnityEngine.SceneManagement.SceneManager.RegisterSceneBuilder("Village", CatsJob.BuildVillage);
            UnityEngine.SceneManagement.SceneManager.LoadScene("Village", UnityEngine.SceneManagement.LoadSceneMode.Additive);
            PlayerLoopRunner.RunFrames(2);
            output.WriteLine($"village cats active: {string.Join(", ", Object.FindObjectsOfType<CatController>().Where(c => c.gameObject.scene.name == "Village").Select(c => c.name).OrderBy(n => n))}");
            // FindObjectsOfType skips inactive objects, so disabled cats drop out of the list and
            // it prints "none".
            var all = Start(new GameObject("Stage"), new object[0], Fsm(new SetAllCatActive { SetTo = SetObjectActive.SetActiveMode.Disable }));
            PlayerLoopRunner.RunFrames(2);
            output.WriteLine($"all cats off: active {string.Join(", ", Object.FindObjectsOfType<CatController>().Where(c => c.gameObject.scene.name == "Village").Select(c => c.name).DefaultIfEmpty("none"))}");
            // Started on the same Stage object as the disabling graph.
            Start(all.gameObject, new object[0], Fsm(new SetAllCatActive { SetTo = SetObjectActive.SetActiveMode.Enable }));
            PlayerLoopRunner.RunFrames(2);
            output.WriteLine($"all cats on: active {string.Join(", ", Object.FindObjectsOfType<CatController>().Where(c => c.gameObject.scene.name == "Village").Select(c => c.name).OrderBy(n => n))}");
            return 0;
        }
    }
}
