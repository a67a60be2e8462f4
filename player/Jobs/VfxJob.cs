// The entity/environment effects' buffers on the main camera of the camera rig (a buffer camera and
// render texture per enabled effect, sized from the screen within the settings' bounds, global shader values, the
// previous-frame quad of a trailing effect), an entity's, a pond's and a mist's (fog volume) material property blocks, a zone visual's water
// colour. The 'vfxbuffer' job: the buffer viewer driven by its console commands (vfxbuffer-show/-alpha/-hide).
using System.IO;
using System.Linq;
using System.Reflection;
using QFSW.QC;
using TalviNex.EntityEnvironmentVFX;
using TalviNex.EntityEnvironmentVFX.Data;
using TalviNex.EntityEnvironmentVFX.ShaderController.Buffer;
using TalviNex.EntityEnvironmentVFX.ShaderController.Entity;
using TalviNex.VisualControl;
using UnityEngine;

namespace TalviNex.Player
{
    public static class VfxJob
    {
        public static EEVFXCameraBufferManager Buffers;
        public static Renderer Body, Hat, Pond, PreviousQuad;
        public static EntityVFXController Ellie;
        public static EEVFXBufferViewer Viewer;

        static EEVFXData Effect(string name, int layer, bool enabled = true, bool trail = false) => Rows.Make<EEVFXData>("Name", name, "Enabled", enabled,
            "BufferQueueLayer", layer, "EnablePreviousBufferFrame", trail, "UseAbsolutePreviousBufferPosition", trail, "BufferWriterMaterial", new Material(Shader.Find(name + "Writer")));

        static SpriteRenderer Quad(string name, Transform parent, string shader)
        {
            var renderer = new GameObject(name).AddComponent<SpriteRenderer>();
            renderer.transform.SetParent(parent, false);
            renderer.sharedMaterial = new Material(Shader.Find(shader));
            return renderer;
        }

        public static void Setup()
        {
            // The settings asset as the editor saves it (its OnValidate fills each effect's shader hash and buffer name).
            var settings = Rows.Asset<EEVFXSettings>("EEVFXSettings", "_referenceResolution", new Vector2Int(480, 270), "_bufferAccuracyMultiplier", 4,
                "_registeredVFX", new object[] { Effect("WaterDepth", 8), Effect("TallGrass", 9, trail: true), Effect("FogVolume", 10, enabled: false) });
            typeof(EEVFXSettings).GetMethod("OnValidate", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(settings, null);
            Resources.Unregister(EEVFXSettings.ASSET_PATH);
            Resources.Register(EEVFXSettings.ASSET_PATH, settings);
            // The rig's prefab is in place before the boot: the first call for the camera makes the rig from it.
            CameraJob.Rig(go =>
            {
                var quads = new[] { "ClearBuffer", "PreviousBuffer" }.Select(n => Quad(n, go.transform, "EEVFX/BufferQuad")).ToArray();
                UIJobs.Add<EEVFXCameraBufferManager>(go, "_activate", true, "_clearBufferRenderer", quads[0], "_previousBufferRenderer", quads[1]);
            });
            Boot.Start(null, null);
            Screen.SetResolution(1920, 1080, FullScreenMode.FullScreenWindow);
            Buffers = CameraManager.Instance.GetComponent<EEVFXCameraBufferManager>();
            PreviousQuad = Buffers.transform.Find("PreviousBuffer").GetComponent<Renderer>();

            var ellie = new GameObject("Ellie");
            ellie.SetActive(false);
            Body = Quad("Body", ellie.transform, "TalviNex/EEVFX EntityShader");
            Hat = Quad("Hat", ellie.transform, "TalviNex/EEVFX EntityShader");
            Ellie = UIJobs.Add<EntityVFXController>(ellie, "_globalShaderParameterName", "Player", "<Offset>k__BackingField", new Vector2(0, 0.5f));
            // The hat keeps its own height above the water whatever the body does.
            var hat = Hat.gameObject.AddComponent<EntityVFXOverrider>();
            hat.OffsetHeight = 1;
            hat.Flag_OffsetHeight = true;
            ellie.transform.position = new Vector3(3, 2);
            ellie.SetActive(true);

            var pond = Quad("Pond", null, "EEVFX/BufferWriter");
            var depth = pond.gameObject.AddComponent<WaterDepthBuffer>();
            depth.Depth = 1.2f;
            depth.Amount = 1f;
            depth.BlendMode = WaterDepthBlendMode.Multiply;
            Pond = pond;
        }

        public static string Block(Renderer renderer, params string[] names)
        {
            var block = new MaterialPropertyBlock();
            renderer.GetPropertyBlock(block);
            return string.Join(", ", names.Select(n => block.HasVector(Shader.PropertyToID(n)) ? $"{n} {block.GetVector(n)}" : block.HasTexture(Shader.PropertyToID(n)) ? $"{n} {Size(block.GetTexture(n))}" : block.HasColor(Shader.PropertyToID(n)) ? $"{n} {block.GetColor(n)}" : $"{n} {block.GetFloat(n):0.###}"));
        }

        static string Size(Texture t) => t ? $"{t.width}x{t.height}" : "none";

        public static string BufferState() => string.Join("; ", Buffers.GetComponentsInChildren<Camera>().Where(c => c.targetTexture).Select(c =>
            $"{c.name} layer mask {c.cullingMask} size {c.orthographicSize:0.###} {Size(c.targetTexture)} (global {Size(Shader.GetGlobalTexture($"_EEVFX_{c.name.Split(' ')[0]}Buffer"))})"));

        public static int Run(string[] args, TextReader input, TextWriter output)
        {
            Setup();
            PlayerLoopRunner.RunFrames(3);
            output.WriteLine("buffers: " + BufferState());
            output.WriteLine($"globals: pixel per unit {Shader.GetGlobalFloat("_EEVFX_PixelPerUnit")}, reference {Shader.GetGlobalVector("_EEVFX_ReferenceResolution")}, " +
                $"accuracy {Shader.GetGlobalFloat("_EEVFX_BufferAccuracyMultiplier")}, pixel upscale {Shader.GetGlobalFloat("_EEVFX_PixelUpscaleRatio")}, player centre {Shader.GetGlobalVector("_WorldCenter_Player")}");
            output.WriteLine("body: " + Block(Body, "_WorldCenter", "_OffsetHeight", "_BodyRadius", "_ApplyWaterDepthVertex") + $", bounds extents {Body.localBounds.extents}");
            output.WriteLine("hat: " + Block(Hat, "_WorldCenter", "_OffsetHeight"));
            output.WriteLine("pond: " + Block(Pond, "_Depth", "_Amount", "_BlendMode"));

            // The camera moves a unit right: the trailing buffer's previous frame is drawn a unit back, fading by its rate.
            Buffers.transform.position += Vector3.right;
            Ellie.transform.position = new Vector3(4, 2);
            Ellie.NodeCanvas_LegacyDiveEnter();
            PlayerLoopRunner.RunFrames(1);
            output.WriteLine($"camera moved: previous-frame quad at {PreviousQuad.transform.localPosition}, " + Block(PreviousQuad, "_MainTex", "_SubtractValue"));
            output.WriteLine("dived: body " + Block(Body, "_WorldCenter", "_OffsetHeight") + "; hat " + Block(Hat, "_OffsetHeight"));

            Screen.SetResolution(800, 450, FullScreenMode.Windowed);
            PlayerLoopRunner.RunFrames(5);
            output.WriteLine("screen 800x450: " + BufferState());
            ZoneVisualSelector.SetCurrentVisual(Rows.Asset<ZoneVisual>("Lagoon", "<EEVFXOptions>k__BackingField", Rows.Make<ZoneVisual.EEVFXOptionsData>("<WaterSurfaceEffectColor>k__BackingField", new Color(0, 0.5f, 1, 1))));
            output.WriteLine($"zone Lagoon: water surface colour {Shader.GetGlobalColor("_EEVFX_WaterSurfaceEffectColor")}");
            var mist = Quad("Mist", null, "EEVFX/BufferWriter");
            var fog = mist.gameObject.AddComponent<FogVolumeBuffer>();
            fog.Height = 0.8f;
            fog.Density = 0.3f;
            PlayerLoopRunner.RunFrames(2);
            output.WriteLine("mist (fog volume): " + Block(mist, "_Height", "_Density"));

            return 0;
        }

        public static int BufferViewer(string[] args, TextReader input, TextWriter output)
        {
            Setup();
            // The overlay sprite (a blank placeholder, its texture the viewer's empty default) over the camera.
            var overlay = Quad("BufferViewer", null, "Sprites/Default");
            overlay.sprite = Sprite.Create(Texture2D.whiteTexture, new Rect(0, 0, 1, 1), Vector2.zero);
            Viewer = overlay.gameObject.AddComponent<EEVFXBufferViewer>();
            PlayerLoopRunner.RunFrames(3);
            foreach (var command in new[] { "vfxbuffer-show WaterDepth", "vfxbuffer-alpha 0.3", "vfxbuffer-show Lava", "vfxbuffer-show TallGrass", "vfxbuffer-hide" })
            {
                QuantumConsoleProcessor.InvokeCommand(command);
                output.WriteLine($"> {command}: {ViewerState()}");
                if (command != "vfxbuffer-alpha 0.3") continue;
                // The buffers are made anew for another screen size; the viewer shows the new texture of its target.
                Screen.SetResolution(640, 360, FullScreenMode.Windowed);
                PlayerLoopRunner.RunFrames(5);
                output.WriteLine($"  screen 640x360: {ViewerState()}");
            }
            Screen.SetResolution(1920, 1080, FullScreenMode.FullScreenWindow);
            return 0;
        }

        public static string ViewerState()
        {
            var renderer = Viewer.GetComponent<SpriteRenderer>();
            return $"shown {renderer.enabled}, target '{Viewer.TargetVFX}', alpha {renderer.color.a:0.##}, texture {Size(Block(renderer))}";
        }

        static Texture Block(Renderer renderer)
        {
            var block = new MaterialPropertyBlock();
            renderer.GetPropertyBlock(block);
            return block.GetTexture("_MainTex");
        }
    }
}
