// Rebinding keys through InputSettingsSetter on the title's key binding table: a draft is checked for
// conflicts (a key taken from another entry leaves that entry waiting for a new key), applied to the input actions,
// saved, and loaded again at the next start. Then, on a table with a common group (menu keys), a field group and a
// broom group whose mount key the field group shows read-only: a preset is chosen (the index wraps), a common key
// taking a field key asks first and on confirmation leaves the field entry waiting, a field key may not take a common
// key nor one the field group shows read-only, and the chosen preset and the applied keys come back at the next start.
using System.Collections.Generic;
using System.IO;
using System.Linq;
using TalviNex.Core.ContentDatabase;
using TalviNex.Input.KeyBinding;
using UnityEngine;
using UnityEngine.Localization;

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

        static readonly string[] Ids = { "UI/Submit", "UI/Cancel", "Player/Interact", "Broom/Mount" };

        static ContentTableBase[] Tables()
        {
            InputControlInfo Control(string id, string key) => Rows.Asset<InputControlInfo>(id.Replace('/', '_'), "_id", id, "_inputControl", key, "_useAllActionsFromControl", true);
            KeyBindingInfo Info(InputControlInfo control, KeyBindingInfo.InfoType type = KeyBindingInfo.InfoType.Rebind) => Rows.Make<KeyBindingInfo>("_type", type, "_inputControlInfo", control);
            KeyBindingGroup Group(bool common, params KeyBindingInfo[] infos) => Rows.Make<KeyBindingGroup>("_isCommon", common, "_keyBindingInfos", infos);
            var mount = Control("Broom/Mount", "<Keyboard>/f");
            InputPreset Preset(params (string Id, string Path)[] entries) => new InputPreset { DisplayName = new LocalizedString("UI", "Preset"),
                OverrideEntries = entries.Select(e => new InputPreset.OverrideEntry { ID = e.Id, OverridePath = e.Path }).ToArray() };
            return new ContentTableBase[]
            {
                Rows.Asset<KeyBindingTableAsset>("KeyBindingTableAsset", "_keyBindingGroups", new object[]
                {
                    Group(true, Info(Control("UI/Submit", "<Keyboard>/enter")), Info(Control("UI/Cancel", "<Keyboard>/escape"))),
                    Group(false, Info(Control("Player/Interact", "<Keyboard>/e")), Info(mount, KeyBindingInfo.InfoType.ReadOnly)),
                    Group(false, Info(mount)),
                }),
                Rows.Asset<InputPresetTableAsset>("InputPresetTableAsset", "_inputPresets", new object[]
                {
                    Preset(),
                    Preset(("UI/Cancel", "<Keyboard>/backspace"), ("Player/Interact", "<Keyboard>/space")),
                }),
            };
        }

        static string Try(string id, string path, bool confirm = false)
        {
            var result = InputSettingsSetter.TrySetDraft(id, new InputSettingsSetter.OverrideEntry { OverridePath = path });
            var line = $"{id} -> {path}: {result.Result}{(result.ReadOnlyConflictIDs?.Count > 0 ? " by " + string.Join(", ", result.ReadOnlyConflictIDs) : "")}; draft {Drafted()}";
            if (confirm && result.FinalizeStep != null)
            {
                result.FinalizeStep();
                line += $"; confirmed: draft {Drafted()}";
            }
            return line;
        }

        static string Drafted() => string.Join(", ", Ids.Select(id => $"{id} {(InputSettingsSetter.TryGetDraft(id, out var e) ? e.OverridePath : "default")}{(InputSettingsSetter.IsPendingRebind(id) ? " (waiting)" : "")}"));

        static string Applied() => $"preset {InputSettingsSetter.SelectedInputPresetIndex}, " + string.Join(", ", new[] { "UI/Cancel", "Player/Interact" }.Select(a => $"{a} on {GameInputManager.PlayerInput.actions.FindAction(a).bindings[0].effectivePath}"));

        public static List<string> Conflicts()
        {
            TitleScene.Assets();
            PlayerPrefs.DeleteKey("System_Settings_Input");
            Rows.Database(Tables());
            var lines = new List<string>();
            InputSettingsSetter.SetInputPreset(3);
            lines.Add("preset 3 of 2: " + Applied());
            lines.Add(Try("UI/Cancel", "<Keyboard>/space", true));
            lines.Add(Try("Player/Interact", "<Keyboard>/enter"));
            lines.Add(Try("Player/Interact", "<Keyboard>/f"));
            lines.Add(Try("Player/Interact", "<Keyboard>/x"));
            InputSettingsSetter.ApplyOverrides();
            lines.Add("applied: " + Applied());
            Rows.Database(Tables());
            lines.Add("next start: " + Applied());
            InputSettingsSetter.SetInputPreset(0);
            PlayerPrefs.DeleteKey("System_Settings_Input");
            PlayerPrefs.Save();
            return lines;
        }

        public static int Run(string[] args, TextReader input, TextWriter output)
        {
            foreach (var line in Run()) output.WriteLine(line);
            foreach (var line in Conflicts()) output.WriteLine(line);
            return 0;
        }
    }
}
