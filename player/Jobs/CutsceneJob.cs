// Timeline cutscene helpers: the track binder binds scene objects found by name to the timeline's tracks
// (group tracks walked into), the clip binder hands the named virtual cameras to the camera track's shots in timeline
// order, and the fixed updater steps the director once per physics step while the character walks its waypoints
// (Look X/Y set) and a sprite's radial fill follows its clip.
using System.IO;
using System.Linq;
using Bg.WaypointSystemForTimeline;
using Cinemachine;
using UnityEngine;
using UnityEngine.Playables;
using UnityEngine.Timeline;

namespace TalviNex.Player
{
    /// <summary>
    /// Setup stores the director, the character, the fill sprite and the two shots here so that Run
    /// and State can read them.
    /// </summary>
    public static class CutsceneJob
    {
        public static PlayableDirector Director;
        public static GameObject Ellie;
        public static SpriteRendererRadialFillAmount Gauge;
        public static CinemachineShot[] Shots;

        public static void Setup()
        {
            Boot.Start(null, null);
            Ellie = new GameObject("Ellie", typeof(Animator));
            Gauge = new GameObject("Gauge", typeof(SpriteRenderer)).AddComponent<SpriteRendererRadialFillAmount>();
            // Two virtual cameras whose names are the values the clip binder maps to.
            foreach (var name in new[] { "CloseUpCam", "WideCam" }) new GameObject(name).AddComponent<CinemachineVirtualCamera>();
            var path = new GameObject("EllieWalkPath").AddComponent<WaypointComponent>();
            // The walk path goes (0,0,0) to (4,0,0) to (4,2,0): first along x, then up y.
            path.wayPoints.AddRange(new[] { new Waypoint(Vector3.zero), new Waypoint(new Vector3(4, 0, 0)), new Waypoint(new Vector3(4, 2, 0)) });

            var timeline = ScriptableObject.CreateInstance<TimelineAsset>();
            timeline.name = "Cutscene";
            var walk = timeline.CreateTrack<CharacterMovementTrack>("Walk").CreateClip<CharacterMovementClip>();
            walk.duration = 3;
            // The clip's waypoint reference is only the exposed name "walkPath". The director
            // later resolves it to the path object through SetReferenceValue.
            Rows.Set(walk.asset, "_waypoint", new ExposedReference<WaypointComponent> { exposedName = new PropertyName("walkPath") });
            var cameras = timeline.CreateTrack<CinemachineTrack>("Cameras");
            // The wide shot is created first but starts at 1.5 s, while the close shot starts at
            // 0. Shots is ordered by start time, so index 0 is the close-up.
            var wide = cameras.CreateClip<CinemachineShot>();
            wide.start = 1.5;
            wide.duration = 1.5;
            var close = cameras.CreateClip<CinemachineShot>();
            close.start = 0;
            close.duration = 1.5;
            Shots = new[] { (CinemachineShot)close.asset, (CinemachineShot)wide.asset };
            // The shots get distinct exposed names. Run resolves each one through the director to
            // show which camera each shot received.
            Shots[0].VirtualCamera.exposedName = new PropertyName("shotA");
            Shots[1].VirtualCamera.exposedName = new PropertyName("shotB");
            var group = timeline.CreateTrack<GroupTrack>("UI");
            // The fill track lives inside the "UI" group track and plays a 2-second clip.
            timeline.CreateTrack<SpriteRendererRadialFillAmountTrack>(group, "Fill").CreateClip<SpriteRendererRadialFillAmountClip>().duration = 2;

            var cutscene = new GameObject("Cutscene");
            // Inactive until the director and binders are configured, so they wake with their
            // references set.
            cutscene.SetActive(false);
            Director = cutscene.AddComponent<PlayableDirector>();
            Director.playableAsset = timeline;
            Director.playOnAwake = false;
            // DirectorWrapMode.None stops the timeline at its end instead of looping or holding.
            // In Manual mode the director's time moves only when something steps it, which here is
            // the fixed updater.
            Director.extrapolationMode = DirectorWrapMode.None;
            Director.timeUpdateMode = DirectorUpdateMode.Manual;
            Director.SetReferenceValue(new PropertyName("walkPath"), path);
            // Only keys 0 and 2 are given, naming "Ellie" and "Gauge". Run prints every output
            // track's binding, with "-" for a track left unbound.
            Rows.Set(cutscene.AddComponent<TimelineTrackBinder>(), "_bindingObjects", new IntStringDictionary { [0] = "Ellie", [2] = "Gauge" });
            // Under outer key 0, inner keys 0 and 1 give "CloseUpCam" and "WideCam" to the camera
            // track's shots.
            Rows.Set(cutscene.AddComponent<CinemachineClipBinder>(), "_bindingObjects", new Int_IntStringDictionaryDictonary { [0] = new IntStringDictionary { [0] = "CloseUpCam", [1] = "WideCam" } });
            Rows.Set(cutscene.AddComponent<TimelineFixedUpdater>(), "_playableDirector", Director);
            cutscene.SetActive(true);
            // One frame lets the new components start and bind before Run reads the bindings.
            PlayerLoopRunner.RunFrames(1);
        }

        public static string State()
        {
            var animator = Ellie.GetComponent<Animator>();
            // Look X and Y are rounded to whole numbers, so the direction prints as steps such as
            // 1, 0 or -1.
            return $"t {Director.time:0.00}: Ellie ({Ellie.transform.position.x:0.0}, {Ellie.transform.position.y:0.0}) look ({Mathf.RoundToInt(animator.GetFloat("Look X"))}, {Mathf.RoundToInt(animator.GetFloat("Look Y"))}), fill {Gauge.FillAmount:0.00}, {Director.state}";
        }

        public static int Run(string[] args, TextReader input, TextWriter output)
        {
            Setup();
            var tracks = ((TimelineAsset)Director.playableAsset).GetOutputTracks().ToArray();
            output.WriteLine("bindings: " + string.Join(", ", tracks.Select(t => $"{t.name} -> {(Director.GetGenericBinding(t) ? Director.GetGenericBinding(t).name : "-")}")));
            output.WriteLine("shots in timeline order: " + string.Join(", ", Shots.Select(s => Director.GetReferenceValue(s.VirtualCamera.exposedName, out _)?.name ?? "-")));
            Director.Play();
            // Frame steps of 30, 60, 45 and 60, 195 frames in all, sample the cutscene at several
            // points. The last sample can show the director's state after the timeline ends.
            foreach (var step in new[] { 30, 60, 45, 60 })
            {
                PlayerLoopRunner.RunFrames(step);
                output.WriteLine(State());
            }
            return 0;
        }
    }
}
