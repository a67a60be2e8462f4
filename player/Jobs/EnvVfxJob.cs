// The environment effects: each controller drives the renderers under it whose shader it knows, through
// their material property blocks: the witch station portal's background picked by name from a graph (an unknown name
// falls back to the first), a dedicated light with its time-of-day gradient, the star whale's colours, the see-through
// hole over a tilemap (which it switches to per-tile rendering while playing) following its object, a star fog's
// centre, and a flipped sprite's local bounds mirrored for its UVs (a plain sprite beside it, whose default shader has no
// such property, is left alone).
using System.IO;
using TalviNex.Core.DataAsset;
using TalviNex.EntityEnvironmentVFX;
using TalviNex.EntityEnvironmentVFX.Data;
using TalviNex.EntityEnvironmentVFX.ShaderController.Environment;
using TalviNex.NodeCanvas.Generated;
using UnityEngine;
using UnityEngine.Tilemaps;

namespace TalviNex.Player
{
    public static class EnvVfxJob
    {
        /// <summary>
        /// Set by Setup. Each renderer below is the child that its controller drives, and Run reads
        /// that renderer's property block through VfxJob.Block.
        /// </summary>
        public static EnvironmentVFXController_WitchStationPortal Portal;
        public static EnvironmentVFXController_Light Lamp;
        public static EnvironmentVFXController_StarWhale Whale;
        public static EnvironmentVFXController_VisibleThroughEffect Hole;
        public static EnvironmentVFXController_StarFog Fog;
        public static Renderer PortalView, LampGlow, WhaleSky, Wall, FogCloud, Leaf, PlainSprite;

        /// <summary>
        /// Adds a SpriteRenderer child under parent, keeping local placement, and gives it a new
        /// material with the shader found by name.
        /// </summary>
        static Renderer View(GameObject parent, string name, string shader)
        {
            var renderer = new GameObject(name).AddComponent<SpriteRenderer>();
            renderer.transform.SetParent(parent.transform, false);
            renderer.sharedMaterial = new Material(Shader.Find(shader));
            return renderer;
        }

        /// <summary>
        /// The renderer child is created before the controller is added, so the controller finds it
        /// under itself. The object stays inactive until the fields are set.
        /// </summary>
        static T Controller<T>(string name, string shader, out Renderer renderer, params object[] fields) where T : MonoBehaviour
        {
            var go = new GameObject(name);
            go.SetActive(false);
            renderer = View(go, name + "View", shader);
            var controller = UIJobs.Add<T>(go, fields);
            go.SetActive(true);
            return controller;
        }

        /// <summary>
        /// A width-by-1 texture; the widths 2 and 4 keep the two backgrounds' textures distinct.
        /// </summary>
        static Sprite Picture(string name, int width)
        {
            var sprite = Sprite.Create(new Texture2D(width, 1), new Rect(0, 0, width, 1), Vector2.zero);
            sprite.name = name;
            return sprite;
        }

        public static void Setup()
        {
            Boot.Start("WitchStation", _ => { });
            // Meadow is listed first, so a name that is not found falls back to Meadow.
            var backgrounds = Rows.Asset<IndexedSpritesAsset>("PortalBackgrounds", "_sprites", new[] { Picture("Meadow", 2), Picture("Starry", 4) });
            Portal = Controller<EnvironmentVFXController_WitchStationPortal>("Portal", "TalviNex/WitchStationPortal", out PortalView, "_backgroundTexturesAsset", backgrounds);
            Lamp = Controller<EnvironmentVFXController_Light>("Lamp", "TalviNex/DedicatedEntityLight", out LampGlow);
            Lamp.LightingAmount = 0.6f;
            // The day texture is 4 wide and the night texture 8 wide, so the bound gradient
            // texture shows which one NightTime selected.
            Lamp.LightingGameTimeGradientPreset = Rows.Asset<GameTimeGradientPreset>("Lamp", "DayTimeTexture", new Texture2D(4, 1), "NightTimeTexture", new Texture2D(8, 1));
            Lamp.LightingGameTimeGradientType = GameTimeGradientType.NightTime;
            Lamp.UseLightingGameTimeGradientPreset = true;
            Whale = Controller<EnvironmentVFXController_StarWhale>("StarWhale", "TalviNex/StarWhaleEffect", out WhaleSky);
            Whale.BaseColor = new Color(0, 0, 0.2f);
            Whale.ColorA = new Color(0.5f, 0, 1);
            Whale.NoiseScale = 2;
            var wall = new GameObject("Wall");
            wall.SetActive(false);
            // The wall is a TilemapRenderer with the VisibleThroughTile material; the controller
            // switches it to per-tile rendering while playing.
            var tilemap = wall.AddComponent<TilemapRenderer>();
            tilemap.sharedMaterial = new Material(Shader.Find("TalviNex/VisibleThroughTile"));
            Wall = tilemap;
            // Sets HalfSize to 1.5 by 2 and MaxAlpha to 0.4 through their fields before the wall
            // is enabled.
            Hole = UIJobs.Add<EnvironmentVFXController_VisibleThroughEffect>(wall, "<HalfSize>k__BackingField", new Vector2(1.5f, 2), "<MaxAlpha>k__BackingField", 0.4f);
            wall.SetActive(true);
            Fog = Controller<EnvironmentVFXController_StarFog>("StarFog", "TalviNex/StarFog", out FogCloud);
            // Declares the two properties the LeafSway shader has; Sprites/Default does not get
            // them, so the UV helper leaves PlainSprite alone.
            Shader.Declare("TalviNex/LeafSway", "_RandomSeed", "_LocalBoundMinMax");
            var leaves = new GameObject("Leaves");
            leaves.SetActive(false);
            Leaf = View(leaves, "LeavesView", "TalviNex/LeafSway");
            PlainSprite = View(leaves, "PlainSprite", "Sprites/Default");
            // Both renderers get the same bounds; unflipped, these span x from -0.5 to 1.5 and y
            // from -0.5 to 2.5. Only the leaf is flipped.
            Leaf.localBounds = PlainSprite.localBounds = new Bounds(new Vector3(0.5f, 1), new Vector3(2, 3));
            ((SpriteRenderer)Leaf).flipX = true;
            leaves.AddComponent<EnvironmentVFXController_UVHelper>();
            leaves.SetActive(true);
        }

        /// <summary>
        /// Reads the portal renderer's background texture, tiling, wobble speed and wave time.
        /// </summary>
        public static string PortalState() => VfxJob.Block(PortalView, "_BackgroundTexture", "_BackgroundTextureTiling", "_WobbleSpeed", "_WaveTime");

        /// <summary>
        /// Runs a graph task that calls ApplyBackgroundTextureByName with the given name and stores
        /// its bool result in "found". One frame lets the task run. "Lava" is not among the
        /// sprites, so it reports false and the background falls back to Meadow.
        /// </summary>
        public static string PickBackground(string name)
        {
            var owner = Graphs.Start(Portal.gameObject, new object[] { "found", false },
                new GEF_TalviNex_EntityEnvironmentVFX_EnvironmentVFXController_WitchStationPortal_ApplyBackgroundTextureByName_string { Arg_spriteName = name, ReturnTarget = Graphs.Var<bool>("found") });
            PlayerLoopRunner.RunFrames(1);
            return $"found {owner.Get<bool>("found")}, " + PortalState();
        }

        public static int Run(string[] args, TextReader input, TextWriter output)
        {
            Setup();
            // One frame lets the controllers write their property blocks before the first read.
            PlayerLoopRunner.RunFrames(1);
            output.WriteLine("portal: " + PortalState());
            output.WriteLine("portal, graph picks Starry: " + PickBackground("Starry"));
            output.WriteLine("portal, graph picks Lava: " + PickBackground("Lava"));
            output.WriteLine("lamp: " + VfxJob.Block(LampGlow, "_LightingAmount", "_LightingUseMultiply", "_LightingGameTimeGradientTex", "_UseLightingGameTimeGradientTex", "_LightingNoiseScaleAndSpeed"));
            output.WriteLine("star whale: " + VfxJob.Block(WhaleSky, "_BaseColor", "_ColorA", "_NoiseScale", "_SpeedA"));
            // Expected to show the per-tile mode, together with the hole's centre, size, alpha and
            // mask flag.
            output.WriteLine($"wall tilemap mode {((TilemapRenderer)Wall).mode}, hole: " + VfxJob.Block(Wall, "_WorldCenter", "_HalfSize", "_MaxAlpha", "_UseCustomMask"));
            // After one frame, _WorldCenter should follow the new positions: (4, 1) for the hole
            // and (-2, 6) for the fog.
            Hole.transform.position = new Vector3(4, 1);
            Fog.transform.position = new Vector3(-2, 6);
            PlayerLoopRunner.RunFrames(1);
            output.WriteLine("moved: hole " + VfxJob.Block(Wall, "_WorldCenter") + "; fog " + VfxJob.Block(FogCloud, "_WorldCenter"));
            // Compares the flipped leaf's mirrored bounds with the plain sprite, which has no such
            // property.
            output.WriteLine("flipped leaf: " + VfxJob.Block(Leaf, "_LocalBoundMinMax") + "; plain sprite: " + VfxJob.Block(PlainSprite, "_LocalBoundMinMax"));
            return 0;
        }
    }
}
