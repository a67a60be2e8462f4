// Generic graph utilities: a festival director's graph picks two of four lanterns, never the two it picked the
// time before, lights the picked ones (ControlActiveState), tells the village through the messenger who lit them, finds
// the stage in the plaza's scene.
using System.Collections.Generic;
using System.IO;
using System.Linq;
using NodeCanvas.Framework;
using TalviNex.NodeCanvas;
using UnityEngine;
using static TalviNex.Player.Graphs;

namespace TalviNex.Player
{
    /// <summary>
    /// Static state shared by Setup and Run: Setup builds the plaza scene, four lanterns and a
    /// director, and Run then starts several graphs on that one director and reads their results
    /// back.
    /// </summary>
    public static class GraphUtilitiesJob
    {
        /// <summary>
        /// Setup creates them inactive, so a lantern counts as lit exactly when Run finds its
        /// activeSelf true.
        /// </summary>
        public static List<GameObject> Lanterns;
        public static GameObject Director;
        /// <summary>
        /// One line is appended for each LanternsLit message heard; Setup clears it, so a run
        /// reports only its own messages.
        /// </summary>
        public static List<string> Heard = new List<string>();
        /// <summary>
        /// Keeps the listener from being registered again by a later Setup call, which would log
        /// every message once per registration.
        /// </summary>
        static bool _listening;

        public static void Setup()
        {
            // The plaza scene holds a Stage and a Fountain, so the FindGameObjectInScene action in
            // Run has to match on the name, not just take the scene's first object.
            Boot.Start("Plaza", scene =>
            {
                new GameObject("Stage");
                new GameObject("Fountain");
            });
            Lanterns = Enumerable.Range(1, 4).Select(i => { var l = new GameObject("Lantern" + i); l.SetActive(false); return l; }).ToList();
            Director = new GameObject("Director");
            Heard.Clear();
            if (!_listening)
            {
                // A missing or destroyed instigator is logged as "nobody".
                GameplayIngredients.Messager.RegisterMessage("LanternsLit", instigator => Heard.Add($"LanternsLit from {(instigator ? instigator.name : "nobody")}"));
                _listening = true;
            }
            // Seeds the director with Lanterns, an empty Picked list and Stage; the later graphs
            // pass no variables of their own and name these three.
            Start(Director, new object[] { "Lanterns", Lanterns, "Picked", new List<GameObject>(), "Stage", Director }, Fsm());
        }

        public static int Run(string[] args, TextReader input, TextWriter output)
        {
            Setup();
            // The seed is the first argument, or 5, so one seed always gives the same picks;
            // int.Parse throws on an argument that isn't a number.
            Random.InitState(args.Length > 0 ? int.Parse(args[0]) : 5);
            // The picking state repeats each frame: one pick a frame, remembering the last.
            var picking = Fsm(new SelectRandomGameObjectsFromList { SelectableGameObjects = Var<List<GameObject>>("Lanterns"), ResultLength = 2, RepetitionAllowanceCount = 0,
                RepetitionAllowanceProbability = 0f, SaveAs = Var<List<GameObject>>("Picked") });
            ((global::NodeCanvas.StateMachines.ActionState)picking.startState).repeatStateActions = true;
            // ToList copies the pick, so a later pick that changes or replaces Picked leaves first
            // as it was.
            var picker = Start(Director, new object[0], picking);
            var first = picker.Get<List<GameObject>>("Picked").ToList();
            // One frame lets the repeating state pick a second pair, and the shared count in the
            // output shows how many lanterns the two pairs have in common.
            PlayerLoopRunner.RunFrames(1);
            var second = picker.Get<List<GameObject>>("Picked").ToList();
            // Stopped so that it doesn't pick again while the next graph lights Picked.
            picker.StopBehaviour();
            output.WriteLine($"picked {string.Join(", ", first.Select(l => l.name))}, then {string.Join(", ", second.Select(l => l.name))} (shared: {first.Intersect(second).Count()})");
            var owner = Start(Director, new object[0], Fsm(new ControlActiveState { TargetObjects = Var<List<GameObject>>("Picked"), IsActive = true },
                new SendMessageAsGameplayIngredients { MessageToSend = "LanternsLit" },
                new FindGameObjectInScene { SceneName = "Plaza", GameObjectName = "Stage", SaveGameObjectAs = Var<GameObject>("Stage") }));
            // Three frames for the three actions to run before their effects are read.
            PlayerLoopRunner.RunFrames(3);
            var stage = owner.Get<GameObject>("Stage");
            output.WriteLine($"lit: {string.Join(", ", Lanterns.Where(l => l.activeSelf).Select(l => l.name))}; heard: {string.Join("; ", Heard)}; {stage.name} found in {stage.scene.name}");
            return 0;
        }
    }
}
