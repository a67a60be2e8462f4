// Job 28 (157): a night flower draws its bloom time for the day, blooms with a light fade when the clock reaches it, and stays open until 2 o'clock;
// its FlowerLightSaver keeps the bloom over leaving and re-entering the meadow (the scene's AutoSaveApplier).
using System.IO;
using TalviNex.Time;
using UnityEngine;

namespace TalviNex.Player
{
    public static class NightFlowersJob
    {
        public static int Run(string[] args, TextReader input, TextWriter output)
        {
            FlowerLightController flower = null;
            Animator animator = null;
            SpriteRenderer glow = null;
            UnityEngine.Random.InitState(args.Length > 0 ? int.Parse(args[0]) : 3);
            TimeManager.SetCurrentTime(new GameDateTime(1000, 1, 2, 17, 0));
            Boot.Start("Meadow", _ =>
            {
                var go = new GameObject("NightFlower");
                go.SetActive(false);
                var saver = go.AddComponent<FlowerLightSaver>();
                UIJobs.Add<AutoSaveApplier>(go, "_savables", new Object[] { saver });
                animator = go.AddComponent<Animator>();
                glow = UIJobs.Child(go, "Glow").AddComponent<SpriteRenderer>();
                glow.color = new Color(1f, 1f, 0.6f, 0f);
                var setting = Rows.Make<FlowerLightController.FlowerLightSetting>("LightSprite", glow, "LightColorAlphaValue", 0.8f);
                flower = UIJobs.Add<FlowerLightController>(go, "_animator", animator, "_flowerLightSettings", new object[] { setting });
                Rows.Set(saver, "_flowerLightController", flower);
                go.SetActive(true);
            });
            TimeManager.SetCurrentTime(new GameDateTime(1000, 1, 2, 17, 0));
            string State() => $"bloomed {flower.IsBloomed}, motion {(animator.GetCurrentAnimatorStateInfo(0).IsName("Blooming") ? "Blooming" : animator.GetCurrentAnimatorStateInfo(0).IsName("Idle_Bloom") ? "Idle_Bloom" : "Idle_Closed")}, glow {glow.color.a:0.00}";
            output.WriteLine($"17:00: bloom time {flower.BloomTime}, {State()}");
            TimeManager.SetCurrentTime(TimeManager.CurrentTime.Date + flower.BloomTime);
            PlayerLoopRunner.RunSeconds(3f);
            output.WriteLine($"at the bloom time, 3 s later: {State()}");
            var bloomTime = flower.BloomTime;
            BalloonJob.Reenter("Meadow");
            output.WriteLine($"left and re-entered the meadow: {State()} (bloom time {flower.BloomTime})");
            flower.Initialize(false, flower.BloomTime, TimeManager.CurrentTime);
            TimeManager.SetCurrentTime(new GameDateTime(1000, 1, 3, 1, 0));
            output.WriteLine($"01:00, not yet bloomed: {State()}");
            TimeManager.SetCurrentTime(new GameDateTime(1000, 1, 3, 3, 0));
            output.WriteLine($"03:00: {State()}");
            return 0;
        }
    }
}
