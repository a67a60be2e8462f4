// Indicators above an entity. A group holds a holding-gauge indicator (shown while the entity's Holdable
// is held) over a talk bubble that times out; the group shows the qualified one of highest priority, none while paused.
// With input lines, the field instead: the grabbing job's Ellie, crate and ball, with a group over Ellie (StatusEffect:
// an icon a status effect, by time left), the ball (PlayerGrab: hidden while thrown), Anna (Interact: "[talk]" while
// Ellie's talk search targets her, over ConversationBubble: "[quest !]" while a quest branch of Bakery_Talk may start,
// checked as the clock turns), a butterfly (QuillInteract: while the talk search, which finds quill targets too, targets it), a rock (CircularTimingMiniGame: while its timing ring shows) and a pot (Effect: while an
// effect plays in it). Lines: "walk x y", "grab <object>", "look x y", "release", "apply <effect>", "lua <code>",
// "time h m", "dig", "judge", "stop", "effect on"/"effect off", "refresh" (RefreshAllIndicatorGroupsActionTask in a
// graph), "wait s", "dump"; each prints what the groups show.
using System.Collections.Generic;
using System.IO;
using System.Linq;
using PixelCrushers.DialogueSystem;
using TalviNex.Interaction;
using TalviNex.Time;
using TalviNex.UI.EntityIndication.NodeCanvas;
using TalviNex.UI.EntityIndication.ViewModels.Indicators;
using TalviNex.UI.EntityIndication.ViewModels;
using TalviNex.UI.EntityIndication.ViewModels.Rules;
using TalviNex.UI.EntityIndication.Views;
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace TalviNex.Player
{
    /// <summary>
    /// Without input it shows one cauldron group of a hold gauge and a talk bubble; with input it
    /// builds the field and prints every group's shown indicator after each line.
    /// </summary>
    public static class IndicatorsJob
    {
        public static EntityIndicatorGroupUIViewModel Group;
        public static Holdable Holdable;
        public static CircularTimingMiniGameController Ring;
        public static GameObject Effects;
        /// <summary>
        /// Filled only by Over in field mode; Field(line) prints one entry per group, in the order
        /// the groups were created.
        /// </summary>
        static readonly List<EntityIndicatorGroupUIViewModel> Groups = new List<EntityIndicatorGroupUIViewModel>();

        public static void Setup()
        {
            // Pause and HUD visibility are reset first because every indicator carries a pause
            // rule and a HUD visibility rule, so leftover state from before would hide them all.
            PauseController.Reset();
            HUDVisibilityController.Reset(false);
            Boot.Start("Village", Build);
        }

        static void Build(Scene scene)
        {
            // Built inactive so the holdable, the indicators and the group wake only after their
            // fields are filled.
            var entity = new GameObject("Cauldron");
            entity.SetActive(false);
            // A single stage with a ratio of 1 and a one-second holding time; Run's 1.2-second
            // wait after Press therefore goes past it.
            Holdable = UIJobs.Add<Holdable>(entity, "_holdingTime", 1f, "_durationRatiosPerStage", new[] { 1f });
            var root = UIJobs.Child(entity, "Indicators");
            var hold = Indicator(root, "[hold gauge]", Rows.Make<HoldableIndicationRule>("Holdable", Holdable));
            // The hold gauge comes first in the group's array and the bubble second; the bubble's
            // 2-second timeout is why Run waits 2.1 seconds.
            var bubble = Indicator(root, "[talk bubble]", Rows.Make<TimeoutIndicationRule>("Duration", 2f));
            Group = UIJobs.Add<EntityIndicatorGroupUIViewModel>(root, "Indicators", new object[] { hold, bubble });
            entity.SetActive(true);
        }

        /// <summary>The field: the groups built as the scene holds them (as a scene loads: the indicators awake before their group).</summary>
        public static void Field()
        {
            GrabbingJob.Setup();
            PauseController.Reset();
            HUDVisibilityController.Reset(false);
            DevHelpersJob.Conversations();
            // Clears the static _definitions set on StatusEffectDefinition, then registers a Stun
            // asset with a 2-second default duration at StatusEffects/Stun, the definition an
            // "apply Stun" line would use.
            Rows.Set(typeof(StatusEffectDefinition), "_definitions", null);
            Resources.Register("StatusEffects/Stun", Rows.Asset<StunStatusEffectDefinition>("Stun", "_defaultDuration", 2f));
            Groups.Clear();
            var ellie = GrabbingJob.Ellie.gameObject;
            ellie.AddComponent<ObjectParent>();
            var talk = UIJobs.Child(ellie, "Talk");
            // A 3-by-3 trigger area around Ellie, searched on all layers (~0 sets every bit),
            // limited to dialogue and quill interactables.
            var area = talk.AddComponent<BoxCollider2D>();
            area.size = new Vector2(3f, 3f);
            area.isTrigger = true;
            var interactor = UIJobs.Add<Interactor>(talk, "_label", "Talk");
            var search = UIJobs.Add<InteractableSearchModule>(talk, "_useLayered2D", false, "_interactor", interactor,
                "_searchLayers", (LayerMask)~0, "_interactionFilter", InteractionTypeFilter.Dialogue | InteractionTypeFilter.Quil);
            UIJobs.Add<ContinuousInteractableSearcher>(talk, "_searchModules", new object[] { search });

            var icon = Player.Setup.Prefab("StatusEffectIcon", go => UIJobs.Add<StatusEffectIndicator>(go, "_usageCountText", go.AddComponent<TextMeshProUGUI>()));
            var status = UIJobs.Child(ellie, "StatusIcons");
            var statusModel = UIJobs.Add<StatusEffectIndicatorUIViewModel>(status, "<IndicatorPrefab>k__BackingField", icon.GetComponent<StatusEffectIndicator>(),
                "<IndicatorContainer>k__BackingField", status.transform);
            Over(ellie, ("[status]", Rows.Make<StatusEffectIndicationRule>("<StatusEffectHandler>k__BackingField", ellie.GetComponent<StatusEffectHandler>(),
                "<StatusEffectIndicatorViewModel>k__BackingField", statusModel)));
            Over(GrabbingJob.Things["Ball"].gameObject, ("[grab]", Rows.Make<PlayerGrabIndicationRule>("_grabbableObject", GrabbingJob.Things["Ball"])));

            // Anna stands at (6, 0) as a dialogue interactable, so "walk" lines decide when she
            // falls inside the talk area.
            var anna = InteractionJob.Thing("Anna", InteractionType.Dialogue, new Vector2(6f, 0f));
            var body = UIJobs.Child(anna.gameObject, "Body").AddComponent<SpriteRenderer>();
            // Anna's group has the talk indicator first and the quest bubble second, with the
            // bubble watching the Bakery_Talk conversation and Anna's body sprite.
            Over(anna.gameObject, ("[talk]", Rows.Make<InteractIndicationRule>("<Interactable>k__BackingField", anna)),
                ("[quest !]", Rows.Make<ConversationBubbleIndicationRule>("_conversationTitle", "Bakery_Talk", "_targetBodySpriteRenderer", body)));

            ClockJob.NewQuill();
            var butterfly = new GameObject("Butterfly", typeof(BoxCollider2D));
            // The butterfly is inactive while its drawable, the disabled Undrawable child and the
            // quill view model are attached, and it stands at (-6, 0), on the opposite side from
            // Anna.
            butterfly.SetActive(false);
            butterfly.transform.position = new Vector2(-6f, 0f);
            butterfly.AddComponent<Creature.EntityKindIdentifier>().SetID("Butterfly");
            var drawable = UIJobs.Add<Drawable>(butterfly, "_interactionType", InteractionType.Quil);
            var undrawable = UIJobs.Add<Interactable>(UIJobs.Child(butterfly, "Undrawable"), "_interactionType", InteractionType.Quil);
            undrawable.gameObject.SetActive(false);
            var quill = (QuillIndicatorUIViewModel)Player.Setup.Fill(UIJobs.Child(butterfly, "QuillMarks").AddComponent<QuillIndicatorUIViewModel>(), 1);
            butterfly.SetActive(true);
            Over(butterfly, ("[quill]", Rows.Make<QuillInteractIndicationRule>("<Drawable>k__BackingField", drawable, "<Undrawable>k__BackingField", undrawable,
                "<QuillIndicatorViewModel>k__BackingField", quill)));

            var rock = new GameObject("Rock");
            var data = rock.AddComponent<CircularTimingMiniGameData>();
            Ring = rock.AddComponent<CircularTimingMiniGameController>();
            // The rock's rule reads both the mini-game data and its controller, which the dig,
            // judge and stop lines drive through Ring.
            Over(rock, ("[timing ring]", Rows.Make<CircularTimingMiniGameIndicationRule>("_data", data, "_miniGameController", Ring)));

            var pot = new GameObject("Pot");
            // The pot's effect rule watches this container: "effect on" adds a child to it and
            // "effect off" removes the first one.
            Effects = UIJobs.Child(pot, "Effects");
            Over(pot, ("[sparkle]", Rows.Make<EffectIndicationRule>("<EffectContainer>k__BackingField", Effects)));
            PlayerLoopRunner.RunFrames(2);
        }

        /// <summary>
        /// Builds each entity's Indicators child, one view model per labelled rule, and then the
        /// group over them, and records the group in Groups.
        /// </summary>
        static void Over(GameObject entity, params (string text, EntityIndicationRule rule)[] indicators)
        {
            PlayerLoopRunner.Build(() =>
            {
                var root = UIJobs.Child(entity, "Indicators");
                var models = indicators.Select(i => (object)Indicator(root, i.text, i.rule)).ToArray();
                Groups.Add(UIJobs.Add<EntityIndicatorGroupUIViewModel>(root, "Indicators", models));
            });
        }

        /// <summary>
        /// Runs one input line and then twelve frames. An unknown word throws ArgumentException,
        /// while dump only runs the frames and prints.
        /// </summary>
        static string Field(string line)
        {
            var w = line.Split(' ');
            // Applies the named status effect to Ellie with Potion as the giver type.
            if (w[0] == "apply") StatusEffectUtility.Apply(GrabbingJob.Ellie.gameObject, w[1], StatusEffect.GiverType.Potion, null, null, null);
            else if (w[0] == "lua") Lua.Run(line.Substring(4));
            else if (w[0] == "time") TimeManager.SetCurrentHourAndMinute(int.Parse(w[1]), int.Parse(w[2]));
            else if (line == "dig") { Ring.Show(); Ring.StartMiniGame(); }
            else if (line == "judge") Ring.JudgeScore();
            else if (line == "stop") { Ring.EndMiniGame(); Ring.Hide(); }
            else if (line == "effect on") Object.Instantiate(new GameObject("Sparkle"), Effects.transform);
            else if (line == "effect off") Object.Destroy(Effects.transform.GetChild(0).gameObject);
            else if (line == "refresh") Graphs.Start(new GameObject("Refresher"), new object[0], new RefreshAllIndicatorGroupsActionTask());
            else if (new[] { "walk", "grab", "look", "release", "wait" }.Contains(w[0])) GrabbingJob.Do(line);
            else if (line != "dump") throw new System.ArgumentException("unknown line");
            PlayerLoopRunner.RunFrames(12);
            // Each group is named by its parent, which is the entity, followed by its displayed
            // indicator's name or "-" when none qualifies.
            var shown = Groups.Select(g => $"{g.transform.parent.name} {(g.DisplayingIndicator ? g.DisplayingIndicator.name : "-")}");
            return string.Join(", ", shown) + $"; status icons {GrabbingJob.Ellie.GetComponentsInChildren<StatusEffectIndicator>().Length}, ring score {Ring.Data.CurrentScore}";
        }

        /// <summary>
        /// Every indicator's rules list is pause, then HUD visibility, then the given rule. The
        /// label is used both as the child's name and as the icon text, so the field output and the
        /// on-screen text match.
        /// </summary>
        static EntityIndicatorUIViewModel Indicator(GameObject parent, string text, EntityIndicationRule rule)
        {
            var go = UIJobs.Child(parent, text);
            go.AddComponent<EntityIndicatorUIView>();
            var indicator = go.AddComponent<EntityIndicatorUIViewModel>();
            indicator.Rules = new List<EntityIndicationRule> { new PauseIndicationRule(), new HUDVisibilityIndicationRule(), rule };
            UIJobs.Child(go, "Icon").AddComponent<TextMeshProUGUI>().text = text;
            return indicator;
        }

        /// <summary>
        /// Joins the texts currently on screen, or "none" when there are none.
        /// </summary>
        static string Shown() => string.Join(" ", Program.ScreenTexts()) is var s && s.Length > 0 ? s : "none";

        public static int Run(string[] args, TextReader input, TextWriter output)
        {
            // Any non-blank input switches to field mode; the cauldron sequence below runs only
            // when input is empty.
            var text = input.ReadToEnd();
            if (text.Trim().Length > 0)
            {
                Field();
                output.WriteLine("start: " + Field("dump"));
                Jobs.Lines(new StringReader(text), output, null, line => output.WriteLine($"{line}: {Field(line)}"));
                return 0;
            }
            Setup();
            output.WriteLine($"start: {Shown()}");
            // A refresh is forced before the first timed wait, so the output shows the state right
            // after it.
            EntityIndicatorGroupUIViewModel.RefreshAllIndicatorGroups();
            output.WriteLine($"refreshed: {Shown()}");
            // 2.1 seconds is just past the talk bubble's 2-second timeout.
            PlayerLoopRunner.RunSeconds(2.1f);
            output.WriteLine($"after 2 s: {Shown()}");
            Holdable.Press();
            PlayerLoopRunner.RunFrames(2);
            output.WriteLine($"holding: {Shown()}");
            // Input is paused and resumed with the same info object, so the output shows the
            // groups during the pause and after it.
            var info = new PauseResumeExecuteInfo("IndicatorsJob");
            PauseController.Pause(PauseType.Input, info);
            output.WriteLine($"input paused: {Shown()}");
            PauseController.Resume(PauseType.Input, info);
            output.WriteLine($"resumed: {Shown()}");
            // 1.2 seconds go past the holdable's 1-second holding time, and the last 2.1-second
            // wait shows what remains after it.
            PlayerLoopRunner.RunSeconds(1.2f);
            output.WriteLine($"hold completed: {Shown()}");
            PlayerLoopRunner.RunSeconds(2.1f);
            output.WriteLine($"after 2 s: {Shown()}");
            return 0;
        }
    }
}
