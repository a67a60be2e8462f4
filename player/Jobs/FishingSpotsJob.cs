// Fishing attraction spots: a pond's manager lights one of its spots at random intervals (10-30 s) for a while
// (5-8 s), never the same spot twice in a row; fishing pauses the timer, and fishing at the lit spot uses it up. The pond
// saves its timer and lit spot when it goes away (AutoSaveApplier) and a new pond loads them.
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;

namespace TalviNex.Player
{
    public static class FishingSpotsJob
    {
        public static GameObject Pond;

        public static GameObject MakePond(int spots = 3)
        {
            var pond = new GameObject("Pond");
            pond.SetActive(false);
            // The applier comes first: it loads on Awake, before the manager's OnEnable starts a fresh timer.
            var applier = pond.AddComponent<AutoSaveApplier>();
            var manager = pond.AddComponent<FishingAttractionSpotManager>();
            foreach (var (field, value) in new[] { ("_minInterval", 10f), ("_maxInterval", 30f), ("_minDuration", 5f), ("_maxDuration", 8f) }) Rows.Set(manager, field, value);
            Rows.Set(applier, "_savables", new Object[] { manager });
            Rows.Set(applier, "_loadTiming", AutoSaveApplier.LoadTiming.Awake);
            for (int i = 1; i <= spots; i++)
            {
                var spot = new GameObject("Spot" + i, typeof(BoxCollider2D));
                spot.transform.SetParent(pond.transform);
                Rows.Set(spot.AddComponent<FishingAttractionSpot>(), "_spriteRenderer", spot.AddComponent<SpriteRenderer>());
            }
            pond.SetActive(true);
            return pond;
        }

        public static void Setup(int seed, int spots = 3)
        {
            Boot.Start(null, null);
            Save.SaveFunction.ResetAllCaches();
            Random.InitState(seed);
            Pond = MakePond(spots);
        }

        public static string Lit() => string.Join(",", Pond.GetComponentsInChildren<FishingAttractionSpot>().Select(s => s.name)) is var lit && lit.Length > 0 ? lit : "none";

        /// <summary>Runs frames for the seconds given and notes each change of the lit spots with its time.</summary>
        public static List<string> Watch(float seconds)
        {
            var changes = new List<string>();
            var last = Lit();
            var end = UnityEngine.Time.time + seconds;
            while (UnityEngine.Time.time < end)
            {
                PlayerLoopRunner.Frame();
                var now = Lit();
                if (now != last) changes.Add($"{UnityEngine.Time.time:0.0}s {now}");
                last = now;
            }
            return changes;
        }

        static void Fishing(bool start)
        {
            var spot = Pond.GetComponentInChildren<FishingAttractionSpot>();
            ExecuteEvents.ExecuteHierarchy<IFishingEvent>(spot.gameObject, null, (handler, _) => { if (start) handler.OnStartFishing(spot); else handler.OnEndFishing(spot); });
        }

        public static int Run(string[] args, TextReader input, TextWriter output)
        {
            Setup(11);
            output.WriteLine("lit over 80 s: " + string.Join("; ", Watch(80)));
            PlayerLoopRunner.RunUntil(() => Lit() != "none", 3000);
            output.WriteLine($"{UnityEngine.Time.time:0.0}s fishing at {Lit()}");
            Fishing(true);
            output.WriteLine("20 s fishing: " + (string.Join("; ", Watch(20)) is var c && c.Length > 0 ? c : "no change"));
            Fishing(false);
            output.WriteLine("caught there: " + string.Join("; ", Watch(1)));
            PlayerLoopRunner.RunUntil(() => Lit() != "none", 3000);
            var lit = Lit();
            Pond.SetActive(false);
            Object.DestroyImmediate(Pond);
            Pond = MakePond();
            output.WriteLine($"{UnityEngine.Time.time:0.0}s pond left with {lit} lit, new pond loaded: {Lit()}");
            return 0;
        }
    }
}
