// HUD, vehicle and tool tasks: two graphs (a cutscene and a dialogue) hide the quest and tool HUD; the HUD
// shows again only once both have shown it (the basic HUD untouched); a graph bans mounting the broomstick and lifts the
// ban; a condition lets the graph on only while the tool in hand is one of its list.
using System.Collections.Generic;
using System.IO;
using TalviNex.NodeCanvas;
using UnityEngine;
using static TalviNex.Player.Graphs;

namespace TalviNex.Player
{
    public static class HudTasksJob
    {
        public static void Setup()
        {
            ToolsJob.Setup();
            ToolsJob.Tools.SetAvailableAllTools();
            ToolsJob.Tools.EquipTool(Tool.Type.FishingRod);
        }

        public static void Run(string graph, global::NodeCanvas.Framework.ActionTask task)
        {
            Start(new GameObject(graph), new object[0], Fsm(task));
            PlayerLoopRunner.RunFrames(1);
        }

        public static string Hud() => $"quest {(HUDVisibilityController.IsShowed(HUDType.Quest) ? "shown" : "hidden")}, tool {(HUDVisibilityController.IsShowed(HUDType.Tool) ? "shown" : "hidden")}, " +
            $"basic {(HUDVisibilityController.IsShowed(HUDType.Basic) ? "shown" : "hidden")}";

        public static string Check(params Tool.Type[] types)
        {
            var owner = Start(ToolsJob.Tools.gameObject, new object[0], Fsm(null, new CheckCurrentToolType { CheckType = new List<Tool.Type>(types) }, null));
            PlayerLoopRunner.RunFrames(2);
            var passed = !owner.isRunning || owner.currentRootStateName != "Idle";
            owner.StopBehaviour();
            return passed ? "passes" : "holds";
        }

        public static int Run(string[] args, TextReader input, TextWriter output)
        {
            Setup();
            Run("Cutscene", new ControlHUD { HUDType = HUDType.Quest | HUDType.Tool, On = false });
            Run("Dialogue", new ControlHUD { HUDType = HUDType.Quest | HUDType.Tool, On = false });
            output.WriteLine($"two graphs hide it: {Hud()}");
            Run("Dialogue", new ControlHUD { HUDType = HUDType.Quest | HUDType.Tool, On = true });
            output.WriteLine($"one shows it: {Hud()}");
            Run("Cutscene", new ControlHUD { HUDType = HUDType.Quest | HUDType.Tool, On = true });
            output.WriteLine($"both show it: {Hud()}");
            Run("Race", new BanMountVehicle { IsBanned = true });
            var banned = PlayerVehicleForceBanController.IsForceBanned;
            Run("Race", new BanMountVehicle { IsBanned = false });
            output.WriteLine($"broomstick banned {banned}, then {PlayerVehicleForceBanController.IsForceBanned}");
            output.WriteLine($"holding the {ToolsJob.Tools.CurrentToolType}: rod or net {Check(Tool.Type.FishingRod, Tool.Type.ButterflyNet)}, quill {Check(Tool.Type.Quill)}");
            return 0;
        }
    }
}
