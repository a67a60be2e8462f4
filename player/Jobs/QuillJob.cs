// Sketch a creature with the quill, in the order the player's quill graph calls the controller (its GEF
// tasks): prepare on the targeted drawable, check the cooldown, start, draw until complete, complete, finish. Completing
// unlocks the creature in the encyclopedia (the drawable's complete action), or counts it up once it is there; a basic creature is
// not drawable again for 5 game hours (the clock job shows the cooldown itself). Then with the butterfly's and the quill's
// prefab pieces: the touch guide, or the cooldown's blinking clock; the interaction prompt (off while drawing); the quill's
// progress bar; the restriction to creatures not yet unlocked; the message on a creature's first sketch. Last a cat: the
// quill draws it only once the cat drawing's global switch is on, and the sketch unlocks the cat, which then can't be drawn.
// Last a creature held to one drawing: refused with its undrawable mark once drawn, drawable after a reset until its maximum.
using System.IO;
using TalviNex.Cat;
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

            Ellie(Butterfly);
            PlayerLoopRunner.Frame();
        }

        /// <summary>Ellie with her interactor (targeting <paramref name="target"/>) and quill.</summary>
        static void Ellie(Interactable target)
        {
            var ellie = new GameObject("Ellie") { tag = "Player" };
            ellie.SetActive(false);
            var interactor = ellie.AddComponent<Interactor>();
            Rows.Set(interactor, "TargetInteractable", target);
            Quill = ellie.AddComponent<QuillController>();
            Rows.Set(Quill, "_interactor", interactor);
            Rows.Set(Quill, "_pageTargetIcon", new GameObject("PageIcon").AddComponent<SpriteRenderer>());
            Rows.Set(Quill, "_coolTimeController", ClockJob.Quill);
            ellie.SetActive(true);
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

        static GameObject Part(GameObject parent, string name, bool active = true) { var go = UIJobs.Child(parent, name); go.SetActive(active); return go; }

        /// <summary>The butterfly's prefab pieces: its touch guides and cooldown clock (TargetIndicatorByCoolTime), the interaction
        /// prompt's switch, the restriction to creatures not yet unlocked; the quill's progress bar; the first-sketch message.</summary>
        public static System.Collections.Generic.List<string> RunIndicators()
        {
            Setup();
            TimeManager.SetCurrentTime(new GameDateTime(1000, 3, 7, 9, 0, 0));
            var lines = new System.Collections.Generic.List<string>();
            var interactor = Quill.GetComponent<Interactor>();
            var creature = Butterfly.gameObject;
            Rows.Set(Encyclopedia.GetEncyclopediaInfo("Butterfly"), "_maxUnlockCount", 5);
            Rows.Set(Encyclopedia.GetEncyclopediaInfo("Butterfly"), "_unlockCountVariableId", 203);
            Rows.Set(creature.AddComponent<RestrictInteractionForUnlockedTarget>(), "_objectIdentifier", creature.GetComponent<EntityKindIdentifier>());
            var guides = UIJobs.Child(creature, "Guides");
            guides.SetActive(false);
            var clock = Part(guides, "CoolTime", false).AddComponent<TMPro.TextMeshProUGUI>();
            UIJobs.Add<TargetIndicatorByCoolTime>(guides, "_targetPointUI", Part(guides, "Touch"), "_uniqueTargetPointUI", Part(guides, "UniqueTouch", false),
                "_coolTimePointUI", clock.gameObject, "_coolTimeText", clock);
            guides.SetActive(true);
            var prompt = "off";
            var on = new UnityEngine.Events.UnityEvent();
            on.AddListener(() => { prompt = "on"; guides.SetActive(true); });
            var off = new UnityEngine.Events.UnityEvent();
            off.AddListener(() => { prompt = "off"; guides.SetActive(false); });
            var promptSwitch = Part(creature, "Prompt", false);
            UIJobs.Add<DrawableInteractionIndicatorController>(promptSwitch, "_drawable", Butterfly, "_turnOn", on, "_turnOff", off);
            promptSwitch.SetActive(true);
            var progress = Part(Quill.gameObject, "Progress", false);
            var bar = Part(progress, "Bar", false);
            var fill = UIJobs.Child(bar, "Fill").AddComponent<UnityEngine.UI.Image>();
            UIJobs.Add<DrawableProgressIndicator>(progress, "_quillController", Quill, "_indicator", bar, "_progressImage", fill);
            progress.SetActive(true);
            var sender = UIJobs.Add<QuillNewCreatureDrawMessageSender>(Quill.gameObject, "_messageText", "NewCreatureDrawn");
            Quill.DrawingCompleteFinishEvent += sender.UnityEvent_SendNewCreatureDrawMessage;
            var messages = 0;
            GameplayIngredients.Messager.RegisterMessage("NewCreatureDrawn", _ => messages++);
            string Guides() => $"guide {(!guides.activeSelf ? "hidden" : guides.transform.Find("Touch").gameObject.activeSelf ? "touch" : clock.gameObject.activeSelf ? "clock " + clock.text : "none")}, " +
                $"can interact {Butterfly.IsCanInteract(interactor)}, prompt {prompt}, progress bar {(bar.activeSelf ? $"{fill.fillAmount:0.00}" : "hidden")}, messages {messages}";
            PlayerLoopRunner.Frame();
            lines.Add($"not yet drawn: {Guides()}");
            Butterfly.Target(interactor);
            lines.Add($"targeted: {Guides()}");
            Quill.PrepareDrawing(out var target, out _);
            Quill.CheckIfTargetIsDrawable(target);
            Quill.OnStart(target);
            PlayerLoopRunner.RunSeconds(1f);
            lines.Add($"drawing 1 s: {Guides()}");
            Quill.StopAllCoroutines();
            lines.Add("sketched: " + Sketch().Split(';')[0]);
            lines.Add($"after the sketch: {Guides()}");
            Butterfly.Untarget();
            Butterfly.Target(interactor);
            lines.Add($"targeted again: {Guides()}");
            PlayerLoopRunner.RunSeconds(0.6f);
            lines.Add($"0.6 s later: {Guides()}");
            return lines;
        }

        /// <summary>A cat drawn with the quill: the cat drawing's global switch, the restriction to one drawing and to cats not
        /// yet unlocked, and the cat unlock as its complete action.</summary>
        public static System.Collections.Generic.List<string> RunCat()
        {
            Setup();
            CatsJob.Setup();
            UIJobs.DefaultUI();
            var lines = new System.Collections.Generic.List<string>();
            var cat = new GameObject("Milo", typeof(BoxCollider2D));
            cat.SetActive(false);
            var kind = cat.AddComponent<EntityKindIdentifier>();
            kind.SetID("Milo");
            Rows.Set(kind, "_rarityType", EntityRarityType.Unique);
            var drawable = cat.AddComponent<Drawable>();
            Rows.Set(drawable, "<Type>k__BackingField", IDrawable.DrawableType.Cat);
            Rows.Set(cat.AddComponent<DrawableCompleteActionRunner>(), "_action", new UnlockCatEncyclopediaDrawingTargetAction());
            var mark = Part(cat, "Undrawable", false);
            UIJobs.Add<RestrictCatDrawingOneTime>(cat, "_unlockedCatDrawing", 3, "_restrictIfReachedMaxDrawingCount", true, "_undrawable", mark,
                "_undrawableMark", Part(cat, "UndrawableMark"), "_pointArrowTransform", Part(cat, "Arrow").transform);
            cat.SetActive(true);
            if (!ClockJob.Quill) ClockJob.NewQuill();
            Ellie(drawable);
            PlayerLoopRunner.Frame();
            string State() => $"can interact {drawable.IsCanInteract(Quill.GetComponent<Interactor>())}, undrawable mark {mark.activeSelf}, Milo unlocked {CatDataManager.GetCatData("Milo").IsUnlocked}";
            lines.Add($"cat drawing locked: {State()}");
            GlobalVariable.Set(3, true);
            lines.Add($"cat drawing unlocked: {State()}");
            lines.Add("sketched: " + Sketch().Split(':')[0]);
            lines.Add($"after the sketch: {State()}");
            return lines;
        }

        /// <summary>A creature held to one drawing (RestrictDrawingOneTime, up to its encyclopedia maximum): once drawn it
        /// refuses with its undrawable mark until reset; at the maximum it refuses with the mark hidden.</summary>
        public static System.Collections.Generic.List<string> RunOneTime()
        {
            Setup();
            TimeManager.SetCurrentTime(new GameDateTime(1000, 3, 7, 9, 0, 0));
            var lines = new System.Collections.Generic.List<string>();
            var creature = Butterfly.gameObject;
            Rows.Set(creature.GetComponent<EntityKindIdentifier>(), "_rarityType", EntityRarityType.Unique);
            var info = Encyclopedia.GetEncyclopediaInfo("Butterfly");
            Rows.Set(info, "_maxUnlockCount", 2);
            Rows.Set(info, "_unlockCountVariableId", 203);
            info.UnlockCount = 0;
            var mark = Part(creature, "Undrawable", false);
            var restriction = UIJobs.Add<RestrictDrawingOneTime>(creature, "_restrictIfReachedMaxDrawingCount", true, "_undrawable", mark);
            var interactor = Quill.GetComponent<Interactor>();
            string State() => $"can interact {Butterfly.IsCanInteract(interactor)}, undrawable mark {mark.activeSelf}, drawn {info.UnlockCount}/{info.MaxUnlockCount}";
            lines.Add($"one-time creature: {State()}");
            lines.Add("sketched: " + Sketch().Split(':')[0]);
            lines.Add($"after the sketch: {State()}");
            restriction.Reset();
            lines.Add($"reset: {State()}");
            lines.Add("sketched again: " + Sketch().Split(':')[0]);
            lines.Add($"at the maximum: {State()}");
            restriction.Reset();
            lines.Add($"reset at the maximum: {State()}");
            return lines;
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
            foreach (var line in RunIndicators()) output.WriteLine(line);
            foreach (var line in RunCat()) output.WriteLine(line);
            foreach (var line in RunOneTime()) output.WriteLine(line);
            return 0;
        }
    }
}
