// The obsolete water-surface effects (EntityPrefabEffector and EntityPrefabEffectSetter): Ellie's effector
// shows the common ripples on the water; a flower patch's setter switches them to the flower ones while the player's
// body is in it (a cat's is ignored). After a teleport her trail particles stop and start again the next frame, the
// ones on the exclude list running on.
using System.IO;
using TalviNex.EntityEnvironmentVFX.Effects;
using UnityEngine;

namespace TalviNex.Player
{
    public static class WaterSurfaceJob
    {
        public static GameObject Ellie, Cat, Patch;
        public static ParticleSystem Trail, Glow;

        static GameObject Child(GameObject parent, string name)
        {
            var go = new GameObject(name);
            go.transform.SetParent(parent.transform, false);
            return go;
        }

        static GameObject Body(string name, string tag) => new GameObject(name, typeof(Rigidbody2D), typeof(BoxCollider2D)) { tag = tag };

        public static void Setup()
        {
            Boot.Start("Lagoon", _ => { });
            Ellie = Body("Ellie", "Player");
            Ellie.SetActive(false);
            var common = Child(Ellie, "CommonRipples");
            var flowers = Child(Ellie, "FlowerRipples");
            Trail = Child(Ellie, "Trail").AddComponent<ParticleSystem>();
            Glow = Child(Ellie, "Glow").AddComponent<ParticleSystem>();
            UIJobs.Add<EntityPrefabEffector>(Ellie, "_commonWaterSurfaceEffect", common, "_flowerWaterSurfaceEffect", flowers, "_excludeParticleSystems", new[] { Glow });
            Ellie.SetActive(true);
            Trail.Play();
            Glow.Play();
            Cat = Body("Cat", "Untagged");
            Patch = new GameObject("FlowerPatch", typeof(Rigidbody2D), typeof(BoxCollider2D));
            Patch.GetComponent<Collider2D>().isTrigger = true;
            Patch.AddComponent<EntityPrefabEffectSetter>();
        }

        public static string State() => $"common {Ellie.transform.Find("CommonRipples").gameObject.activeSelf}, flowers {Ellie.transform.Find("FlowerRipples").gameObject.activeSelf}, " +
            $"trail playing {Trail.isPlaying}, glow playing {Glow.isPlaying}";

        public static int Run(string[] args, TextReader input, TextWriter output)
        {
            Setup();
            output.WriteLine("on the water: " + State());
            Patch.SendMessage("OnTriggerEnter2D", Cat.GetComponent<Collider2D>());
            output.WriteLine("cat in the flowers: " + State());
            Patch.SendMessage("OnTriggerEnter2D", Ellie.GetComponent<Collider2D>());
            output.WriteLine("Ellie in the flowers: " + State());
            Patch.SendMessage("OnTriggerExit2D", Ellie.GetComponent<Collider2D>());
            output.WriteLine("Ellie out of them: " + State());
            Teleporter.Teleport(new TeleportData(Ellie, new Vector3(6, 1, 0), "Lagoon"));
            output.WriteLine("teleported: " + State());
            PlayerLoopRunner.RunFrames(1);
            output.WriteLine("a frame later: " + State());
            return 0;
        }
    }
}
