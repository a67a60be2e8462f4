// The tool wheel. Tab opens it (the "UI.ToolSelector" map), a digit picks a tool directly (equipping it
// and closing an open wheel), an unavailable tool equips nothing, enter equips the slot the wheel has selected (the arrows move
// the selection).
using System.IO;
using TalviNex.Input;
using TalviNex.UI.ToolSelector.ViewModels;
using TalviNex.UI.ToolSelector.Views;
using UnityEngine;
using UnityEngine.InputSystem;

namespace TalviNex.Player
{
    /// <summary>
    /// Static harness: Setup wires input maps, four tools and the wheel UI; Digit, Scroll and Key
    /// feed input and run frames, and State prints the result.
    /// </summary>
    public static class ToolWheelJob
    {
        public static ToolController Tools;
        public static ToolSelectorUIViewModel Wheel;
        /// <summary>
        /// State reads the CanvasGroup alpha on this list to tell whether the slots are visible.
        /// </summary>
        public static ToolSlotListUIView List;

        public static void Setup()
        {
            // The scene callback is empty, so the player and HUD are built after boot.
            Boot.Start("Village", _ => { });
            var asset = ScriptableObject.CreateInstance<InputActionAsset>();
            var playing = asset.AddActionMap("Playing");
            // "Playing" holds the open, digit and scroll actions; the wheel map below has its own
            // digit, submit and navigate actions.
            playing.AddAction("Open ToolSelector", InputActionType.Button, "<Keyboard>/tab");
            // The digit keys stand for the game's "Change Tool Digit" binding, whose value is the digit pressed.
            playing.AddAction("Change Tool Digit", InputActionType.Value, "<Keyboard>/1");
            // The mouse wheel's stand-in: a press of "e" scrolls to the next tool.
            playing.AddAction("Change Tool", InputActionType.Value, "<Keyboard>/e");
            var wheelMap = asset.AddActionMap("UI.ToolSelector");
            // The same key is bound in the wheel map, so digits still work once "UI.ToolSelector"
            // is the current map.
            wheelMap.AddAction("Change Tool Digit", InputActionType.Value, "<Keyboard>/1");
            var submit = wheelMap.AddAction("Submit", InputActionType.Button, "<Keyboard>/enter");
            var navigate = wheelMap.AddAction("Navigate", InputActionType.Value);
            // The four arrow keys make a 2D vector; the list view reads it through the Navigate
            // reference it is given.
            navigate.AddCompositeBinding("2DVector").With("Up", "<Keyboard>/upArrow").With("Down", "<Keyboard>/downArrow").With("Left", "<Keyboard>/leftArrow").With("Right", "<Keyboard>/rightArrow");
            // The new asset must be in place before a map of it can be switched to.
            GameInputManager.PlayerInput.actions = asset;
            GameInputManager.SwitchCurrentActionMapWithBinding("Playing", false);

            var player = new GameObject("Player");
            // Inactive while tools and the controller get their serialized fields, so enable-time
            // code sees them set.
            player.SetActive(false);
            var toolHolder = UIJobs.Child(player, "Tools");
            var tools = new System.Collections.Generic.List<Tool>();
            foreach (var type in new[] { Tool.Type.Hand, Tool.Type.FishingRod, Tool.Type.ButterflyNet, Tool.Type.Quill })
                tools.Add(UIJobs.Add<Tool>(UIJobs.Child(toolHolder, type.ToString()), "_toolType", type, "_isAvailable", type != Tool.Type.ButterflyNet));
            Tools = UIJobs.Add<ToolController>(toolHolder, "_tools", tools);
            player.AddComponent<PlayerInputController>();
            var hud = new GameObject("ToolSelector");
            hud.SetActive(false);
            var listObject = UIJobs.Child(hud, "Slots");
            var slots = new System.Collections.Generic.List<ToolSlotUIView>();
            // There are four slot views, one per tool, each with a "Selected" child.
            for (int i = 0; i < 4; i++)
            {
                var slot = UIJobs.Child(listObject, "Slot" + i);
                slots.Add(UIJobs.Add<ToolSlotUIView>(slot, "_selectedView", UIJobs.Child(slot, "Selected")));
            }
            // The navigate and submit references are built from the wheel map's actions, so they
            // respond only while that map is current.
            List = UIJobs.Add<ToolSlotListUIView>(listObject, "_slots", slots, "_canvasGroup", listObject.AddComponent<CanvasGroup>(),
                "_navigateActionReference", InputActionReference.Create(navigate), "_submitActionReference", InputActionReference.Create(submit));
            Wheel = UIJobs.Add<ToolSelectorUIViewModel>(hud, "_toolController", Tools, "_toolSlotListView", List);
            player.SetActive(true);
            hud.SetActive(true);
            // Two frames let the newly activated components start before anything is read.
            PlayerLoopRunner.RunFrames(2);
        }

        public static void Digit(int digit)
        {
            // The digit is queued as the value of the one bound key, held for a frame, then set
            // back to 0, so the action reads one digit press.
            InputSystem.QueueValue("<Keyboard>/1", digit);
            PlayerLoopRunner.RunFrames(1);
            InputSystem.QueueValue("<Keyboard>/1", 0);
            // The 30 frames let the equip and the wheel closing finish before State is read.
            PlayerLoopRunner.RunFrames(30);
        }

        /// <summary>One notch of the wheel (released first, in case an earlier press left the key down).</summary>
        public static void Scroll()
        {
            InputSystem.QueueValue("<Keyboard>/e", 0);
            PlayerLoopRunner.RunFrames(1);
            // Release, press, release, one frame each, gives exactly one 0 to 1 change.
            InputSystem.QueueValue("<Keyboard>/e", 1);
            PlayerLoopRunner.RunFrames(1);
            InputSystem.QueueValue("<Keyboard>/e", 0);
            PlayerLoopRunner.RunFrames(1);
        }

        public static void Key(string key)
        {
            InputSystem.QueueKey(key);
            // Each key press gets 30 frames, so opening and closing the wheel have finished before
            // the next input.
            PlayerLoopRunner.RunFrames(30);
        }

        public static string State() => $"in hand {Tools.CurrentToolType}, wheel {(Wheel.IsShowing ? "open" : "closed")}, " +
            $"map {GameInputManager.PlayerInput.currentActionMap.name}, list visible {List.GetComponent<CanvasGroup>().alpha > 0}";

        /// <summary>
        /// Each line shows the state after its input; the final "left twice, enter" moves the
        /// selection two slots from where the reopened wheel starts.
        /// </summary>
        public static int Run(string[] args, TextReader input, TextWriter output)
        {
            Setup();
            output.WriteLine("start: " + State());
            Key("tab");
            output.WriteLine("tab: " + State());
            Digit(2);
            output.WriteLine("digit 2 in the open wheel: " + State());
            Digit(3);
            output.WriteLine("digit 3 (net, unavailable): " + State());
            Digit(4);
            output.WriteLine("digit 4 with the wheel closed: " + State());
            Key("tab");
            Key("enter");
            output.WriteLine("tab, enter: " + State());
            Key("tab");
            Key("left");
            Key("left");
            Key("enter");
            output.WriteLine("tab, left twice, enter: " + State());
            return 0;
        }
    }
}
