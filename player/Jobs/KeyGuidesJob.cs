// Key guides for the active input device. The action key's guide shows the icon of the key bound on the
// device the player last used (space on the keyboard, the south button on a gamepad); a device handler raises its
// keyboard/gamepad/DualShock event and the input type is logged once per device; of the key-guide groups shown, only the
// topmost is visible. The movement guide (a group of keys, a stick) shows the icon drawn for the device kind, and a
// keyboard icon set over it ("override") wins on the keyboard only. A screen's guide controller shows its group while it
// is enabled. Input lines: a key or control (e.g. "space", "<Gamepad>/buttonSouth", "<DualShockGamepad>/buttonSouth"),
// "show <group>", "hide <group>", "override", "open <group>"/"close <group>" (the group's controller).
using System.Collections.Generic;
using System.IO;
using System.Linq;
using GameplayIngredients.Events;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.InputSystem;
using UnityEngine.UI;

namespace TalviNex.Player
{
    public static class KeyGuidesJob
    {
        public static Image Icon;
        public static Dictionary<string, KeyGuideGroup> Groups;
        public static readonly List<string> Events = new List<string>();
        static bool _listening;

        static Sprite Sprite(string name)
        {
            var sprite = UnityEngine.Sprite.Create(null, new Rect(0, 0, 16, 16), Vector2.zero);
            sprite.name = name;
            return sprite;
        }

        static KeyIconData.KeyData Keys(string scheme, params (string key, string icon)[] icons) =>
            new KeyIconData.KeyData { ControlScheme = scheme, KeyIconPairs = icons.Select(i => new KeyIconData.KeyIconPair { Key = i.key, Icon = Sprite(i.icon) }).ToList() };

        public static void Setup()
        {
            Boot.Start(null, null);
            Events.Clear();
            if (!_listening) LogManager.OnLogWritten += log => { if (log is Log_InputType) Events.Add("logged " + JsonUtility.ToJson(log).Split("\"InputType\":\"")[1].Split('"')[0]); };
            // The machine starts with only its keyboard: gamepads join when the player first presses them.
            foreach (var device in InputSystem.devices.ToArray()) if (!(device is Keyboard)) InputSystem.RemoveDevice(device);
            var asset = ScriptableObject.CreateInstance<InputActionAsset>();
            asset.AddControlScheme("Keyboard").WithRequiredDevice("<Keyboard>");
            asset.AddControlScheme("Gamepad").WithRequiredDevice("<Gamepad>");
            var action = asset.AddActionMap("Playing").AddAction("Action", InputActionType.Button, "<Keyboard>/space");
            action.AddBinding("<Gamepad>/buttonSouth");
            GameInputManager.PlayerInput.actions = asset;
            GameInputManager.SwitchCurrentActionMapWithBinding("Playing", false);
            var icons = ScriptableObject.CreateInstance<KeyIconData>();
            icons.KeyDataList = new List<KeyIconData.KeyData> { Keys("Keyboard", ("space", "key-space")), Keys("Gamepad", ("buttonSouth", "pad-south")) };
            Resources.Unregister(nameof(KeyIconData));
            Resources.Register(nameof(KeyIconData), icons);
            Rows.Set(typeof(KeyIconData), "_instance", null);

            var hud = new GameObject("KeyGuides", typeof(RectTransform));
            hud.SetActive(false);
            Icon = Player.Setup.Add<Image>(hud.transform, "ActionIcon");
            UIJobs.Add<KeyGuideIconSetter>(hud, "_inputAction", new InputAssetAction { asset = asset, path = "Playing/Action" }, "_icons", new[] { Icon });
            var handler = UIJobs.Add<InputDeviceChangeEventHandler>(UIJobs.Child(hud, "DeviceEvents"));
            foreach (var kind in new[] { "Keyboard", "Gamepad", "DualShock4" })
                ((UnityEvent)Player.Setup.Get(handler, "_onChange" + kind)).AddListener(() => Events.Add(kind.ToLower() + " event"));
            Groups = new[] { "Field", "Menu", "Popup" }.ToDictionary(n => n, n => UIJobs.Child(hud, n).AddComponent<KeyGuideGroup>());
            UnityEngine.Sprite Drawn(string name) { var sprite = UnityEngine.Sprite.Create(null, new Rect(0, 0, 16, 16), Vector2.zero); sprite.name = name; return sprite; }
            MoveIcon = Player.Setup.Add<Image>(hud.transform, "MoveIcon");
            Move = UIJobs.Add<IrregularKeyGuideIconSetter>(UIJobs.Child(hud, "MoveGuide"), "_icon", MoveIcon, "_keyData",
                Rows.Asset<IrregularKeyIconData>("MoveKeys", "_keyboardIcon", Drawn("wasd"), "_gamepadIcon", Drawn("stick")));
            Override = Rows.Asset<IrregularKeyIconData>("ArrowKeys", "_keyboardIcon", Drawn("arrows"), "_gamepadIcon", Drawn("dpad"));
            Controllers = Groups.ToDictionary(g => g.Key, g => UIJobs.Add<KeyGuideGroupVisibleController>(UIJobs.Child(hud, g.Key + "Screen"), "_keyGuideGroup", g.Value));
            foreach (var controller in Controllers.Values) controller.enabled = false;
            hud.SetActive(true);
            PlayerLoopRunner.RunFrames(1);
        }

        static Image MoveIcon;
        static IrregularKeyGuideIconSetter Move;
        static IrregularKeyIconData Override;
        static Dictionary<string, KeyGuideGroupVisibleController> Controllers;

        public static string State() =>
            $"move {(MoveIcon.sprite ? MoveIcon.sprite.name : "none")}, icon {(Icon.gameObject.activeSelf && Icon.sprite ? Icon.sprite.name : "none")}, guides shown: {string.Join(" ", Groups.Where(g => g.Value.gameObject.activeSelf).Select(g => g.Key))}";

        public static void Do(string line)
        {
            var w = line.Split(' ');
            if (w[0] == "show") Groups[w[1]].Show();
            else if (w[0] == "hide") Groups[w[1]].Hide();
            else if (line == "override") Move.OverrideKeyboardIconData(Override);
            else if (w[0] == "open" || w[0] == "close") Controllers[w[1]].enabled = w[0] == "open";
            else InputSystem.QueueKey(line);
            PlayerLoopRunner.RunFrames(2);
        }

        public static int Run(string[] args, TextReader input, TextWriter output)
        {
            Setup();
            output.WriteLine($"start: {State()}" + (Events.Count > 0 ? "; " + string.Join(", ", Events) : ""));
            Jobs.Lines(input, output, new[] { "<Gamepad>/buttonSouth", "<Gamepad>/buttonSouth", "space", "<DualShockGamepad>/buttonSouth",
                "show Field", "show Menu", "show Popup", "hide Popup", "show Field", "hide Field", "override", "space", "<Gamepad>/buttonSouth", "space",
                "hide Menu", "hide Field", "open Menu", "open Popup", "close Popup", "close Menu" }, line =>
            {
                Events.Clear();
                Do(line);
                output.WriteLine($"{line}: {State()}" + (Events.Count > 0 ? "; " + string.Join(", ", Events) : ""));
            });
            return 0;
        }
    }
}
