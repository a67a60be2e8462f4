// The consolidated info screen opened and closed from a graph. OpenConsolidateUI makes an unlocked page the
// current one and hands the input over from the HUD's hub to the consolidated screen; a locked page stays shut (the
// current page kept); CloseConsolidateUI closes the hub on the HUD root and hands the input back.
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using TalviNex.NodeCanvas;
using static TalviNex.ConsolidateUIManager;
using static TalviNex.Player.Graphs;

namespace TalviNex.Player
{
    public static class ConsolidateUIJob
    {
        public static List<string> Events = new List<string>();
        static bool _listening;

        public static void Setup()
        {
            HubJob.Setup();
            Events.Clear();
            if (!_listening)
            {
                UIInputControlForwardingObserver.OnDelayOpenInput += causer => Events.Add("open " + causer);
                UIInputControlForwardingObserver.OnCloseInput += causer => Events.Add("close " + causer);
                _listening = true;
            }
        }

        public static string Step(global::NodeCanvas.Framework.ActionTask task)
        {
            Events.Clear();
            var owner = Start(new GameObject("Director"), new object[0], task);
            PlayerLoopRunner.RunSeconds(1);
            return $"current page {ConsolidateUIManager.CurrentUI ?? "none"}, hub {(HubJob.Hub.IsOpened ? "open" : "closed")}, graph {(owner.isRunning ? "running" : "done")}, input [{string.Join("; ", Events)}]";
        }

        public static int Run(string[] args, TextReader input, TextWriter output)
        {
            Setup();
            HubJob.Hub.Open();
            PlayerLoopRunner.RunSeconds(1);
            output.WriteLine("hub opened: " + HubJob.State());
            GlobalVariable.Set(1, false);
            output.WriteLine("notebook locked, open Note: " + Step(new OpenConsolidateUI { ConsolidateUIID = ConsolidateUIID.Note }));
            GlobalVariable.Set(1, true);
            output.WriteLine("unlocked, open Note: " + Step(new OpenConsolidateUI { ConsolidateUIID = ConsolidateUIID.Note }));
            output.WriteLine("close: " + Step(new CloseConsolidateUI()));
            output.WriteLine("after close: " + HubJob.State());
            return 0;
        }
    }
}
