// Job (153, 154): the scene helpers. The village's HUD canvas takes its sorting layer and order from its SortingLayerData
// at start (one canvas without data falls back to Default); the forest level's root, PositionSetter, puts the level at
// its stored place when enabled. Ellie's lantern light turns to her look (TransformFacer); a lantern she takes
// (ObjectHoldUtility) goes behind or before her and flips on each new look direction (DirectionEvents), and
// her MovementChecker reports when she starts and stops walking. Input lines: "look <x> <y>", "walk <dx> <dy>" (over one
// second, then a second's rest), "take Lantern", "release", "reenable" (the forest level off and on).
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace TalviNex.Player
{
    public static class SceneHelpersJob
    {
        public static readonly List<string> Events = new List<string>();
        static GameObject _ellie, _level;

        public static void Setup()
        {
            Events.Clear();
            // The lantern's sprite goes behind Ellie when she looks up, in front when she looks down, and flips to her side.
            Player.Setup.Prefab("Lantern", go =>
            {
                var d = go.AddComponent<Utility.DirectionEvents>();
                var sprite = go.AddComponent<SpriteRenderer>();
                d.OnLookingUp.AddPersistentListener(sprite, "sortingOrder", -1);
                d.OnLookingDown.AddPersistentListener(sprite, "sortingOrder", 1);
                foreach (var left in new[] { d.OnLookingLeft, d.OnLookingLeftUp, d.OnLookingLeftDown }) left.AddPersistentListener(sprite, "flipX", true);
                foreach (var right in new[] { d.OnLookingRight, d.OnLookingRightUp, d.OnLookingRightDown }) right.AddPersistentListener(sprite, "flipX", false);
            });
            Boot.Start("Village", scene =>
            {
                var data = ScriptableObject.CreateInstance<SortingLayerData>();
                data.SortingLayerName = "UI";
                data.OrderInLayer = 10;
                var hud = new GameObject("HUD", typeof(Canvas));
                UIJobs.Add<CanvasSortingLayerDataSetter>(hud, "SortingLayerData", data, "_setOnStart", true, "_overrideSorting", true, "_additionalOrder", 5);
                var popup = new GameObject("Popup", typeof(Canvas));
                popup.GetComponent<Canvas>().sortingLayerName = "Popup";
                UIJobs.Add<CanvasSortingLayerDataSetter>(popup, "_setOnStart", true);
                _ellie = new GameObject("Ellie") { tag = "Player" };
                _ellie.SetActive(false);
                var look = _ellie.AddComponent<Animator>();
                var holder = UIJobs.Add<ObjectHolder>(_ellie, "_objectParent", UIJobs.Child(_ellie, "Hands").transform);
                var hands = _ellie.AddComponent<ObjectHolderInputController>();
                hands.OnStartHold += holder.Hold;
                hands.OnStartRelease += holder.Release;
                UIJobs.Add<Utility.TransformFacer>(_ellie, "_animator", look, "_targetTransforms", new[] { UIJobs.Child(_ellie, "LanternLight").transform }, "_length", 1f);
                var moving = _ellie.AddComponent<MovementChecker>();
                moving.TransformToCheck = _ellie.transform;
                moving.OnMovement.AddListener(() => Events.Add("Ellie started walking"));
                moving.OnStoppedMovement.AddListener(() => Events.Add("Ellie stopped"));
                _ellie.SetActive(true);
            });
            SceneManager.RegisterSceneBuilder("Forest", scene =>
            {
                _level = new GameObject("PositionSetter");
                _level.SetActive(false);
                UIJobs.Add<PositionSetter>(_level, "_position", new Vector3(100, 0, 0), "_updatePositionOnEnabled", true);
                _level.SetActive(true);
            });
            SceneManager.LoadScene("Forest", LoadSceneMode.Additive);
            PlayerLoopRunner.FlushSceneLoads();
            PlayerLoopRunner.RunFrames(1);
        }

        static string Canvas(string name) { var c = GameObject.Find(name).GetComponent<Canvas>(); return $"{name} canvas: layer {c.sortingLayerName}, order {c.sortingOrder}, override {c.overrideSorting}"; }

        static string Held() { var t = _ellie.transform.Find("Hands"); var l = t.childCount > 0 ? t.GetChild(0).GetComponent<SpriteRenderer>() : null; return l ? $"lantern order {l.sortingOrder}, flipped {l.flipX}" : "empty hands"; }

        static string Light() { var t = _ellie.transform.Find("LanternLight"); return $"light at {t.localPosition}, turned {t.rotation.eulerAngles.z:0}"; }

        public static void Do(string line, TextWriter output)
        {
            var w = line.Split(' ');
            Events.Clear();
            if (w[0] == "look")
            {
                var look = _ellie.GetComponent<Animator>();
                look.SetFloat("Look X", float.Parse(w[1]));
                look.SetFloat("Look Y", float.Parse(w[2]));
                PlayerLoopRunner.RunFrames(1);
                output.WriteLine($"{line}: {Light()}; {Held()}");
                return;
            }
            if (w[0] == "walk")
            {
                var step = new Vector3(float.Parse(w[1]), float.Parse(w[2]), 0) / 60f;
                for (int i = 0; i < 60; i++) { _ellie.transform.position += step; PlayerLoopRunner.RunFrames(1); }
                PlayerLoopRunner.RunSeconds(1f);
            }
            else if (w[0] == "take") ObjectHoldUtility.HoldObject(_ellie, w[1]);
            else if (w[0] == "release") ObjectHoldUtility.ReleaseObject(_ellie);
            else if (w[0] == "reenable") { _level.transform.position = Vector3.zero; _level.SetActive(false); _level.SetActive(true); }
            else throw new System.ArgumentException($"no '{w[0]}'");
            PlayerLoopRunner.RunFrames(1);
            output.WriteLine($"{line}: Ellie at {_ellie.transform.position}, {Held()}, forest level at {_level.transform.position}; {string.Join(", ", Events)}");
        }

        public static int Run(string[] args, TextReader input, TextWriter output)
        {
            Setup();
            output.WriteLine(Canvas("HUD") + "; " + Canvas("Popup"));
            output.WriteLine($"forest level loaded at {_level.transform.position}");
            Jobs.Lines(input, output, new[] { "look 0 0", "take Lantern", "look -1 0", "look 0 1", "look 1 0.5", "look 0 -1", "walk 3 0", "walk 0 0.005", "release", "reenable" }, line => Do(line, output));
            return 0;
        }
    }
}
