// Job J17 (105): sketch a creature with the quill, in the order the player's quill graph calls the controller (its GEF
// tasks): prepare on the targeted drawable, check the cooldown, start, draw until complete, complete, finish. Completing
// unlocks the creature in the encyclopedia (the drawable's complete action), or counts it up once it is there; a basic creature is
// not drawable again for 5 game hours (the clock job shows the cooldown itself).
using System.IO;
using TalviNex.Creature;
using TalviNex.Interaction;
using TalviNex.LevelTheme;
using TalviNex.Time;
using UnityEngine;

namespace TalviNex.Player
{
    public static class QuillJob
    {
        public static QuillController Quill;
        public static Drawable Butterfly;
        public static readonly System.Collections.Generic.List<string> Events = new System.Collections.Generic.List<string>();

        public static void Setup()
        {
            ItemsJob.Setup();
            ClockJob.Prepare();
            Events.Clear();
            var info = Rows.Asset<CreatureInfo>("Butterfly", "ID", "Butterfly", "_taskContainer", new TaskContainer<EncyclopediaTask>(), "_levelThemeType", LevelThemeType.GreenForest);
            var content = Resources.Load<EncyclopediaContentData>("Encyclopedia Content Data");
            Rows.Set(content, "_contents", new[] { new EncyclopediaContentData.Category { DataType = Encyclopedia.DataType.Creature, Pages = new Object[] { info } } });
            Encyclopedia.Reset();

            var creature = new GameObject("Butterfly", typeof(BoxCollider2D));
            creature.SetActive(false);
            var kind = creature.AddComponent<EntityKindIdentifier>();
            kind.SetID("Butterfly");
            Rows.Set(kind, "_rarityType", EntityRarityType.Basic);
            Butterfly = creature.AddComponent<Drawable>();
            var runner = creature.AddComponent<DrawableCompleteActionRunner>();
            var alreadyUnlocked = new UnityEngine.Events.UnityEvent();
            alreadyUnlocked.AddListener(() => Events.Add("already in the encyclopedia"));
            Rows.Set(runner, "_action", Rows.Make<UnlockEncyclopediaDrawingTargetAction>("_onAlreadyUnlocked", alreadyUnlocked, "_onFinished", new UnityEngine.Events.UnityEvent()));
            Rows.Set(runner, "_onDrawUniqueCreature", new UnityEngine.Events.UnityEvent<string>());
            creature.SetActive(true);

            var ellie = new GameObject("Ellie") { tag = "Player" };
            ellie.SetActive(false);
            var interactor = ellie.AddComponent<Interactor>();
            Rows.Set(interactor, "TargetInteractable", Butterfly);
            Quill = ellie.AddComponent<QuillController>();
            Rows.Set(Quill, "_interactor", interactor);
            Rows.Set(Quill, "_pageTargetIcon", new GameObject("PageIcon").AddComponent<SpriteRenderer>());
            Rows.Set(Quill, "_coolTimeController", ClockJob.Quill);
            ellie.SetActive(true);
            PlayerLoopRunner.Frame();
        }

        /// <summary>One sketch of the targeted creature; returns what happened.</summary>
        public static string Sketch()
        {
            Quill.PrepareDrawing(out var target, out var id);
            if (!Quill.CheckIfTargetIsDrawable(target))
            {
                Quill.OnCancel(target, id);
                Quill.OnFinish(target, id, false);
                return $"{id} not drawable: {ClockJob.Cooldown(id)}";
            }
            var requested = false;
            System.Action complete = () => requested = true;
            Quill.OnCompleteRequested += complete;
            Quill.OnStart(target);
            var frames = 0;
            while (!requested && frames < 1000) { PlayerLoopRunner.Frame(); frames++; }
            Quill.OnCompleteRequested -= complete;
            Quill.OnComplete(target, id);
            Quill.OnFinish(target, id, true);
            var text = $"{id} drawn in {frames * PlayerLoopRunner.FrameStep:0.0} s: unlocked {Encyclopedia.IsUnlocked(id)} [{string.Join(", ", Events)}]; {ClockJob.Cooldown(id)}";
            Events.Clear();
            // The drawing loop goes on after the sketch: the progress fades while nothing is drawn.
            PlayerLoopRunner.RunSeconds(5);
            return text + $"; progress 5 s later {Butterfly.Progress:0.00}";
        }

        public static int Run(string[] args, TextReader input, TextWriter output)
        {
            Setup();
            TimeManager.SetCurrentTime(new GameDateTime(1000, 3, 7, 9, 0, 0));
            output.WriteLine("09:00 " + Sketch());
            TimeManager.SetCurrentHourAndMinute(12, 0);
            output.WriteLine("12:00 " + Sketch());
            TimeManager.SetCurrentHourAndMinute(14, 30);
            output.WriteLine("14:30 " + Sketch());
            return 0;
        }
    }
}
