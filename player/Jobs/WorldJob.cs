// Ambient world reactions. A tear of the dragon lights up as the player comes near and flashes when
// targeted; a villager's animator follows its movement; moved objects go back to their initial positions; footsteps
// sound after the terrain under the walker (the terrain's noise feature, from the terrain settings and the baked map)
// and sand raises its dust effect only while the walker is on it (the terrain's VFX feature); a fishing port shows the
// fish whose reward item names its prop (the variant for a unique port), over its theme's water frames that run on by
// themselves, and the default water and fish for a prop no fish names.
using System.IO;
using System.Linq;
using TalviNex.ContentFeatures.TerrainEffect;
using TalviNex.Terrain;
using UnityEngine.Tilemaps;
using TalviNex.ContentFeatures.GridBuildingExtensions;
using TalviNex.ContentFeatures.InitialStateSave;
using TalviNex.Core.DataAsset;
using TalviNex.GridBuildingSystem;
using TalviNex.LevelTheme;
using Opsive.UltimateInventorySystem.Core;
using Opsive.UltimateInventorySystem.Core.AttributeSystem;
using TalviNex.ContentFeatures.TearOfDragon;
using TalviNex.Interaction;
using UnityEngine;
using UnityEngine.Rendering.Universal;

namespace TalviNex.Player
{
    /// <summary>
    /// Setup builds the whole scene and Run then drives it frame by frame, reading the results back
    /// through these statics; Run only works after Setup has filled them.
    /// </summary>
    public static class WorldJob
    {
        public static GameObject Ellie, Tear, Villager, Crates;
        public static GameObject Dust;
        static IndexedSpritesAsset GreenWater, GreenReeds, RainbowWater, RainbowReeds;
        static Sprite Fallback;

        /// <summary>
        /// The sprites carry nothing but a name, because every output of this job prints sprite
        /// names rather than pixels.
        /// </summary>
        static Sprite Image(string name) { var sprite = Sprite.Create(null, new Rect(0, 0, 16, 16), Vector2.zero); sprite.name = name; return sprite; }

        /// <summary>
        /// Makes a frame set of count sprites named by index; for example, Frames("GreenWater", 4)
        /// holds GreenWater0 through GreenWater3.
        /// </summary>
        static IndexedSpritesAsset Frames(string name, int count) =>
            Rows.Asset<IndexedSpritesAsset>(name, "_sprites", Enumerable.Range(0, count).Select(i => Image(name + i)).ToArray());

        /// <summary>The fish table: the carp (Rainbow Forest) whose trophy is the prop FishPort_Carp and whose crown FishPort_Carp_Unique.</summary>
        static FishDataTable Fish()
        {
            // The string attribute PropID is what ties a reward item to a placed prop's ID, so
            // each reward names the prop it turns into.
            ItemDefinition Reward(string name, string prop)
            {
                var item = ItemDefinition.Create(name, ItemCategory.Create("FishPorts"));
                item.Attributes.SetAttribute(new Attribute<string>("PropID", prop));
                return item;
            }
            // The only fish row: a Rainbow Forest fish whose normal reward names FishPort_Carp and
            // whose variant reward names FishPort_Carp_Unique, so exactly those two prop IDs match
            // a fish.
            var carp = Rows.Asset<FishDataAsset>("Carp", "Type", FishType.Fish, "_themeType", LevelThemeType.RainbowForest, "_fishImage", Image("CarpImage"),
                "_variantItemImage", Image("GoldenCarpImage"), "_normalRewardItem", Reward("CarpTrophy", "FishPort_Carp"), "_variantRewardItem", Reward("CarpCrown", "FishPort_Carp_Unique"));
            return Rows.Asset<FishDataTable>("FishDataTable", "_fishDataList", new object[] { carp });
        }

        /// <summary>
        /// The order of steps matters. The dust prefab must exist before the sand terrain refers to
        /// its effector, and the fish table must be in the database before FishPort builds any
        /// port.
        /// </summary>
        public static void Setup()
        {
            // Sand's dust: an effect prefab with a particle system, made under the walker's "VFXEffects".
            Dust = TalviNex.Player.Setup.Prefab("SandDust", go =>
            {
                var particles = go.AddComponent<ParticleSystem>();
                Rows.Set(go.AddComponent<TerrainVFXEffector>(), "_particleSystems", new[] { particles });
            });
            // Each terrain starts with a noise feature of three footstep IDs built from step, such
            // as Step_Sand_Light, Step_Sand and Step_Sand_Heavy for sand. Any extra features are
            // appended after it, and the name and GUID are both the given key.
            object Terrain(string guid, string step, params ITerrainFeature[] more) => Rows.Make<TerrainData>("Name", guid, "GUID", guid, "Features", new ITerrainFeature[] {
                Rows.Make<NoiseSoundEffectorFeature>("AudioID_FootstepLight", step + "_Light", "AudioID_FootstepNeutral", step, "AudioID_FootstepHeavy", step + "_Heavy") }.Concat(more).ToArray());
            // Unregistering first lets this registration replace one left by an earlier run under
            // the same path.
            Resources.Unregister(TerrainSettings.ASSET_PATH);
            Resources.Register(TerrainSettings.ASSET_PATH, Rows.Asset<TerrainSettings>("TerrainSettings", "_terrainData", new[] { Terrain("Grass", "Step_Grass"),
                Terrain("Sand", "Step_Sand", Rows.Make<VFXEffectorFeature>("_emitterPrefab", Dust.GetComponent<TerrainVFXEffector>())) }));
            GreenWater = Frames("GreenWater", 4);
            GreenReeds = Frames("GreenReeds", 3);
            RainbowWater = Frames("RainbowWater", 4);
            RainbowReeds = Frames("RainbowReeds", 3);
            Fallback = Image("FallbackFish");
            Rows.Database(Fish());
            PlayerLoopRunner.Build(() =>
            {
                // The baked terrain map: grass left of x = 0, sand from x = 0 (half-unit cells).
                var map = new GameObject("TerrainMetadata", typeof(Grid), typeof(Tilemap), typeof(TerrainMetadata));
                // Fills a 16 by 8 block of cells, x from -8 to 7 and y from -4 to 3. Each column's
                // GUID depends only on x, so column -1 is grass and column 0 is sand.
                for (int x = -8; x < 8; x++)
                    for (int y = -4; y < 4; y++)
                        map.GetComponent<Tilemap>().SetTile(new Vector3Int(x, y, 0), Rows.Asset<TerrainTile>("Tile", "TerrainGUID", x < 0 ? "Grass" : "Sand"));
            });
            // Ellie starts at x 5, away from the tear, which sits at the origin.
            Ellie = new GameObject("Ellie") { tag = "Player" };
            Ellie.transform.position = new Vector3(5, 0);
            PlayerLoopRunner.Build(() =>
            {
                Tear = new GameObject("TearOfDragon", typeof(BoxCollider2D), typeof(Interactable), typeof(TearOfDragon_LightEmitter));
                var light = new GameObject("Light", typeof(Light2D));
                light.transform.SetParent(Tear.transform);
                // 1.5 is the light's starting intensity, before the emitter has run a frame.
                light.GetComponent<Light2D>().intensity = 1.5f;
                Rows.Set(Tear.GetComponent<TearOfDragon_LightEmitter>(), "_emittingLight", light.GetComponent<Light2D>());
                Villager = new GameObject("Villager", typeof(NPCAnimationSync));
                Crates = new GameObject("Crates", typeof(InitialStateSave_Positions));
                // The crates' positions when they are set here, (0, 1) and (1, 1), are the ones
                // the reset later restores.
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
            // The tear's light is the only Light2D the job creates, so finding the first one
            // reaches it.
            var light = Object.FindObjectOfType<Light2D>();
            // Each position is held for 120 frames so the intensity can settle before it is read.
            // The printed distance is x minus 0.5; for example, x 4 prints 3.5.
            foreach (var x in new[] { 4f, 2.5f, 1.5f, 0.8f })
            {
                Ellie.transform.position = new Vector3(x, 0);
                PlayerLoopRunner.RunFrames(120);
                output.WriteLine($"player {x - 0.5f:0.0} from the tear: light {light.intensity:0.00}");
            }
            // Targeting is simulated by invoking the event directly. The flash is read after 6
            // frames, then again 30 frames later to show it falling back.
            Tear.GetComponent<Interactable>().TargetEvent.Invoke(Ellie);
            PlayerLoopRunner.RunFrames(6);
            output.Write($"targeted: flash {light.intensity:0.00}");
            PlayerLoopRunner.RunFrames(30);
            output.WriteLine($", then {light.intensity:0.00}");
            var animator = Villager.GetComponent<Animator>();
            // Twelve frames of 0.05 downward steps move the villager 0.6 units in total. After
            // that, twelve still frames give the animator time to return to standing.
            for (int i = 0; i < 12; i++) { Villager.transform.position += new Vector3(0, -0.05f); PlayerLoopRunner.RunFrames(1); }
            output.WriteLine($"villager walking down: Running {animator.GetCurrentAnimatorStateInfo(0).IsName("Running")}, look ({animator.GetFloat("Look X")}, {animator.GetFloat("Look Y")})");
            PlayerLoopRunner.RunFrames(12);
            output.WriteLine($"villager stopped: Standing {animator.GetCurrentAnimatorStateInfo(0).IsName("Standing")}");
            // Every transform whose name starts with Crate is shifted by (3, 3), so the positions
            // printed at the end show whether the reset undid the move.
            foreach (Transform crate in Object.FindObjectsOfType<Transform>()) if (crate.name.StartsWith("Crate")) crate.position += new Vector3(3, 3);
            Crates.GetComponent<InitialStateSave>().ResetInitialState();
            // The walker comes in off the map (born on a terrain, its features would be enabled twice: by Awake and OnEnable).
            var walker = new GameObject("Walker").transform;
            walker.position = new Vector3(100, 0);
            // Setup places the sand dust effect under this child, so the child has to exist before
            // the handler is added.
            UIJobs.Child(walker.gameObject, "VFXEffects");
            var handler = walker.gameObject.AddComponent<EntityTerrainFeatureHandler>();
            var dust = new System.Collections.Generic.List<string>();
            output.Write("footsteps:");
            // Two steps fall on grass at slow and medium speeds, and one falls on sand at a high
            // speed. A frame runs after each move so the handler picks up the terrain under the
            // walker before the footstep is emitted.
            foreach (var (x, speed) in new[] { (-2f, 0.5f), (-1f, 1.5f), (1.5f, 3f) })
            {
                walker.position = new Vector3(x, 0);
                PlayerLoopRunner.RunFrames(1);
                handler.EmitFootstepEffect(speed);
                // All live audio objects are listed and then destroyed, so each step prints only
                // the sounds its own footstep made.
                output.Write($" x {x} speed {speed}: " + string.Join("+", Object.FindObjectsOfType<AudioObject>().Select(a => a.audioID)) + ";");
                // The null-conditional test together with == true reports off when the dust effect
                // has not been made yet, as well as when its emission is disabled.
                dust.Add($"x {x} {(walker.Find("VFXEffects/SandDust (Sand)")?.GetComponent<ParticleSystem>().emission.enabled == true ? "on" : "off")}");
                foreach (var a in Object.FindObjectsOfType<AudioObject>()) Object.DestroyImmediate(a.gameObject);
            }
            output.WriteLine();
            walker.position = new Vector3(-2, 0);
            PlayerLoopRunner.RunFrames(1);
            output.WriteLine($"sand dust: {string.Join(", ", dust)}; back on grass {(walker.Find("VFXEffects/SandDust (Sand)").GetComponent<ParticleSystem>().emission.enabled ? "on" : "off")}");
            // FishPort_Pike is named by no fish reward, so it shows the default water and the
            // fallback fish.
            foreach (var prop in new[] { "FishPort_Carp", "FishPort_Carp_Unique", "FishPort_Pike" }) output.WriteLine(FishPort(prop));
            output.WriteLine($"crates moved and reset: {GameObject.Find("Crate0").transform.position}, {GameObject.Find("Crate1").transform.position}");
            return 0;
        }

        /// <summary>A fishing port placed as the prop <paramref name="propID"/>: its fish and water frames now and a second later.</summary>
        public static string FishPort(string propID)
        {
            // Reseeding before each port makes every port start from the same random sequence, so
            // the frames picked are the same from run to run.
            Random.InitState(4);
            var go = new GameObject(propID);
            // The port stays inactive while its components and fields are added, and it is only
            // switched on once every field is set.
            go.SetActive(false);
            Rows.Set(go.AddComponent<PropObject>(), "PropId", propID);
            // Each layer is a child with a sprite renderer and a selector, and the selector is
            // what the port is given.
            IndexedSpriteSelector Layer(string name) { var layer = UIJobs.Child(go, name); layer.AddComponent<SpriteRenderer>(); return layer.AddComponent<IndexedSpriteSelector>(); }
            var water = Layer("Background");
            var reeds = Layer("Foreground");
            var fish = UIJobs.Child(go, "Fish").AddComponent<SpriteRenderer>();
            UIJobs.Add<GridBuildingFishPortProp>(go, "_backgroundIndexedSpriteSelector", water, "_foregroundIndexedSpriteSelector", reeds, "_fishRenderer", fish,
                "_defaultFallbackFishSprite", Fallback, "_greenForest_BackgroundIndexedSprites", GreenWater, "_greenForest_ForegroundIndexedSprites", GreenReeds,
                "_rainbowForest_BackgroundIndexedSprites", RainbowWater, "_rainbowForest_ForegroundIndexedSprites", RainbowReeds);
            go.SetActive(true);
            PlayerLoopRunner.RunFrames(1);
            // sprite?.name yields an empty string for a layer that has no sprite yet.
            string Frames() => $"{water.GetComponent<SpriteRenderer>().sprite?.name} + {reeds.GetComponent<SpriteRenderer>().sprite?.name}";
            var now = Frames();
            // Running one second shows whether the water and reed frames advance on their own.
            PlayerLoopRunner.RunSeconds(1);
            return $"fish port {propID}: {fish.sprite?.name} over {now}, a second later {Frames()}";
        }
    }
}
