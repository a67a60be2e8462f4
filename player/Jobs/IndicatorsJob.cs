// Job 8 (114): indicators above an entity. A group holds a holding-gauge indicator (shown while the entity's Holdable
// is held) over a talk bubble that times out; the group shows the qualified one of highest priority, none while paused.
// `indicators rules`: the interaction job's barrel carries a group with an interact prompt (shown while the player's
// hand targets the barrel) over a sparkle (shown while its effect container holds an effect); a graph's
// RefreshAllIndicatorGroupsActionTask refreshes the groups. Input lines: "goto x y" walks the player (the interaction
// job's), "sparkle"/"fade" spawns or removes the barrel's effect, or `wait`, `dump`.
using System.Collections.Generic;
using System.IO;
using TalviNex.UI.EntityIndication.ViewModels;
using TalviNex.UI.EntityIndication.ViewModels.Rules;
using TalviNex.UI.EntityIndication.Views;
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace TalviNex.Player
{
    public static class IndicatorsJob
    {
        public static EntityIndicatorGroupUIViewModel Group;
        public static Holdable Holdable;

        public static void Setup()
        {
            PauseController.Reset();
            HUDVisibilityController.Reset(false);
            Boot.Start("Village", Build);
        }

        static void Build(Scene scene)
        {
            var entity = new GameObject("Cauldron");
            entity.SetActive(false);
            Holdable = UIJobs.Add<Holdable>(entity, "_holdingTime", 1f, "_durationRatiosPerStage", new[] { 1f });
            var root = UIJobs.Child(entity, "Indicators");
            var hold = Indicator(root, "[hold gauge]", Rows.Make<HoldableIndicationRule>("Holdable", Holdable));
            var bubble = Indicator(root, "[talk bubble]", Rows.Make<TimeoutIndicationRule>("Duration", 2f));
            Group = UIJobs.Add<EntityIndicatorGroupUIViewModel>(root, "Indicators", new object[] { hold, bubble });
            entity.SetActive(true);
        }

        static EntityIndicatorUIViewModel Indicator(GameObject parent, string text, EntityIndicationRule rule)
        {
            var go = UIJobs.Child(parent, text);
            go.AddComponent<EntityIndicatorUIView>();
            var indicator = go.AddComponent<EntityIndicatorUIViewModel>();
            indicator.Rules = new List<EntityIndicationRule> { new PauseIndicationRule(), new HUDVisibilityIndicationRule(), rule };
            UIJobs.Child(go, "Icon").AddComponent<TextMeshProUGUI>().text = text;
            return indicator;
        }

        static string Shown() => string.Join(" ", Program.ScreenTexts()) is var s && s.Length > 0 ? s : "none";

        public static void Rules(TextReader input, TextWriter output)
        {
            InteractionJob.Setup();
            var barrel = GameObject.Find("Barrel");
            var effects = UIJobs.Child(barrel, "Effects");
            var root = UIJobs.Child(barrel, "Indicators");
            root.SetActive(false);
            var prompt = Indicator(root, "[interact]", Rows.Make<InteractIndicationRule>("<Interactable>k__BackingField", barrel.GetComponent<TalviNex.Interaction.Interactable>()));
            var sparkle = Indicator(root, "[sparkle]", Rows.Make<EffectIndicationRule>("<EffectContainer>k__BackingField", effects));
            UIJobs.Add<EntityIndicatorGroupUIViewModel>(root, "Indicators", new object[] { prompt, sparkle });
            foreach (var icon in root.GetComponentsInChildren<TextMeshProUGUI>(true)) icon.gameObject.SetActive(false);
            root.SetActive(true);
            Graphs.Start(new GameObject("Refresher"), new object[0], new UI.EntityIndication.NodeCanvas.RefreshAllIndicatorGroupsActionTask());
            PlayerLoopRunner.RunFrames(2);
            output.WriteLine($"start (graph refreshed the groups): {Shown()}");
            Program.Play(input, output, line =>
            {
                if (line.StartsWith("goto ")) InteractionJob.Do(line);
                else if (line == "sparkle") UIJobs.Child(effects, "Sparkle");
                else if (line == "fade") Object.Destroy(effects.transform.GetChild(0).gameObject);
                else return false;
                output.WriteLine($"{line}: {Shown()}");
                return true;
            });
        }

        public static int Run(string[] args, TextReader input, TextWriter output)
        {
            if (args.Length > 0 && args[0] == "rules") { Rules(input, output); return 0; }
            Setup();
            output.WriteLine($"start: {Shown()}");
            EntityIndicatorGroupUIViewModel.RefreshAllIndicatorGroups();
            output.WriteLine($"refreshed: {Shown()}");
            PlayerLoopRunner.RunSeconds(2.1f);
            output.WriteLine($"after 2 s: {Shown()}");
            Holdable.Press();
            PlayerLoopRunner.RunFrames(2);
            output.WriteLine($"holding: {Shown()}");
            var info = new PauseResumeExecuteInfo("IndicatorsJob");
            PauseController.Pause(PauseType.Input, info);
            output.WriteLine($"input paused: {Shown()}");
            PauseController.Resume(PauseType.Input, info);
            output.WriteLine($"resumed: {Shown()}");
            PlayerLoopRunner.RunSeconds(1.2f);
            output.WriteLine($"hold completed: {Shown()}");
            PlayerLoopRunner.RunSeconds(2.1f);
            output.WriteLine($"after 2 s: {Shown()}");
            return 0;
        }
    }
}
