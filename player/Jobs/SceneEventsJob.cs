// The level designers' scene-event helpers: a dialogue trigger on the hour tick, a tag-masked 2D trigger
// area, the fade-out/fade-in helper with its events, the rainbow sprite colour and objects riding on particles.
using System.Collections.Generic;
using System.IO;
using PixelCrushers;
using PixelCrushers.DialogueSystem;
using TalviNex.Time;
using UnityEngine;
using UnityEngine.Events;

namespace TalviNex.Player
{
    public static class SceneEventsJob
    {
        /// <summary>
        /// A shared log that the gate and fade listeners write to. It is cleared between sections
        /// so each output line holds only its own events.
        /// </summary>
        public static readonly List<string> Heard = new List<string>();

        public static void Setup()
        {
            Heard.Clear();
            Boot.Start("Village", _ => { });
        }

        public static int Run(string[] args, TextReader input, TextWriter output)
        {
            Setup();
            var bell = new GameObject("Bell");
            // The trigger is configured while the object is inactive, then activated, so it starts
            // with trigger and luaCode already set.
            bell.SetActive(false);
            var trigger = bell.AddComponent<CustomDialogueSystemTrigger>();
            trigger.trigger = DialogueSystemTriggerEvent.OnUpdateHour;
            // The "or 0" treats an unset Chimes as 0, so the first hour tick yields 1.
            trigger.luaCode = "Variable[\"Chimes\"] = (Variable[\"Chimes\"] or 0) + 1";
            bell.SetActive(true);
            TimeManager.SetCurrentTime(new GameDateTime(1000, 1, 1, 9));
            // Hours 9 and 10 are set while the bell is active. Hour 11 is set only after the bell
            // has been deactivated.
            TimeManager.SetCurrentTime(new GameDateTime(1000, 1, 1, 10));
            bell.SetActive(false);
            TimeManager.SetCurrentTime(new GameDateTime(1000, 1, 1, 11));
            output.WriteLine($"bell chimes: {DialogueLua.GetVariable("Chimes").AsInt}");

            // The forest holds a greeter that runs its Lua once the player has arrived there.
            UnityEngine.SceneManagement.SceneManager.RegisterSceneBuilder("Forest", _ =>
            {
                var greeter = new GameObject("Greeter");
                greeter.SetActive(false);
                var greet = greeter.AddComponent<CustomDialogueSystemTrigger>();
                greet.trigger = DialogueSystemTriggerEvent.OnAfterPlayerTransition;
                greet.luaCode = "Variable[\"Arrived\"] = true";
                greeter.SetActive(true);
            });
            var player = TalviNex.Player.Setup.Player("Player");
            // Without DontDestroyOnLoad, the player would be destroyed by the switch to the Forest
            // scene.
            Object.DontDestroyOnLoad(player);
            GlobalCoroutineRunner.StartCoroutine(SceneTransistor.StartTransitRoutine(SceneTransistor.TransitMode.Player, player, "Forest", new Vector3(2, 3, 0)));
            // Three seconds of frames give the transition time to load Forest and place the player
            // before its state is read.
            PlayerLoopRunner.RunSeconds(3f);
            output.WriteLine($"after moving to {UnityEngine.SceneManagement.SceneManager.GetActiveScene().name}: arrived {DialogueLua.GetVariable("Arrived").AsBool}, player at {player.transform.position}");

            var area = new GameObject("Gate");
            area.SetActive(false);
            var onEnter = new GameObjectUnityEvent();
            onEnter.AddListener(go => Heard.Add($"enter {go.name}"));
            var onExit = new GameObjectUnityEvent();
            onExit.AddListener(go => Heard.Add($"exit {go.name}"));
            // Only objects tagged Player pass the mask. _allowSimultaneous false is the setting
            // under which Twin enters while Witch is still inside.
            UIJobs.Add<TriggerEvent>(area, "_tagMask", new TagMask { m_tags = new[] { "Player" } }, "_allowSimultaneous", false,
                "_onTriggerEnter", onEnter, "_onTriggerExit", onExit);
            area.SetActive(true);
            var pet = new GameObject("Cat").AddComponent<BoxCollider2D>();
            // SendMessage calls the 2D trigger handlers directly with a collider, so no physics
            // step is needed. Cat is untagged, while Witch and Twin are tagged Player.
            area.SendMessage("OnTriggerEnter2D", pet);
            var witch = new GameObject("Witch") { tag = "Player" }.AddComponent<BoxCollider2D>();
            area.SendMessage("OnTriggerEnter2D", witch);
            var twin = new GameObject("Twin") { tag = "Player" }.AddComponent<BoxCollider2D>();
            area.SendMessage("OnTriggerEnter2D", twin);
            area.SendMessage("OnTriggerExit2D", witch);
            output.WriteLine($"gate: {string.Join(", ", Heard)}");
            Heard.Clear();

            var helper = new GameObject("Fader");
            // Alternating field name and label pairs, read two at a time by the loop below.
            var events = new object[] { "_onStartFade", "start", "_onFadeOut", "dark", "_onFadeInStart", "uncovering", "_onFadeIn", "clear", "_onEndFade", "end" };
            var fields = new List<object>();
            for (int i = 0; i < events.Length; i += 2)
            {
                var e = new UnityEvent();
                // The label is copied into a local so each listener keeps its own. The loop
                // variable i is shared by all iterations and would hold its final value when the
                // listeners run.
                var label = (string)events[i + 1];
                e.AddListener(() => Heard.Add($"{label} {UnityEngine.Time.time:0.0}s cover {ScreenTransition.Coverage:0}"));
                fields.Add(events[i]);
                fields.Add(e);
            }
            var fader = UIJobs.Add<FadeInOutHelper>(helper, fields.ToArray());
            // Each logged event carries the game time, and t0 is the reference they are read
            // against.
            var t0 = UnityEngine.Time.time;
            fader.Fade();
            // Fade is called a second time immediately after the first, while the first fade is
            // still under way.
            fader.Fade();
            PlayerLoopRunner.RunSeconds(3f);
            output.WriteLine($"fade from {t0:0.0}s: {string.Join(", ", Heard)}");

            var sprite = new GameObject("Rainbow");
            sprite.AddComponent<SpriteRenderer>();
            // _speed is 0.5, and the colour is sampled three times, 0.5 seconds apart.
            UIJobs.Add<SetSpriteColorRainbow>(sprite, "_speed", 0.5f);
            var colors = new List<string>();
            for (int i = 0; i < 3; i++)
            {
                colors.Add(sprite.GetComponent<SpriteRenderer>().color.ToString());
                PlayerLoopRunner.RunSeconds(0.5f);
            }
            output.WriteLine($"rainbow: {string.Join(" ", colors)}");

            var sparks = new GameObject("Sparks");
            sparks.transform.position = new Vector3(10, 0, 0);
            var system = sparks.AddComponent<ParticleSystem>();
            sparks.AddComponent<AttachGameObjectsToParticles>().m_Prefab = new GameObject("Glow");
            // One frame passes before emitting, and another after, so the attacher can run between
            // emissions and the read.
            PlayerLoopRunner.RunFrames(1);
            system.Emit(new ParticleSystem.EmitParams { position = new Vector3(1, 0, 0) }, 1);
            system.Emit(new ParticleSystem.EmitParams { position = new Vector3(0, 2, 0) }, 1);
            PlayerLoopRunner.RunFrames(1);
            output.WriteLine($"glows on 2 sparks: {Glows(sparks)}");
            // Clears every particle, then emits just one, so the glow count drops from two live
            // particles to one.
            system.Clear();
            system.Emit(new ParticleSystem.EmitParams { position = new Vector3(3, 3, 0) }, 1);
            PlayerLoopRunner.RunFrames(1);
            output.WriteLine($"glows on 1 spark: {Glows(sparks)}");
            return 0;
        }

        /// <summary>
        /// Lists every child of the particle object in order, printing inactive ones as "hidden"
        /// and active ones as their world position.
        /// </summary>
        static string Glows(GameObject sparks)
        {
            var glows = new List<string>();
            foreach (Transform child in sparks.transform) glows.Add(child.gameObject.activeSelf ? child.position.ToString() : "hidden");
            return string.Join(" ", glows);
        }
    }
}
