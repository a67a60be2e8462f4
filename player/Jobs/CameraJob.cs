// The camera rig. CameraManager comes from its Resources prefab, keeps the UI camera's viewport equal to the
// main camera's and reports each resolution change; when the player enters a level the follow camera cuts to the player
// (look-ahead zeroed, then eased back); a virtual-camera sequence plays its step cameras in turn with begin, end and
// cancel events, and playing it again cancels the run in progress. In the level a name tag (4 x 1) set over the player
// at (12, 4.8), beyond the view's right and top edges, is kept inside the follow camera's view with its 0.5 margin
// (UIPositionAdjuster): the job prints where.
using System.Collections.Generic;
using System.IO;
using Cinemachine;
using GameplayIngredients;
using TalviNex.Cinemachine.VirtualCamera;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.Experimental.Rendering.Universal;

namespace TalviNex.Player
{
    public static class CameraJob
    {
        public static readonly List<string> Events = new List<string>();
        public static GameObject Player;
        public static CinemachineFramingTransposer Transposer;
        public static VirtualCameraSequencePlayer Sequence;

        public static void Setup()
        {
            Events.Clear();
            Screen.SetResolution(1920, 1080, FullScreenMode.FullScreenWindow);
            Rig();
            Boot.Start("Village", _ =>
            {
                // The follow camera lives in the persistent gameplay objects, not in the level.
                var follow = new GameObject("MainFollowVCam").AddComponent<CinemachineVirtualCamera>();
                Object.DontDestroyOnLoad(follow.gameObject);
                Transposer = follow.gameObject.AddComponent<CinemachineFramingTransposer>();
                Transposer.m_LookaheadTime = 0.5f;
                Transposer.m_LookaheadSmoothing = 10f;
                Player = TalviNex.Player.Setup.Player("Player");
                follow.Follow = Player.transform;
            });
            // The level the player enters holds a sequence of two step cameras.
            UnityEngine.SceneManagement.SceneManager.RegisterSceneBuilder("Forest", _ =>
            {
                var go = new GameObject("Sequence");
                go.SetActive(false);
                Sequence = go.AddComponent<VirtualCameraSequencePlayer>();
                var step = typeof(VirtualCameraSequencePlayer).GetNestedType("CameraSequenceStep", System.Reflection.BindingFlags.NonPublic);
                object Step(string name)
                {
                    var vcam = new GameObject(name).AddComponent<CinemachineVirtualCamera>();
                    var begin = new UnityEvent<CinemachineVirtualCamera>();
                    begin.AddListener(c => Events.Add($"step {c.name} begins (priority {c.Priority})"));
                    var end = new UnityEvent<CinemachineVirtualCamera>();
                    end.AddListener(c => Events.Add($"step {c.name} ends"));
                    return Rows.Make(step, "_virtualCamera", vcam, "_onStepBegin", begin, "_onStepEnd", end);
                }
                UnityEvent<VirtualCameraSequencePlayer> Report(string what)
                {
                    var e = new UnityEvent<VirtualCameraSequencePlayer>();
                    e.AddListener(_ => Events.Add($"sequence {what}"));
                    return e;
                }
                Rows.Set(Sequence, "_cameraSequenceSteps", new[] { Step("Bridge"), Step("Tower") });
                Rows.Set(Sequence, "_startingPositionCamera", new GameObject("Hold").AddComponent<CinemachineVirtualCamera>());
                Rows.Set(Sequence, "_onSequenceBegin", Report("begins"));
                Rows.Set(Sequence, "_onSequenceEnd", Report("ends"));
                Rows.Set(Sequence, "_onSequenceCanceled", Report("cancelled"));
                go.SetActive(true);
            });
        }

        /// <summary>The camera rig's prefab: main camera (pixel perfect, Cinemachine brain) with the UI camera as its first child; <paramref name="more"/> adds a job's own components to it.</summary>
        public static void Rig(System.Action<GameObject> more = null) => TalviNex.Player.Setup.Prefab("CameraManager", go =>
        {
            var ui = new GameObject("UICamera").AddComponent<Camera>();
            ui.transform.SetParent(go.transform, false);
            UIJobs.Add<CameraManager>(go, "_mainCamera", go.AddComponent<Camera>(), "_pixelPerfectCamera", go.AddComponent<PixelPerfectCamera>(),
                "_cinemachineBrain", go.AddComponent<CinemachineBrain>(), "_uiCamera", ui);
            more?.Invoke(go);
        });

        public static int Run(string[] args, TextReader input, TextWriter output)
        {
            Setup();
            CameraManager.OnResolutionChanged += (rect, resolution, reference) => Events.Add($"resolution {resolution.x}x{resolution.y} (reference {reference.x}x{reference.y})");
            var rig = CameraManager.Instance;
            PlayerLoopRunner.RunFrames(10);
            Screen.SetResolution(1280, 720, FullScreenMode.Windowed);
            rig.MainCamera.rect = new Rect(0, 0.1f, 1, 0.8f);
            PlayerLoopRunner.RunFrames(10);
            output.WriteLine($"{string.Join("; ", Events)}; UI camera rect {rig.UICamera.rect}");
            Events.Clear();

            Player.transform.position = new Vector3(5, 5, 0);
            Manager.Get<GameLevelTransistor>().StartTransition(new GameLevelTransitionData(new[] { "Forest" }, "Forest", Player, new Vector3(30, 12, 0), false), out _);
            PlayerLoopRunner.RunFrames(2);
            output.WriteLine($"player entered Forest: follow camera at {rig.PlayerFollowCamera.transform.position}, look-ahead time {Transposer.m_LookaheadTime}");
            PlayerLoopRunner.RunSeconds(1.5f);
            output.WriteLine($"a second later: look-ahead time {Transposer.m_LookaheadTime}, smoothing {Transposer.m_LookaheadSmoothing}");
            var tag = TalviNex.Player.Setup.Obj("NameTag", null);
            tag.SetActive(false);
            tag.transform.SetParent(Player.transform, false);
            ((RectTransform)tag.transform).sizeDelta = new Vector2(4, 1);
            tag.transform.localPosition = new Vector3(12, 4.8f, 0);
            UIJobs.Add<UIPositionAdjuster>(tag, "_offset", new Vector2(0.5f, 0.5f));
            tag.SetActive(true);
            PlayerLoopRunner.RunFrames(3);
            var view = rig.MainCamera.GetSize();
            output.WriteLine($"name tag set at (12, 4.8) over the player, view {view.width:0.##} x {view.height:0.##} around it: kept at {tag.transform.localPosition.x:0.##}, {tag.transform.localPosition.y:0.##}");

            Sequence.PlaySequence();
            PlayerLoopRunner.RunFrames(10);
            output.WriteLine(string.Join("; ", Events));
            Events.Clear();
            Sequence.PlaySequence(new Vector2(3, 4));
            PlayerLoopRunner.RunFrames(3);
            Sequence.CancelSequenceManually();
            output.WriteLine($"from (3, 4), cancelled in the first step: {string.Join("; ", Events)}; cameras still active {ActiveCameras()}");
            Events.Clear();
            Sequence.PlaySequence(new Vector2(3, 4));
            PlayerLoopRunner.RunFrames(1);
            Sequence.CancelSequenceManually();
            output.WriteLine($"cancelled during the warm-up: events {Events.Count}, blends forced to cuts {CinemachineCore.GetBlendOverride != null}, cameras still active {ActiveCameras()}");
            Sequence.PlaySequence();
            PlayerLoopRunner.RunFrames(2);
            Sequence.PlaySequence();
            PlayerLoopRunner.RunFrames(10);
            output.WriteLine($"played again while running: {string.Join("; ", Events)}");
            return 0;
        }

        static string ActiveCameras() => string.Join(", ", System.Linq.Enumerable.Select(System.Linq.Enumerable.Where(Object.FindObjectsOfType<CinemachineVirtualCamera>(), c => c.name != "MainFollowVCam"), c => c.name));
    }
}
