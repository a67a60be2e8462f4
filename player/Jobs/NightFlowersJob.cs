// A night flower draws its bloom time for the day, blooms with a light fade when the clock reaches it, and stays open until 2 o'clock.
// Its saver keeps the bloom (a new session's flower loads it back); a zone's light controller turns its lamps on and off.
using System.IO;
using TalviNex.Time;
using UnityEngine;

namespace TalviNex.Player
{
    /// <summary>
    /// Runs one flower through a bloom, a closed early morning, a save and load, then switches a
    /// lamp group, printing the state after each step.
    /// </summary>
    public static class NightFlowersJob
    {
        public static int Run(string[] args, TextReader input, TextWriter output)
        {
            Boot.Start("Meadow", _ => { });
            // The seed comes from the first argument, or 3 when none is given, so the drawn bloom
            // time repeats for a given seed.
            UnityEngine.Random.InitState(args.Length > 0 ? int.Parse(args[0]) : 3);
            TimeManager.SetCurrentTime(new GameDateTime(1000, 1, 2, 17, 0));
            var go = new GameObject("NightFlower");
            go.SetActive(false);
            var animator = go.AddComponent<Animator>();
            var glow = UIJobs.Child(go, "Glow").AddComponent<SpriteRenderer>();
            // The glow starts fully transparent. The setting below gives 0.8 as the alpha for the
            // lit glow.
            glow.color = new Color(1f, 1f, 0.6f, 0f);
            var setting = Rows.Make<FlowerLightController.FlowerLightSetting>("LightSprite", glow, "LightColorAlphaValue", 0.8f);
            var flower = UIJobs.Add<FlowerLightController>(go, "_animator", animator, "_flowerLightSettings", new object[] { setting });
            go.SetActive(true);
            // Names the animator state (Blooming, Idle_Bloom, else Idle_Closed) alongside
            // IsBloomed and the glow alpha.
            string State() => $"bloomed {flower.IsBloomed}, motion {(animator.GetCurrentAnimatorStateInfo(0).IsName("Blooming") ? "Blooming" : animator.GetCurrentAnimatorStateInfo(0).IsName("Idle_Bloom") ? "Idle_Bloom" : "Idle_Closed")}, glow {glow.color.a:0.00}";
            output.WriteLine($"17:00: bloom time {flower.BloomTime}, {State()}");
            // Jumps to today's date plus the drawn bloom time. The 3 s of frames let the bloom and
            // the glow fade play.
            TimeManager.SetCurrentTime(TimeManager.CurrentTime.Date + flower.BloomTime);
            PlayerLoopRunner.RunSeconds(3f);
            output.WriteLine($"at the bloom time, 3 s later: {State()}");
            // Resets the flower to unbloomed with the same bloom time before the early-morning
            // checks.
            flower.Initialize(false, flower.BloomTime, TimeManager.CurrentTime);
            TimeManager.SetCurrentTime(new GameDateTime(1000, 1, 3, 1, 0));
            output.WriteLine($"01:00, not yet bloomed: {State()}");
            // 03:00 is past the 2 o'clock close, which 01:00 is not.
            TimeManager.SetCurrentTime(new GameDateTime(1000, 1, 3, 3, 0));
            output.WriteLine($"03:00: {State()}");
            var saver = go.AddComponent<FlowerLightSaver>();
            Rows.Set(saver, "_flowerLightController", flower);
            // 23:00 on the same day.
            TimeManager.SetCurrentTime(TimeManager.CurrentTime.Date + new GameTime(23, 0, 0));
            PlayerLoopRunner.RunSeconds(3f);
            var bloom = flower.BloomTime;
            // The saver's Save result goes to FriendshipJob.Run, and so does Load's below.
            FriendshipJob.Run(saver.Save());
            // Resets the flower to unbloomed with a 20:00 bloom time, so the load below has to
            // restore the saved bloom.
            flower.Initialize(false, new GameTime(20, 0, 0), TimeManager.CurrentTime);
            output.WriteLine($"23:00 (bloom time {bloom}) saved, then reset: {State()}");
            FriendshipJob.Run(saver.Load());
            output.WriteLine($"loaded: bloom time {flower.BloomTime}, {State()}");
            var lamps = new GameObject("Lamps").AddComponent<LightController>();
            var lamp = UIJobs.Child(lamps.gameObject, "Lamp").AddComponent<UnityEngine.Rendering.Universal.Light2D>();
            // The light list also holds a null entry next to the real lamp.
            Rows.Set(lamps, "_lights", new[] { lamp, null });
            lamps.TurnOff();
            // Captured before TurnOn, since both calls act on the same lamp object.
            var off = lamp.gameObject.activeSelf;
            lamps.TurnOn();
            output.WriteLine($"lamps turned off: lit {off}; on: lit {lamp.gameObject.activeSelf}");
            return 0;
        }
    }
}
