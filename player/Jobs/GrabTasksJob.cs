// Snapping and the grabbing NodeCanvas tasks. Beside Ellie stands a pedestal that takes only the
// crate (a snapper with a name condition, its events forwarded for graphs) on a trigger zone (objects landing there
// forwarded too; the stand-in raises no trigger contacts, so none is reported entering). Ellie's graph runs the player's grab control (the release key held shows the indicator and lets go on
// release, the cancel key takes it back), the task that allows or forbids release, and the temporary key guide task
// (put down or throw). Input lines: "grab <object>", "look <x> <y>", "press <key>", "release <key>" (space releases,
// escape cancels), "allow"/"forbid" (the release task), "guide" (the key guide task), "wait <seconds>".
using System.Collections.Generic;
using System.IO;
using System.Linq;
using NodeCanvas.Framework;
using NodeCanvas.StateMachines;
using TalviNex.Grabbing;
using TalviNex.Grabbing.Data;
using TalviNex.Grabbing.Data.GrabbingObjectConditions;
using TalviNex.Grabbing.NodeCanvas;
using TalviNex.Grabbing.NodeCanvas.Temporary;
using UnityEngine;
using UnityEngine.InputSystem;

namespace TalviNex.Player
{
    public static class GrabTasksJob
    {
        static FSMOwner _control;
        static Transform _guides;

        public static void Setup()
        {
            // The project's grabbing settings: snappers and event triggers on every layer (read once a boot).
            Resources.Register(GrabbingSettings.ASSET_PATH, Rows.Asset<GrabbingSettings>("GrabbingSettings", "_snapTriggerMask", (LayerMask)~0, "_eventTriggerMask", (LayerMask)~0));
            GrabbingJob.Setup();
            Resources.Unregister(GrabbingSettings.ASSET_PATH);
            var events = GrabbingJob.Events;

            var zone = new GameObject("Porch", typeof(BoxCollider2D));
            zone.SetActive(false);
            zone.transform.position = new Vector2(-4f, 0f);
            zone.GetComponent<BoxCollider2D>().isTrigger = true;
            zone.GetComponent<BoxCollider2D>().size = new Vector2(3f, 3f);
            var trigger = zone.AddComponent<GrabbableObjectTrigger>();
            Player.Setup.Fill(trigger, 0);
            foreach (var p in typeof(GrabbableObjectTrigger).GetProperties().Where(p => typeof(UnityEngine.Events.UnityEventBase).IsAssignableFrom(p.PropertyType) && p.GetValue(trigger) == null))
                Rows.Set(trigger, p.Name, System.Activator.CreateInstance(p.PropertyType));
            var zoneForwarder = zone.AddComponent<GrabbableObjectTriggerFowarder>();
            zoneForwarder.Event_OnObjectEnter.AddListener(o => events.Add($"{o.name} enters the porch"));
            zoneForwarder.Event_OnObjectLand.AddListener(o => events.Add($"{o.name} lands on the porch"));
            zone.SetActive(true);

            var pedestal = new GameObject("Pedestal", typeof(BoxCollider2D));
            pedestal.SetActive(false);
            pedestal.transform.position = new Vector2(1f, 0f);
            pedestal.GetComponent<BoxCollider2D>().isTrigger = true;
            pedestal.GetComponent<BoxCollider2D>().size = new Vector2(1f, 1f);
            var top = UIJobs.Child(pedestal, "Top").transform;
            top.position = new Vector2(1f, 0.25f);
            var onlyCrates = ScriptableObject.CreateInstance<NameCompareCondition>();
            onlyCrates.CompareNames = new[] { "Crate" };
            var snapper = UIJobs.Add<GrabbableObjectSnapper>(pedestal, "<ConditionPresets>k__BackingField", new GrabbingObjectCondition[] { onlyCrates },
                "<SnapPositionTarget>k__BackingField", top, "<Event_OnSnapPredicated>k__BackingField", new UnityEngine.Events.UnityEvent<ObjectGrabber, GrabbableObject>(),
                "<Event_OnSnap>k__BackingField", new UnityEngine.Events.UnityEvent<ObjectGrabber, GrabbableObject>());
            var forwarder = pedestal.AddComponent<GrabbableObjectSnapperForwarder>();
            foreach (var p in typeof(GrabbableObjectSnapperForwarder).GetProperties().Where(p => typeof(UnityEngine.Events.UnityEventBase).IsAssignableFrom(p.PropertyType)))
                Rows.Set(forwarder, p.Name, System.Activator.CreateInstance(p.PropertyType));
            forwarder.Event_OnSnapPredicated.AddListener(o => events.Add($"{o.name} will snap"));
            forwarder.Event_OnSnapBy.AddListener(g => events.Add($"snapped by {g.name}"));
            pedestal.SetActive(true);

            var asset = ScriptableObject.CreateInstance<InputActionAsset>();
            var map = asset.AddActionMap("Playing");
            var releaseKey = map.AddAction("Release", InputActionType.Button, "<Keyboard>/space");
            var cancelKey = map.AddAction("CancelRelease", InputActionType.Button, "<Keyboard>/escape");
            GameInputManager.PlayerInput.actions = asset;
            GameInputManager.SwitchCurrentActionMapWithBinding("Playing", false);

            // The key guide root: child 0 holds the put-down guide, then the throw guide.
            _guides = UIJobs.Child(GrabbingJob.Ellie.gameObject, "KeyGuides").transform;
            var guideGroup = UIJobs.Child(_guides.gameObject, "Grabbing");
            UIJobs.Child(guideGroup, "PutDown");
            UIJobs.Child(guideGroup, "Throw");

            var control = new PlayableObjectGrabberControlActionTask
            {
                Grabber = new BBParameter<ObjectGrabber> { value = GrabbingJob.Ellie },
                Indicator = new BBParameter<Grabbing.UI.ReleaseIndicator> { value = GrabbingJob.Indicator },
                ReleaseInput = new BBParameter<InputActionReference> { value = InputActionReference.Create(releaseKey) },
                CancelReleaseInput = new BBParameter<InputActionReference> { value = InputActionReference.Create(cancelKey) },
            };
            // Ellie's graph is in its carrying state while she carries something (as its transitions on the grab events take it).
            _control = Graphs.Start(new GameObject("EllieGraph"), new object[0], control);
            _control.StopBehaviour();
            GrabbingJob.Ellie.Event_OnGrab.AddListener(_ => _control.StartBehaviour());
            GrabbingJob.Ellie.Event_OnRelease.AddListener(_ => _control.StopBehaviour());
        }

        static void RunTask(ActionTask task)
        {
            var owner = new GameObject("Task").AddComponent<FSMOwner>();
            Graphs.Start(owner.gameObject, new object[0], task);
            PlayerLoopRunner.RunFrames(2);
            Object.Destroy(owner.gameObject);
        }

        public static string State()
        {
            var ellie = GrabbingJob.Ellie;
            var crate = GrabbingJob.Things["Crate"].transform.position;
            var guides = string.Join(" ", _guides.GetChild(0).Cast<Transform>().Where(t => t.gameObject.activeSelf).Select(t => t.name));
            return $"carrying {(ellie.IsGrabbing ? ellie.GrabbingObject.name : "nothing")}, allow release {ellie.AllowRelease}, indicator {(GrabbingJob.Indicator.IsVisible ? "shown" : "hidden")}, " +
                $"crate at {crate.x:0.00},{crate.y:0.00}, guides {(guides.Length > 0 ? guides : "none")}";
        }

        public static void Do(string line)
        {
            var w = line.Split(' ');
            if (w[0] == "press") InputSystem.PressKey(w[1]);
            else if (w[0] == "release" && w.Length > 1) InputSystem.ReleaseKey(w[1]);
            else if (line == "allow" || line == "forbid")
                RunTask(new SetAllowReleaseActionTask { Grabber = new BBParameter<ObjectGrabber> { value = GrabbingJob.Ellie },
                    Mode = new BBParameter<SetAllowReleaseActionTask.SetMode> { value = line == "allow" ? SetAllowReleaseActionTask.SetMode.Allow : SetAllowReleaseActionTask.SetMode.Disallow } });
            else if (line == "guide")
                RunTask(new Ellie_UpdateObjectGrabberKeyGuide { Grabber = new BBParameter<ObjectGrabber> { value = GrabbingJob.Ellie },
                    KeyGuideRootTransform = new BBParameter<Transform> { value = _guides } });
            else { GrabbingJob.Do(line); return; }
            PlayerLoopRunner.RunFrames(2);
        }

        static readonly string[] Example = { "grab Crate", "wait 0.3", "guide", "press space", "press escape", "release escape", "release space", "forbid", "press space",
            "release space", "allow", "press space", "release space", "wait 0.5", "grab Ball", "guide", "look -1 0", "wait 0.3", "press space", "release space", "wait 1.5" };

        public static int Run(string[] args, TextReader input, TextWriter output)
        {
            Setup();
            output.WriteLine("start: " + State());
            Jobs.Lines(input, output, Example, line =>
            {
                GrabbingJob.Events.Clear();
                Do(line);
                output.WriteLine($"{line}: {State()}" + (GrabbingJob.Events.Count > 0 ? "; " + string.Join(", ", GrabbingJob.Events) : ""));
            });
            return 0;
        }
    }
}
