// Job 18 (023): ambient world reactions. A tear of the dragon lights up as the player comes near and flashes when
// targeted; a villager's animator follows its movement; moved objects go back to their initial positions; footsteps
// sound after the terrain under the walker (the terrain's noise feature, from the terrain settings and the baked map).
using System.IO;
using System.Linq;
using TalviNex.ContentFeatures.TerrainEffect;
using TalviNex.Terrain;
using UnityEngine.Tilemaps;
using TalviNex.ContentFeatures.InitialStateSave;
using TalviNex.ContentFeatures.TearOfDragon;
using TalviNex.Interaction;
using UnityEngine;
using UnityEngine.Rendering.Universal;

namespace TalviNex.Player
{
    public static class WorldJob
    {
        public static GameObject Ellie, Tear, Villager, Crates;

        public static void Setup()
        {
            object Terrain(string guid, string step) => Rows.Make<TerrainData>("Name", guid, "GUID", guid, "Features", new ITerrainFeature[] {
                Rows.Make<NoiseSoundEffectorFeature>("AudioID_FootstepLight", step + "_Light", "AudioID_FootstepNeutral", step, "AudioID_FootstepHeavy", step + "_Heavy") });
            Resources.Unregister(TerrainSettings.ASSET_PATH);
            Resources.Register(TerrainSettings.ASSET_PATH, Rows.Asset<TerrainSettings>("TerrainSettings", "_terrainData", new[] { Terrain("Grass", "Step_Grass"), Terrain("Sand", "Step_Sand") }));
            Boot.Start(null, null);
            PlayerLoopRunner.Build(() =>
            {
                // The baked terrain map: grass left of x = 0, sand from x = 0 (half-unit cells).
                var map = new GameObject("TerrainMetadata", typeof(Grid), typeof(Tilemap), typeof(TerrainMetadata));
                for (int x = -8; x < 8; x++)
                    for (int y = -4; y < 4; y++)
                        map.GetComponent<Tilemap>().SetTile(new Vector3Int(x, y, 0), Rows.Asset<TerrainTile>("Tile", "TerrainGUID", x < 0 ? "Grass" : "Sand"));
            });
            Ellie = new GameObject("Ellie") { tag = "Player" };
            Ellie.transform.position = new Vector3(5, 0);
            PlayerLoopRunner.Build(() =>
            {
                Tear = new GameObject("TearOfDragon", typeof(BoxCollider2D), typeof(Interactable), typeof(TearOfDragon_LightEmitter));
                var light = new GameObject("Light", typeof(Light2D));
                light.transform.SetParent(Tear.transform);
                light.GetComponent<Light2D>().intensity = 1.5f;
                Rows.Set(Tear.GetComponent<TearOfDragon_LightEmitter>(), "_emittingLight", light.GetComponent<Light2D>());
                Villager = new GameObject("Villager", typeof(NPCAnimationSync));
                Crates = new GameObject("Crates", typeof(InitialStateSave_Positions));
                var crates = new object[2];
                for (int i = 0; i < 2; i++)
                {
                    var crate = new GameObject("Crate" + i);
                    crate.transform.position = new Vector3(i, 1);
                    crates[i] = crate;
                }
                Rows.Set(Crates.GetComponent<InitialStateSave_Positions>(), "_objects", crates);
            });
        }

        public static int Run(string[] args, TextReader input, TextWriter output)
        {
            Setup();
            var light = Object.FindObjectOfType<Light2D>();
            foreach (var x in new[] { 4f, 2.5f, 1.5f, 0.8f })
            {
                Ellie.transform.position = new Vector3(x, 0);
                PlayerLoopRunner.RunFrames(120);
                output.WriteLine($"player {x - 0.5f:0.0} from the tear: light {light.intensity:0.00}");
            }
            Tear.GetComponent<Interactable>().TargetEvent.Invoke(Ellie);
            PlayerLoopRunner.RunFrames(6);
            output.Write($"targeted: flash {light.intensity:0.00}");
            PlayerLoopRunner.RunFrames(30);
            output.WriteLine($", then {light.intensity:0.00}");
            var animator = Villager.GetComponent<Animator>();
            for (int i = 0; i < 12; i++) { Villager.transform.position += new Vector3(0, -0.05f); PlayerLoopRunner.RunFrames(1); }
            output.WriteLine($"villager walking down: Running {animator.GetCurrentAnimatorStateInfo(0).IsName("Running")}, look ({animator.GetFloat("Look X")}, {animator.GetFloat("Look Y")})");
            PlayerLoopRunner.RunFrames(12);
            output.WriteLine($"villager stopped: Standing {animator.GetCurrentAnimatorStateInfo(0).IsName("Standing")}");
            foreach (Transform crate in Object.FindObjectsOfType<Transform>()) if (crate.name.StartsWith("Crate")) crate.position += new Vector3(3, 3);
            Crates.GetComponent<InitialStateSave>().ResetInitialState();
            // The walker comes in off the map (born on a terrain, its features would be enabled twice: by Awake and OnEnable).
            var walker = new GameObject("Walker").transform;
            walker.position = new Vector3(100, 0);
            var handler = walker.gameObject.AddComponent<EntityTerrainFeatureHandler>();
            output.Write("footsteps:");
            foreach (var (x, speed) in new[] { (-2f, 0.5f), (-1f, 1.5f), (1.5f, 3f) })
            {
                walker.position = new Vector3(x, 0);
                PlayerLoopRunner.RunFrames(1);
                handler.EmitFootstepEffect(speed);
                output.Write($" x {x} speed {speed}: " + string.Join("+", Object.FindObjectsOfType<AudioObject>().Select(a => a.audioID)) + ";");
                foreach (var a in Object.FindObjectsOfType<AudioObject>()) Object.DestroyImmediate(a.gameObject);
            }
            output.WriteLine();
            output.WriteLine($"crates moved and reset: {GameObject.Find("Crate0").transform.position}, {GameObject.Find("Crate1").transform.position}");
            return 0;
        }
    }
}
