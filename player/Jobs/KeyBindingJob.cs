// The key binding and input preset tables the input-rebinding screen reads: groups, entries with their
// control and actions, and the presets' override paths.
using System.IO;
using System.Linq;
using TalviNex.Core.ContentDatabase;
using TalviNex.Input.KeyBinding;
using UnityEngine.InputSystem;

namespace TalviNex.Player
{
    public static class KeyBindingJob
    {
        /// <summary>
        /// Setup builds both table assets through Rows.Database, which must happen before anything
        /// reads KeyBindingTableAsset.Table or InputPresetTableAsset.Table.
        /// </summary>
        public static void Setup()
        {
            // Each action name becomes an InputActionReference to a new InputAction bound to the
            // same control path, and a null name stays a null element. For example,
            // Control("Menu", "<Keyboard>/escape", "Pause", null) yields two references, the
            // second null.
            InputControlInfo Control(string id, string control, params string[] actions) => Rows.Asset<InputControlInfo>(id, "_id", id, "_inputControl", control,
                "_inputActionReferences", actions.Select(a => (object)(a == null ? null : InputActionReference.Create(new InputAction(a, binding: control)))).ToArray());
            // The Reset and InputPreset entries below pass a null control, so they carry only
            // their type.
            KeyBindingInfo Info(KeyBindingInfo.InfoType type, InputControlInfo control) => Rows.Make<KeyBindingInfo>("_type", type, "_inputControlInfo", control);
            // The first group is the common one (Interact on <Keyboard>/e driving Interact and
            // Talk, then Reset). The second holds a read-only Menu entry and the preset entry. The
            // second preset's null OverridePath is the case Run prints as "default".
            Rows.Database(
                Rows.Asset<KeyBindingTableAsset>("KeyBindingTableAsset", "_allowedControls", new object[] { "<Keyboard>/*", "<Gamepad>/*" }, "_keyBindingGroups", new object[] {
                    Rows.Make<KeyBindingGroup>("_isCommon", true, "_keyBindingInfos", new object[] { Info(KeyBindingInfo.InfoType.Rebind, Control("Interact", "<Keyboard>/e", "Interact", "Talk")), Info(KeyBindingInfo.InfoType.Reset, null) }),
                    Rows.Make<KeyBindingGroup>("_keyBindingInfos", new object[] { Info(KeyBindingInfo.InfoType.ReadOnly, Control("Menu", "<Keyboard>/escape", "Pause", null)), Info(KeyBindingInfo.InfoType.InputPreset, null) }) }),
                Rows.Asset<InputPresetTableAsset>("InputPresetTableAsset", "_inputPresets", new object[] {
                    new InputPreset { OverrideEntries = new[] { new InputPreset.OverrideEntry { ID = "Interact", OverridePath = "<Keyboard>/f" } } },
                    new InputPreset { OverrideEntries = new[] { new InputPreset.OverrideEntry { ID = "Interact", OverridePath = null } } } }));
        }

        /// <summary>
        /// Setup runs first because every line below reads the static tables it fills.
        /// </summary>
        public static int Run(string[] args, TextReader input, TextWriter output)
        {
            Setup();
            var table = KeyBindingTableAsset.Table;
            // With the table from Setup, the common-group count is 1.
            output.WriteLine($"allowed controls: {string.Join(", ", table.AllowedControls)}; common groups: {table.KeyBindingGroups.Count(g => g.IsCommon)}");
            // Entries with no control (Reset, InputPreset) fail the Unity object test in the line
            // below, so only their type and setting flag are printed.
            foreach (var group in table.KeyBindingGroups)
            foreach (var info in group.KeyBindingInfos)
                output.WriteLine($"{(group.IsCommon ? "common" : "group")}: {info.Type} (setting {KeyBindingInfo.IsSettingType(info.Type)})" +
                    (info.InputControlInfo ? $" {info.InputControlInfo.ID} on {info.InputControlInfo.InputControl} -> {string.Join(", ", info.InputControlInfo.InputActions.Select(a => a.name))}" : ""));
            // A null OverridePath is printed as "default" through the ?? fallback.
            foreach (var preset in InputPresetTableAsset.Table.InputPresets)
                output.WriteLine("preset: " + string.Join(", ", preset.OverrideEntries.Select(e => $"{e.ID} -> {e.OverridePath ?? "default"}")));
            return 0;
        }
    }
}
