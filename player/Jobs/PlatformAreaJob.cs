// Board a platform in the water. Swimming Ellie interacts with the platform's interactable: she is set on
// its landing point facing up, stands (no longer swimming) and the platform lets her through; the platform's graph
// then asks for its area event (while she is on it) and its idle event (while she is not); the graph's ExitPlatformArea
// task puts her back in the water, the platform solid again.
using System.Collections.Generic;
using System.IO;
using TalviNex.Interaction;
using TalviNex.NodeCanvas.Generated;
using UnityEngine;
using UnityEngine.Events;

namespace TalviNex.Player
{
    public static class PlatformAreaJob
    {
        static readonly List<string> Log = new List<string>();
        static InteractablePlatformArea Area;
        static Swimmer Swimmer;

        public static void Setup()
        {
            Log.Clear();
            SwimJob.Setup();
            Swimmer = SwimJob.Swimmer;
            Swimmer.gameObject.name = "Ellie";
            Swimmer.gameObject.AddComponent<ObjectParent>();
            Swimmer.gameObject.AddComponent<Animator>();
            SwimJob.Water.SendMessage("OnTriggerEnter2D", Swimmer.GetComponent<Collider2D>());
            var go = new GameObject("Raft");
            go.SetActive(false);
            go.transform.position = new Vector3(5, 0, 0);
            var landing = new GameObject("Landing").transform;
            landing.SetParent(go.transform, false);
            landing.localPosition = new Vector3(0, 1, 0);
            Area = go.AddComponent<InteractablePlatformArea>();
            Rows.Set(Area, "_interactable", UIJobs.Child(go, "BoardInteractable").AddComponent<Interactable>());
            Rows.Set(Area, "_collisionCollider", go.AddComponent<BoxCollider2D>());
            Rows.Set(Area, "_targetSpace", go.GetComponent<BoxCollider2D>());
            Rows.Set(Area, "_useTargetPoint", true);
            Rows.Set(Area, "_targetPoint", landing);
            Rows.Set(Area, "_targetPointDirection", Vector2.up);
            foreach (var e in new[] { "Idle", "EnterArea", "Area", "ExitArea" })
                ((UnityEvent)TalviNex.Player.Setup.Get(Area, $"_on{e}Event")).AddListener(() => Log.Add(e));
            go.SetActive(true);
        }

        static string State()
        {
            var text = string.Join(", ", Log);
            Log.Clear();
            var animator = Swimmer.GetComponent<Animator>();
            return $"{text}; Ellie at {Swimmer.transform.position.x:0.0},{Swimmer.transform.position.y:0.0} facing ({animator.GetFloat("Look X")}, {animator.GetFloat("Look Y")}), " +
                $"swimming {Swimmer.IsSwimming}, raft passable {Area.GetComponent<BoxCollider2D>().isTrigger}";
        }

        static void Ask()
        {
            Area.InvokeOnAreaEvent();
            Area.InvokeIdleEvent();
        }

        public static int Run(string[] args, TextReader input, TextWriter output)
        {
            Setup();
            Ask();
            output.WriteLine($"swimming by, the raft's graph asks: {State()}");
            Area.GetComponentInChildren<Interactable>().Interact(Swimmer.gameObject);
            output.WriteLine($"Ellie boards the raft: {State()}");
            Ask();
            output.WriteLine($"the graph asks: {State()}");
            Graphs.Start(Area.gameObject, new object[0], new GEF_TalviNex_InteractablePlatformArea_ExitPlatformArea());
            PlayerLoopRunner.RunFrames(2);
            output.WriteLine($"its ExitPlatformArea task: {State()}");
            return 0;
        }
    }
}
