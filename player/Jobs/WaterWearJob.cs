// Water clouds wearing out: the lake's water clouds are kept per section by the section manager (spawned one a
// frame at spots far enough from the player, the emptiest section first). A cloud knocked by something other than the
// player wears down a step a knock; worn through it tears, fades, and its section drops it, so the manager spawns a
// new one to keep the lake's count.
using System.IO;
using System.Linq;
using UnityEngine;

namespace TalviNex.Player
{
    public static class WaterWearJob
    {
        public static WaterPlatformAreaSection Near, Far;

        static WaterPlatformAreaSection Section(string name, Transform manager, params float[] spots)
        {
            var section = new GameObject(name).AddComponent<WaterPlatformAreaSection>();
            section.transform.SetParent(manager, false);
            foreach (var x in spots) UIJobs.Child(section.gameObject, "Spot" + x).AddComponent<SelectablePoint>().transform.position = new Vector3(x, 0, 0);
            Rows.Set(section, "WaterPlatformAreaSectionManager", manager.GetComponent<WaterPlatformAreaSectionManager>());
            Rows.Set(section, "_distanceWithPlayer", 10f);
            Rows.Set(section, "_minQuantity", 1);
            Rows.Set(section, "_maxQuantity", 2);
            Rows.Set(section, "_selectablePoints", section.GetComponentsInChildren<SelectableSpot>(true));
            return section;
        }

        public static void Setup()
        {
            WaterCloudJob.States.Clear();
            Boot.Start("Lake", _ =>
            {
                new GameObject("Player", typeof(ObjectParent), typeof(StatusEffectHandler)) { tag = "Player" };
                new GameObject("Rock", typeof(BoxCollider2D)).transform.position = new Vector3(5, 5, 0);
                var prefab = TalviNex.Player.Setup.Prefab("WaterCloud", go =>
                {
                    var cloud = WaterCloudJob.Build(go);
                    var interactable = go.GetComponentInChildren<TalviNex.Interaction.Interactable>();
                    interactable.gameObject.AddComponent<BoxCollider2D>();
                    UIJobs.Add<WaterPlatformDurability>(go, "_interactableWaterPlatformArea", cloud, "_interactable", interactable, "_rigidbody", go.GetComponent<Rigidbody2D>(),
                        "_animator", go.AddComponent<Animator>(), "_waterSurfaceBuffer", go.transform.Find("Surface").GetComponent<SpriteRenderer>(), "_useColliderCondition", true, "_currentDurability", 4);
                });
                var lake = new GameObject("LakeClouds");
                lake.SetActive(false);
                var manager = lake.AddComponent<WaterPlatformAreaSectionManager>();
                Near = Section("SectionNear", lake.transform, 0, 20);
                Far = Section("SectionFar", lake.transform, 40, 60);
                Rows.Set(manager, "_waterPlatformAreaPrefab", prefab);
                Rows.Set(manager, "_waterPlatformAreaSections", new[] { Near, Far });
                Rows.Set(manager, "_currentRegionObjectStandardQuantity", 3);
                lake.SetActive(true);
            });
            PlayerLoopRunner.RunFrames(5);
        }

        static string Clouds(WaterPlatformAreaSection section) => string.Join(" ", section.GetComponentsInChildren<WaterPlatformDurability>()
            .Select(d => $"x{d.transform.position.x:0}:{TalviNex.Player.Setup.Get(d, "_currentDurability")}"));

        public static string Lake() => $"near {Near.ObjectsBelongCurrentSectionQuantity} [{Clouds(Near)}], far {Far.ObjectsBelongCurrentSectionQuantity}";

        /// <summary>The rock knocks the near section's first cloud, as the physics step reports a collision.</summary>
        public static void Knock()
        {
            var cloud = Near.GetComponentInChildren<WaterPlatformDurability>();
            cloud.OnCollisionEnter2D(new Collision2D { collider = GameObject.Find("Rock").GetComponent<Collider2D>(), otherCollider = cloud.GetComponentInChildren<Collider2D>() });
            PlayerLoopRunner.RunSeconds(1.5f);
        }

        public static int Run(string[] args, TextReader input, TextWriter output)
        {
            Setup();
            output.WriteLine($"lake filled (Ellie at x0, spots within 10 left alone): {Lake()}");
            for (int i = 1; i <= 4; i++)
            {
                Knock();
                output.WriteLine($"knock {i}: {Lake()}");
            }
            Knock();
            PlayerLoopRunner.RunFrames(2);
            output.WriteLine($"knock 5, torn and faded: {Lake()}");
            return 0;
        }
    }
}
