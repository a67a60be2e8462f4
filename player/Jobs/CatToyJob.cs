// The cat-toy mini-game. The toy makes a noise to call cats; the cats that hear it answer (their graph's
// part: they register with CatToyEventManager); the nearest one's FSM gets "TryStartPlaying", claims the toy and the game
// runs to success, and releasing the toy lets it call again.
using System.Collections.Generic;
using System.IO;
using NodeCanvas.StateMachines;
using ParadoxNotion.Services;
using TalviNex.Utility;
using UnityEngine;
using static TalviNex.Player.Graphs;

namespace TalviNex.Player
{
    public static class CatToyJob
    {
        /// <summary>The cat's graph state while it roams (runs until an event moves it on).</summary>
        class Roaming : global::NodeCanvas.Framework.ActionTask { }

        public static CatToyMiniGameController Toy;
        public static readonly List<string> Events = new List<string>();

        static void Cat(string name, Vector3 position, float hearing)
        {
            var cat = new GameObject(name, typeof(NoiseListener));
            cat.transform.position = position;
            Rows.Set(cat.GetComponent<NoiseListener>(), "_hearingRange", hearing);
            // The cat answers on its graph's next update, after the toy has opened the roll call.
            cat.GetComponent<NoiseListener>().OnHear.AddListener(noise =>
            {
                if (noise.Tag != "CatToy") return;
                System.Action answer = null;
                answer = () => { PlayerLoopRunner.BeforeUpdate -= answer; CatToyEventManager.ResisterAppliedAtCatToyCats(cat.transform); };
                PlayerLoopRunner.BeforeUpdate += answer;
            });
            cat.AddComponent<EventRouter>().onCustomEvent += (name_, data) =>
            {
                Events.Add($"{cat.name} got {name_}");
                if (name_ == "TryStartPlaying" && data.valueBoxed is CatToyMiniGameController toy && toy.TryStartCatApproaching(cat.transform)) toy.StartMiniGame();
            };
            Start(cat, new object[0], new Roaming());
        }

        public static void Setup()
        {
            Boot.Start(null, null);
            Events.Clear();
            Cat("Nabi", new Vector3(4, 0), 10);
            Cat("Momo", new Vector3(1, 1), 10);
            Cat("Deaf", new Vector3(0.5f, 0), 0.1f);
            var garden = new GameObject("Garden", typeof(Location));
            Toy = new GameObject("CatToy").AddComponent<CatToyMiniGameController>();
            Toy.transform.SetParent(garden.transform);
            Rows.Set(Toy, "_location", garden.GetComponent<Location>());
            Toy.transform.position = new Vector3(0, 0);
            Toy.OnMiniGameStarted += () => Events.Add("started");
            Toy.OnMiniGameCanceled += () => Events.Add("cancelled");
            Toy.OnMiniGameSuccess += () => Events.Add("success");
            Toy.OnJudge += () => Events.Add("judge");
        }

        static string Call()
        {
            var called = Toy.TryCallCats("Ellie", "CatToy");
            PlayerLoopRunner.Frame();
            return $"{called}, nearest that answered: {CatToyEventManager.FindNearestCat()?.name ?? "none"}";
        }

        public static int Run(string[] args, TextReader input, TextWriter output)
        {
            Setup();
            output.WriteLine($"call cats: {Call()}");
            output.WriteLine($"start: {Toy.TryStartMiniGame()}; [{string.Join(", ", Events)}]");
            output.WriteLine($"call again while played with: {Call()}");
            Events.Clear();
            Toy.InvokeOnJudgeEvent();
            Toy.InvokeOnSuccessEvent();
            Toy.ReleaseCatToy();
            output.WriteLine($"played: [{string.Join(", ", Events)}]");
            output.WriteLine($"call again: {Call()}");
            Toy.transform.position = new Vector3(5, 0);
            output.WriteLine($"toy moved to x 5, call: {Call()}");
            return 0;
        }
    }
}
