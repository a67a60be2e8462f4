// Terrain detection and terrain features. The terrain settings (Resources) name grass and stone, each with
// its footstep sounds; a baked tilemap (TerrainMetadata) holds the tiles; the player's feature handler switches features
// as she walks, a local zone adds its own grass sound, and a scanner looks for stone around a point. Then her sprite's
// walk clip plays her footstep sound, and the wall-slide dust takes the colour of the terrain under her.
using System.IO;
using System.Linq;
using TalviNex.ContentFeatures.TerrainEffect;
using TalviNex.Terrain;
using UnityEngine;
using UnityEngine.Tilemaps;

namespace TalviNex.Player
{
    public static class TerrainJob
    {
        /// <summary>
        /// Fields shared by Setup, Walk, Scanner and RunSteps; Setup reassigns them on each call,
        /// and Run calls it twice (directly and again through RunSteps).
        /// </summary>
        public static EntityTerrainFeatureHandler Ellie;
        public static TerrainMetadata Map;
        public static TerrainTile Grass, Stone;

        /// <summary>
        /// Each footstep weight gets its own audio ID: Steps("Step_Grass") yields Step_Grass_Light,
        /// Step_Grass and Step_Grass_Heavy, set on the feature's backing fields by name.
        /// </summary>
        static NoiseSoundEffectorFeature Steps(string name) => Rows.Make<NoiseSoundEffectorFeature>(
            "<AudioID_FootstepLight>k__BackingField", name + "_Light", "<AudioID_FootstepNeutral>k__BackingField", name, "<AudioID_FootstepHeavy>k__BackingField", name + "_Heavy");

        /// <summary>
        /// The terrain's GUID is copied from its tile, so the two always match.
        /// </summary>
        static TerrainData Terrain(string name, TerrainTile tile, params ITerrainFeature[] features) =>
            Rows.Make<TerrainData>("Name", name, "GUID", tile.TerrainGUID, "Tile", tile, "Features", features);

        public static void Setup()
        {
            Grass = Rows.Asset<TerrainTile>("GrassTile", "TerrainGUID", "grass-guid");
            Stone = Rows.Asset<TerrainTile>("StoneTile", "TerrainGUID", "stone-guid");
            // Unregistering first lets Setup run a second time without a settings asset already
            // registered at that path.
            Resources.Unregister(TerrainSettings.ASSET_PATH);
            // Registered before Boot.Start runs, with grass and stone each carrying their own
            // footstep feature.
            Resources.Register(TerrainSettings.ASSET_PATH, Rows.Asset<TerrainSettings>("TerrainSettings", "_terrainData", new object[] {
                Terrain("Grass", Grass, Steps("Step_Grass")), Terrain("Stone", Stone, Steps("Step_Stone")) }));
            Boot.Start(null, null);
            // The baked map: grass on cells 0-3, stone on 4-7 of row 0 (half-unit cells: grass x 0-2, stone x 2-4).
            Map = new GameObject("Terrain", typeof(Grid), typeof(Tilemap), typeof(TerrainMetadata)).GetComponent<TerrainMetadata>();
            for (int x = 0; x < 8; x++) Map.BakedTilemap.SetTile(new Vector3Int(x, 0, 0), x < 4 ? Grass : Stone);
            // Ellie's handler sits on a bare object here; Walk moves it by hand.
            Ellie = new GameObject("Ellie", typeof(EntityTerrainFeatureHandler)).GetComponent<EntityTerrainFeatureHandler>();
        }

        /// <summary>
        /// Half-unit cells put x 3 in cell 6 (stone), x 1 in cell 2 (grass) and x 6 in cell 12,
        /// past the last tile, so that walk reports no terrain.
        /// </summary>
        public static string Walk(float x, float speed, float z = 0)
        {
            Ellie.transform.position = new Vector3(x, 0.2f, z);
            // One frame passes after the move, before the footstep is emitted.
            PlayerLoopRunner.Frame();
            // Earlier audio objects are destroyed so that only this footstep's sounds are listed.
            foreach (var old in Object.FindObjectsOfType<AudioObject>()) Object.DestroyImmediate(old.gameObject);
            Ellie.EmitFootstepEffect(speed);
            // Sorted by ID so the list's order doesn't depend on how objects are found.
            var sounds = Object.FindObjectsOfType<AudioObject>().Select(a => a.audioID).OrderBy(a => a);
            return $"x {x} ({TerrainMetadata.GetTerrainAt(Ellie.transform.position)?.Name ?? "no terrain"}), speed {speed}: [{string.Join(", ", sounds)}]";
        }

        /// <summary>
        /// The scanner looks only for the stone GUID; adjust sets its _adjustPosition flag, and Run
        /// calls Scan at x 1.6 (cell 3, the last grass cell, next to stone at x 2) with the flag
        /// off and then on.
        /// </summary>
        public static TerrainScanner Scanner(bool adjust)
        {
            var scanner = new GameObject("Scanner").AddComponent<TerrainScanner>();
            Rows.Set(scanner, "_targetTerrainTypes", new[] { Stone.TerrainGUID });
            Rows.Set(scanner, "_adjustPosition", adjust);
            return scanner;
        }

        /// <summary>Ellie's sprite (its walk clip's event plays her footstep sound) and the wall-slide dust, tinted by the terrain
        /// under her (grass green, stone grey; off the map it keeps the last tint).</summary>
        public static System.Collections.Generic.List<string> RunSteps()
        {
            Setup();
            var lines = new System.Collections.Generic.List<string>();
            var sprite = UIJobs.Child(Ellie.gameObject, "Sprite");
            // The event at 0.25 s of a 0.5 s clip calls PlayFootstepSound, which
            // CharacterFootstepSoundPlayer on the same sprite receives.
            var walk = new AnimationClip { name = "Walk", length = 0.5f };
            walk.AddEvent(new AnimationEvent { time = 0.25f, functionName = "PlayFootstepSound" });
            var animator = sprite.AddComponent<Animator>();
            animator.runtimeAnimatorController = new RuntimeAnimatorController { clips = new[] { walk } };
            sprite.AddComponent<CharacterFootstepSoundPlayer>();
            var dust = UIJobs.Child(Ellie.gameObject, "SlideDust");
            // The dust stays inactive while its coloring component's fields are set, so they are
            // in place when it is enabled.
            dust.SetActive(false);
            var particles = dust.AddComponent<ParticleSystem>();
            object Pair(TerrainTile tile, Color color) => Rows.Make(Rows.Nested(typeof(SampleWallSlidingParticleTerrainColoring), "Pair"), "TerrainTileAsset", tile, "Color", new ParticleSystem.MinMaxGradient(color));
            UIJobs.Add<SampleWallSlidingParticleTerrainColoring>(dust, "_originTransform", Ellie.transform, "_particleSystem", particles,
                "_pairs", new[] { Pair(Grass, Color.green), Pair(Stone, Color.grey) });
            dust.SetActive(true);
            // x 1 is grass, x 3 stone, and x 6 off the map, where the tint stays grey from the
            // step before.
            foreach (var x in new[] { 1f, 3f, 6f })
            {
                Ellie.transform.position = new Vector3(x, 0.2f, 0);
                foreach (var old in Object.FindObjectsOfType<AudioObject>()) Object.DestroyImmediate(old.gameObject);
                animator.Play("Walk", 0, 0f);
                var start = UnityEngine.Time.time;
                // Waits until a footstep's audio object appears, capped at 60; the elapsed time
                // shows when the clip's event fired.
                PlayerLoopRunner.RunUntil(() => Object.FindObjectsOfType<AudioObject>().Length > 0, 60);
                var step = $"step at {UnityEngine.Time.time - start:0.00} s [{string.Join(", ", Object.FindObjectsOfType<AudioObject>().Select(a => a.audioID))}]";
                var tint = particles.main.startColor.color;
                // Exact colour comparison; any tint other than the two pairs prints white.
                lines.Add($"walking at x {x}: {step}, slide dust {(tint == Color.green ? "green" : tint == Color.grey ? "grey" : "white")}");
            }
            return lines;
        }

        public static int Run(string[] args, TextReader input, TextWriter output)
        {
            Setup();
            output.WriteLine(Walk(1, 0.5f));
            output.WriteLine(Walk(3, 1.5f));
            output.WriteLine(Walk(3.5f, 2.5f));
            output.WriteLine(Walk(6, 1.5f));
            var zone = new GameObject("WetMeadow");
            // The zone is built inactive so its override for the grass GUID is set before the
            // component is enabled.
            zone.SetActive(false);
            Rows.Set(zone.AddComponent<LocalTerrainFeatures>(), "TerrainFeatures", new object[] {
                Rows.Make<TerrainFeatureOverrideData>("TargetTerrainGUID", Grass.TerrainGUID, "Features", new ITerrainFeature[] { Steps("Step_Wet") }) });
            zone.SetActive(true);
            // On grass with the zone active, the footstep should include Step_Wet from the
            // override.
            output.WriteLine("wet meadow on: " + Walk(1, 1.5f));
            zone.SetActive(false);
            // x 1.5 is still grass (cell 3), so only the zone being off changes the sounds.
            output.WriteLine("wet meadow off: " + Walk(1.5f, 1.5f));
            output.WriteLine("at depth z 3, off the map's layer: " + Walk(3, 1.5f, 3));
            foreach (var adjust in new[] { false, true })
                output.WriteLine($"scan for stone at x 1.6 (adjusting {adjust}): {Scanner(adjust).Scan(new Vector3(1.6f, 0.2f))}");
            // With the map inactive, the walk at x 1 shows what the handler finds with no baked
            // tilemap.
            Map.gameObject.SetActive(false);
            output.WriteLine("map unloaded: " + Walk(1, 1.5f));
            // RunSteps calls Setup again, building a fresh map and Ellie.
            foreach (var line in RunSteps()) output.WriteLine(line);
            return 0;
        }
    }
}
