// Job (096): rebinding keys through InputSettingsSetter on the title's key binding table: a draft is checked for
// conflicts (a key taken from another entry leaves that entry waiting for a new key), applied to the input actions,
// saved, and loaded again at the next start.
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;

namespace TalviNex.Player
{
    public static class RebindJob
    {
        static string Keys() => string.Join(", ", new[] { "UI/Submit", "UI/Cancel" }.Select(a => $"{a} on {GameInputManager.PlayerInput.actions.FindAction(a).bindings[0].effectivePath}"));

        static string Draft(string id, string path)
        {
            var result = InputSettingsSetter.TrySetDraft(id, new InputSettingsSetter.OverrideEntry { OverridePath = path });
            return $"{id} -> {path}: {result.Result}; waiting for a key: {(InputSettingsSetter.HasPendingRebind ? string.Join(", ", new[] { "UI/Submit", "UI/Cancel" }.Where(InputSettingsSetter.IsPendingRebind)) : "none")}; unsaved {InputSettingsSetter.HasUnsavedChanges}";
        }

        public static List<string> Run()
        {
            TitleScene.Start();
            InputSettingsSetter.SetInputPreset(0);
            var lines = new List<string> { "preset 0: " + Keys() };
            lines.Add(Draft("UI/Cancel", "<Keyboard>/q"));
            InputSettingsSetter.ApplyOverrides();
            lines.Add("applied: " + Keys());
            lines.Add(Draft("UI/Cancel", "<Keyboard>/enter"));
            InputSettingsSetter.ResetDraft();
            lines.Add("draft reset: " + Keys() + $"; unsaved {InputSettingsSetter.HasUnsavedChanges}");
            TitleScene.Start();
            lines.Add("next start: " + Keys());
            return lines;
        }

        public static int Run(string[] args, TextReader input, TextWriter output)
        {
            foreach (var line in Run()) output.WriteLine(line);
            return 0;
        }
    }
}
