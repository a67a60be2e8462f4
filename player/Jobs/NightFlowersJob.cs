// Job 28 (157): a night flower draws its bloom time for the day, blooms with a light fade when the clock reaches it, and stays open until 2 o'clock.
using System.IO;
using TalviNex.Time;
using UnityEngine;

namespace TalviNex.Player
{
    public static class NightFlowersJob
    {
        public static int Run(string[] args, TextReader input, TextWriter output)
        {
            Boot.Start("Meadow", _ => { });
            UnityEngine.Random.InitState(args.Length > 0 ? int.Parse(args[0]) : 3);
            TimeManager.SetCurrentTime(new GameDateTime(1000, 1, 2, 17, 0));
            var go = new GameObject("NightFlower");
            go.SetActive(false);
            var animator = go.AddComponent<Animator>();
            var glow = UIJobs.Child(go, "Glow").AddComponent<SpriteRenderer>();
            glow.color = new Color(1f, 1f, 0.6f, 0f);
            var setting = Rows.Make<FlowerLightController.FlowerLightSetting>("LightSprite", glow, "LightColorAlphaValue", 0.8f);
            var flower = UIJobs.Add<FlowerLightController>(go, "_animator", animator, "_flowerLightSettings", new object[] { setting });
            go.SetActive(true);
            string State() => $"bloomed {flower.IsBloomed}, motion {(animator.GetCurrentAnimatorStateInfo(0).IsName("Blooming") ? "Blooming" : animator.GetCurrentAnimatorStateInfo(0).IsName("Idle_Bloom") ? "Idle_Bloom" : "Idle_Closed")}, glow {glow.color.a:0.00}";
            output.WriteLine($"17:00: bloom time {flower.BloomTime}, {State()}");
            TimeManager.SetCurrentTime(TimeManager.CurrentTime.Date + flower.BloomTime);
            PlayerLoopRunner.RunSeconds(3f);
            output.WriteLine($"at the bloom time, 3 s later: {State()}");
            flower.Initialize(false, flower.BloomTime, TimeManager.CurrentTime);
            TimeManager.SetCurrentTime(new GameDateTime(1000, 1, 3, 1, 0));
            output.WriteLine($"01:00, not yet bloomed: {State()}");
            TimeManager.SetCurrentTime(new GameDateTime(1000, 1, 3, 3, 0));
            output.WriteLine($"03:00: {State()}");
            return 0;
        }
    }
}
