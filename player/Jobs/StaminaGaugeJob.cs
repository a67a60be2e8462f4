// The stamina gauge on the HUD follows the player's main stamina: it is sized by the maximum, shows and
// drains when stamina is spent, blinks while exhausted, shows the lock frame while invincible and fades out.
using System.IO;
using TalviNex.Utility;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

namespace TalviNex.Player
{
    public static class StaminaGaugeJob
    {
        /// <summary>
        /// Build assigns these fields, and State and Run read them, so State can only be called
        /// after Build has run in the HUD scene.
        /// </summary>
        public static MainStamina Stamina;
        public static StaminaGaugeController Gauge;
        public static Image Frame, Fill;
        public static CanvasGroup Group;
        public static Sprite Normal, Exhausted, NormalFrame, LockFrame;

        /// <summary>
        /// Build does not run here: Boot.Start hands it to the "HUD" scene, so the fields stay null
        /// until that scene is built, which is why Run advances two frames before its first State.
        /// </summary>
        public static void Setup() => Boot.Start("HUD", Build);

        static void Build(Scene scene)
        {
            // The stamina component sits on its own object tagged "Player", apart from the HUD
            // object that holds the gauge.
            var player = new GameObject("Player") { tag = "Player" };
            // Main stamina starts full at 150 of 150, with a unit of 100, recovery of 50 a second
            // and a 2 s delay; Run's 6 s wait after exhaustion covers 2 s of delay plus 150 / 50 =
            // 3 s of refilling.
            Stamina = UIJobs.Add<MainStamina>(player, "_maxValue", 150f, "_currentValue", 150f, "_unitMaxStaminaValue", 100f, "_recoverPerSecond", 50f, "_recoverDelay", 2f);

            var hud = new GameObject("StaminaGauge", typeof(RectTransform));
            // The HUD object stays inactive while its components are added and wired, so their
            // Awake and OnEnable run only at the SetActive(true) at the end, after every field and
            // listener is in place.
            hud.SetActive(false);
            Frame = new GameObject("Frame", typeof(RectTransform)).AddComponent<Image>();
            Frame.transform.SetParent(hud.transform, false);
            Fill = new GameObject("Fill", typeof(RectTransform)).AddComponent<Image>();
            Fill.transform.SetParent(hud.transform, false);
            Group = hud.AddComponent<CanvasGroup>();
            var flash = UIJobs.Child(hud, "Flash").AddComponent<Image>();
            // The refresh effector gets the Flash child's image and an empty event of its own; the
            // controller receives it below as _refreshEffector.
            var refresh = UIJobs.Add<RefreshEffector>(hud, "_refreshEffectImage", flash, "_OnRefresh", new UnityEvent());
            // The four sprites differ only by name, and State prints that name to show which
            // indicator or frame the gauge has switched to.
            Normal = Blank("Normal"); Exhausted = Blank("Exhausted"); NormalFrame = Blank("NormalFrame"); LockFrame = Blank("LockFrame");

            // The scene's wiring of the gauge's UnityEvents to its own methods.
            var consumed = new UnityEvent();
            // The events are created before the controller so that they can be passed in as its
            // fields, but their listeners are the controller's own methods, so they can only be
            // added once Gauge exists.
            var finished = new UnityEvent<bool>();
            var exhausted = new UnityEvent();
            var recovered = new UnityEvent();
            var full = new UnityEvent();
            // The fade settings are a 0.5 s delay and a 0.5 s duration, 1 s in all; Run reads the
            // gauge at 0.5 s after a spend and again at 1.25 s, which falls on either side of that
            // second.
            Gauge = UIJobs.Add<StaminaGaugeController>(hud, "_stamina", Stamina, "_gaugeFrame", Frame, "_gauge", Fill,
                "_normalIndicator", Normal, "_exhaustedIndicator", Exhausted, "_normalGaugeFrame", NormalFrame, "_lockGaugeFrame", LockFrame,
                "_gaugeCanvasGroup", Group, "_fadeDelay", 0.5f, "_fadeDuration", 0.5f, "_unitHeight", 10f, "_refreshEffector", refresh,
                "OnValueChanged", new UnityEvent<float, float>(), "OnConsumed", consumed, "OnConsumeFinished", finished, "OnExhausted", exhausted,
                "OnRecovered", recovered, "OnMaxStaminaIncreased", new UnityEvent(), "OnFullyRecovered", full);
            // Each event is bound to the controller's matching reaction: a spend shows the gauge,
            // the end of a spend hides it, exhaustion and recovery change the colour or show the
            // gauge.
            consumed.AddListener(Gauge.ShowGaugeWhenConsumed);
            finished.AddListener(Gauge.Hide);
            exhausted.AddListener(Gauge.SetGaugeColorToExhausted);
            recovered.AddListener(Gauge.ShowGaugeWhenRecovered);
            // OnFullyRecovered has two listeners, which run in the order they were added: the
            // colour goes back to normal first, and then the gauge hides without the refresh
            // flash.
            full.AddListener(Gauge.SetGaugeColorToNormal);
            full.AddListener(Gauge.HideWithoutRefreshEffect);
            hud.SetActive(true);
        }

        /// <summary>
        /// Returns an 8×8 sprite with no texture; State reports only its name.
        /// </summary>
        static Sprite Blank(string name)
        {
            var sprite = Sprite.Create(null, new Rect(0, 0, 8, 8), Vector2.zero);
            sprite.name = name;
            return sprite;
        }

        /// <summary>
        /// The line shows the frame's height and sprite, the fill amount to three decimals, the
        /// fill sprite and its alpha, the group's alpha, and current/max stamina with " exhausted"
        /// appended while IsExhausted holds. A null sprite prints an empty name.
        /// </summary>
        public static string State() =>
            $"frame {Frame.rectTransform.sizeDelta.y} ({Frame.sprite?.name}), fill {Fill.fillAmount:0.###} ({Fill.sprite?.name}, alpha {Fill.color.a:0.##}), shown {Group.alpha:0.##}, stamina {Stamina.CurrentValue:0.#}/{Stamina.MaxValue}{(Stamina.IsExhausted ? " exhausted" : "")}";

        public static int Run(string[] args, TextReader input, TextWriter output)
        {
            Setup();
            PlayerLoopRunner.RunFrames(2);
            output.WriteLine($"start: {State()}");
            // Spending 60 takes stamina from 150 to 90; the reading 0.5 s later comes before the
            // fade has finished.
            Stamina.Consume(60f, false);
            PlayerLoopRunner.RunSeconds(0.5f);
            output.WriteLine($"spent 60: {State()}");
            // This brings the total to 1.25 s after the spend, past the 1 s of fade delay plus
            // fade duration.
            PlayerLoopRunner.RunSeconds(0.75f);
            output.WriteLine($"faded: {State()}");
            // Invincibility is switched on before the spend of 30, so the readings after it show
            // the gauge as it is while invincible.
            Stamina.SetInvincibility(true);
            Stamina.Consume(30f, false);
            PlayerLoopRunner.RunSeconds(0.25f);
            output.WriteLine($"invincible, spent 30: {State()}");
            PlayerLoopRunner.RunSeconds(1.25f);
            output.WriteLine($"invincible, faded: {State()}");
            Stamina.SetInvincibility(false);
            // The 200 requested is more than the 150 maximum, so whatever stamina remains is spent
            // and the stamina becomes exhausted.
            Stamina.Consume(200f, true);
            PlayerLoopRunner.RunSeconds(0.75f);
            output.WriteLine($"spent all: {State()}");
            // This second reading, 0.25 s after the first, records the gauge while it blinks
            // during exhaustion.
            PlayerLoopRunner.RunSeconds(0.25f);
            output.WriteLine($"blinking: {State()}");
            PlayerLoopRunner.RunSeconds(6f);
            output.WriteLine($"recovered: {State()}");
            // Raising the maximum to 200 leaves the gauge to resize on its next update, so two
            // frames run before the reading.
            Stamina.MaxValue = 200f;
            PlayerLoopRunner.RunFrames(2);
            output.WriteLine($"max 200: {State()}");
            return 0;
        }
    }
}
