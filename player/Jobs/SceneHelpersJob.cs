// The scene helpers on a character and the screen. A marker set to (3, 2) when it is switched on; a canvas
// taking its sorting layer and order (+2) from its sorting data at start; a torch held out in front of Ellie as she
// turns; her direction events as she looks right, then down, a shade right of down (still down), then down-right; a
// movement checker telling when she starts and stops moving; a camera shake of force 2 for 1 s that decays to nothing;
// a wait for the camera brain's blend to end.
using System.Collections;
using System.Collections.Generic;
using System.IO;
using Cinemachine;
using TalviNex.Utility;
using UnityEngine;

namespace TalviNex.Player
{
    /// <summary>
    /// Every check writes into the shared Log, through event listeners or a coroutine. Run reads
    /// the log back with Flush after each step, so each printed line shows only the events raised
    /// since the print before it.
    /// </summary>
    public static class SceneHelpersJob
    {
        /// <summary>
        /// Static and shared by all listeners and the Wait coroutine. It keeps its entries between
        /// calls until Flush or the clear at the start of Run empties it.
        /// </summary>
        static readonly List<string> Log = new List<string>();

        /// <summary>
        /// An empty MonoBehaviour whose only use is to give the static code an object to start
        /// coroutines on.
        /// </summary>
        class Host : MonoBehaviour { }

        /// <summary>
        /// Joins the pending entries with ", " and then empties the list, so a step that logged
        /// nothing prints as an empty string.
        /// </summary>
        static string Flush()
        {
            var text = string.Join(", ", Log);
            Log.Clear();
            return text;
        }

        public static int Run(string[] args, TextReader input, TextWriter output)
        {
            // Cleared first because the static list may still hold entries left from an earlier
            // run in the same process.
            Log.Clear();
            Boot.Start(null, null);
            GameObject marker = null, canvas = null, ellie = null;
            PlayerLoopRunner.Build(() =>
            {
                marker = new GameObject("Marker");
                // The marker is built inactive so its fields are set before Unity calls its
                // OnEnable. It is switched on only later, after the canvas and Ellie have had two
                // frames.
                marker.SetActive(false);
                var setter = marker.AddComponent<PositionSetter>();
                Rows.Set(setter, "_position", new Vector3(3, 2, 0));
                Rows.Set(setter, "_updatePositionOnEnabled", true);
                canvas = new GameObject("HudCanvas", typeof(Canvas));
                var sorting = canvas.AddComponent<CanvasSortingLayerDataSetter>();
                // The sorting data carries layer UI and order 10. The setter is told to set these
                // on start, to override sorting and to add 2 to the order.
                sorting.SortingLayerData = Rows.Asset<SortingLayerData>("HudSorting", "SortingLayerName", "UI", "OrderInLayer", 10);
                Rows.Set(sorting, "_setOnStart", true);
                Rows.Set(sorting, "_overrideSorting", true);
                Rows.Set(sorting, "_additionalOrder", 2);
                ellie = new GameObject("Ellie", typeof(Animator));
                var torch = new GameObject("Torch").transform;
                // Parented with worldPositionStays false, so the torch starts at Ellie's origin
                // and its local position shows only what the facer moves it by.
                torch.SetParent(ellie.transform, false);
                var facer = ellie.AddComponent<TransformFacer>();
                facer.TargetAnimator = ellie.GetComponent<Animator>();
                Rows.Set(facer, "_targetTransforms", new[] { torch });
                Rows.Set(facer, "_length", 1f);
                var directions = ellie.AddComponent<DirectionEvents>();
                directions.Animator = ellie.GetComponent<Animator>();
                directions.OnLookingRight.AddListener(() => Log.Add("looking right"));
                directions.OnLookingDown.AddListener(() => Log.Add("looking down"));
                directions.OnLookingRightDown.AddListener(() => Log.Add("looking right-down"));
                var checker = ellie.AddComponent<MovementChecker>();
                checker.TransformToCheck = ellie.transform;
                checker.OnMovement.AddListener(() => Log.Add("moving"));
                checker.OnStoppedMovement.AddListener(() => Log.Add("stopped"));
            });
            // Two frames let the new components run their start-up. The canvas setter is told to
            // act on start, so the canvas is read only after this.
            PlayerLoopRunner.RunFrames(2);
            marker.SetActive(true);
            var c = canvas.GetComponent<Canvas>();
            output.WriteLine($"marker switched on: at {marker.transform.position}; canvas: layer {c.sortingLayerName}, order {c.sortingOrder}, override {c.overrideSorting}");
            var animator = ellie.GetComponent<Animator>();
            var torchAt = ellie.transform.Find("Torch");
            // Printed before any Look value is set on the animator, to show the torch and the log
            // at rest.
            output.WriteLine($"Ellie looking nowhere: torch at {torchAt.localPosition}; {Flush()}");
            animator.SetFloat("Look X", 1f);
            PlayerLoopRunner.RunFrames(2);
            output.WriteLine($"she looks right: torch at {torchAt.localPosition}, turned {torchAt.eulerAngles.z:0}; {Flush()}");
            // Look X goes back to 0 before Look Y is set, so this step is straight down and not
            // down-right.
            animator.SetFloat("Look X", 0f);
            animator.SetFloat("Look Y", -1f);
            PlayerLoopRunner.RunFrames(2);
            output.WriteLine($"she looks down: torch at {torchAt.localPosition}, turned {torchAt.eulerAngles.z:0}; {Flush()}");
            // With Look Y still at -1, a Look X of 0.05 points only slightly right of down. Its
            // events are captured into shade before the full right turn, so the two phases print
            // apart.
            animator.SetFloat("Look X", 0.05f);
            PlayerLoopRunner.RunFrames(2);
            var shade = Flush();
            animator.SetFloat("Look X", 1f);
            PlayerLoopRunner.RunFrames(2);
            output.WriteLine($"a shade right of down: [{shade}], then down-right: [{Flush()}]");
            // Thirty frames of 0.05 each move Ellie 1.5 units along x, one step per frame, so the
            // checker sees movement on every frame. The 0.6 s that follow move nothing, which
            // gives the stop a chance to be logged.
            for (int i = 0; i < 30; i++) { ellie.transform.position += new Vector3(0.05f, 0, 0); PlayerLoopRunner.Frame(); }
            output.WriteLine($"she walks for 0.5 s: {Flush()}");
            PlayerLoopRunner.RunSeconds(0.6f);
            output.WriteLine($"she stands: {Flush()}");

            var host = new GameObject("Camera", typeof(Host), typeof(CinemachineBasicMultiChannelPerlin), typeof(CinemachineBrain));
            var noise = host.GetComponent<CinemachineBasicMultiChannelPerlin>();
            // The gain starts at zero, so any amplitude read later comes from the shake coroutine
            // alone.
            noise.m_AmplitudeGain = 0f;
            host.GetComponent<Host>().StartCoroutine(CameraUtility.ShakeCoroutine(noise, 2f, 1f));
            var amplitudes = new List<string>();
            // The waits add up to readings at 0.1 s, then 0.1 + 0.4 = 0.5 s, then 0.8 s and 1.1 s
            // after the shake starts. The last reading falls past the shake's 1 s length.
            foreach (var t in new[] { 0.1f, 0.4f, 0.3f, 0.3f })
            {
                PlayerLoopRunner.RunSeconds(t);
                amplitudes.Add($"{noise.m_AmplitudeGain:0.00}");
            }
            output.WriteLine($"a shake of 2 for 1 s, at 0.1/0.5/0.8/1.1 s: amplitude {string.Join("/", amplitudes)}");
            var brain = host.GetComponent<CinemachineBrain>();
            // A fresh blend is made active before the wait starts. The start time is taken from
            // the same game clock the coroutine logs with.
            brain.ActiveBlend = new CinemachineBlend();
            var start = UnityEngine.Time.time;
            // A local coroutine that logs into the shared Log, with the seconds since start, once
            // WaitCameraBlending lets it continue.
            IEnumerator Wait() { yield return new WaitCameraBlending(brain); Log.Add($"blend over after {UnityEngine.Time.time - start:0.0} s"); }
            host.GetComponent<Host>().StartCoroutine(Wait());
            PlayerLoopRunner.RunSeconds(0.5f);
            output.WriteLine($"waiting on the camera's blend, 0.5 s: {Flush()}");
            // The blend is cleared and two frames run, so the waiting coroutine gets a chance to
            // resume and log before Flush reads it.
            brain.ActiveBlend = null;
            PlayerLoopRunner.RunFrames(2);
            output.WriteLine($"the blend ends: {Flush()}");
            return 0;
        }
    }
}
