// Ellie's steps on the terrain map (the terrain job's grass on x 0-2, stone on x 2-4). Her sprite's walking
// clip calls its CharacterFootstepSoundPlayer twice a cycle (animation events), which plays her footstep sound where
// she is (the default grass step; a named sound once set; the default again for an empty name); her wall-slide dust
// (SampleWallSlidingParticleTerrainColoring) takes the colour paired with the terrain under her (white for a terrain
// with no pair) and keeps it off the map.
using System.IO;
using System.Linq;
using TalviNex.Terrain;
using UnityEngine;

namespace TalviNex.Player
{
    public static class FootstepsJob
    {
        public static int Run(string[] args, TextReader input, TextWriter output)
        {
            TerrainJob.Setup();
            var ellie = TerrainJob.Ellie.gameObject;
            ellie.SetActive(false);
            var sprite = UIJobs.Child(ellie, "Sprite");
            var walk = new AnimationClip { name = "Walk", length = 0.5f };
            foreach (var time in new[] { 0.1f, 0.35f }) walk.AddEvent(new AnimationEvent { time = time, functionName = "PlayFootstepSound" });
            var animator = sprite.AddComponent<Animator>();
            animator.runtimeAnimatorController = new RuntimeAnimatorController { clips = new[] { walk } };
            var steps = sprite.AddComponent<CharacterFootstepSoundPlayer>();
            var pair = Rows.Nested(typeof(SampleWallSlidingParticleTerrainColoring), "Pair");
            object Pair(TerrainTile tile, Color color) => Rows.Make(pair, "TerrainTileAsset", tile, "Color", new ParticleSystem.MinMaxGradient(color));
            var pairs = System.Array.CreateInstance(pair, 1);
            pairs.SetValue(Pair(TerrainJob.Grass, Color.green), 0);
            var dust = UIJobs.Child(ellie, "WallSlideDust").AddComponent<ParticleSystem>();
            UIJobs.Add<SampleWallSlidingParticleTerrainColoring>(dust.gameObject, "_originTransform", ellie.transform, "_particleSystem", dust, "_pairs", pairs);
            ellie.SetActive(true);

            string Walk(float x)
            {
                ellie.transform.position = new Vector3(x, 0.2f, 0);
                animator.Play("Walk", 0, 0f);
                // Each step sound is caught in the frame it plays.
                var sounds = new System.Collections.Generic.List<string>();
                for (int frame = 0; frame < 27; frame++)
                {
                    PlayerLoopRunner.RunFrames(1);
                    sounds.AddRange(Object.FindObjectsOfType<AudioObject>().Select(a => $"{a.audioID} at x {a.transform.position.x}"));
                }
                return $"x {x}: steps [{string.Join(", ", sounds)}], dust colour {dust.main.startColor.color}";
            }
            output.WriteLine(Walk(1));
            steps.FootstepSoundID = "Ellie_Step_Stone";
            output.WriteLine("stone step set, " + Walk(3));
            steps.FootstepSoundID = "";
            output.WriteLine("empty step name, " + Walk(10));
            return 0;
        }
    }
}
