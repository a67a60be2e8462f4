// The held item over the player (obsolete in the code). The item's icon bubble is spawned over the
// player and turns with the player's look, the hint UI shows whether the item can be thrown or drunk; the legacy holder
// takes a prefab by its Resources name (ObjectHoldUtility, as the Lua HoldObject did) and releases it. Input lines:
// "hold <item> <throwable> <drinkable>", "look <x> <y>", "drop" (the item UI), "take <prefab>", "release".
using System.IO;
using System.Linq;
using UnityEngine;

#pragma warning disable CS0618
namespace TalviNex.Player
{
    public static class LegacyHoldingJob
    {
        public static GameObject Ellie;
        public static Animator Look;
        public static HoldingItemVisualController Visual;

        public static void Setup()
        {
            Boot.Start(null, null);
            Build();
        }

        // The player with the held-item visuals and the legacy holder, in the running world.
        public static void Build()
        {
            var bubble = Player.Setup.Prefab("ItemBubble", go =>
            {
                go.AddComponent<Animator>();
                UIJobs.Add<SpriteBubbleController>(go, "_iconRenderer", UIJobs.Child(go, "Icon").AddComponent<SpriteRenderer>());
            });
            var hint = Player.Setup.Prefab("HoldingItemUI", go =>
                UIJobs.Add<HoldingItemUI>(go, "_drinkableGuide", UIJobs.Child(go, "DrinkGuide"), "_throwableGuide", UIJobs.Child(go, "ThrowGuide")));
            Player.Setup.Prefab("Crate", go => { });
            Ellie = new GameObject("Ellie");
            Ellie.SetActive(false);
            Look = Ellie.AddComponent<Animator>();
            Visual = UIJobs.Add<HoldingItemVisualController>(Ellie, "_holdingItemUIPrefab", hint, "_iconPrefab", bubble, "_iconDisplayOffset", new Vector3(0, 1.5f, 0), "_baseAnimator", Look);
            var holder = UIJobs.Add<ObjectHolder>(Ellie, "_objectParent", UIJobs.Child(Ellie, "Hands").transform, "_spawnOffset", new Vector3(0, 0.5f, 0));
            var input = Ellie.AddComponent<ObjectHolderInputController>();
            input.OnStartHold += holder.Hold;
            input.OnStartRelease += holder.Release;
            Ellie.SetActive(true);
        }

        static Sprite Icon(string name) { var s = Sprite.Create(null, new Rect(0, 0, 16, 16), Vector2.zero); s.name = name; return s; }

        public static string State()
        {
            var bubble = Ellie.GetComponentInChildren<SpriteBubbleController>();
            var hint = Object.FindObjectOfType<HoldingItemUI>();
            var icon = bubble ? ((SpriteRenderer)Player.Setup.Get(bubble, "_iconRenderer")).sprite : null;
            var bubbleText = bubble ? $"{(icon ? icon.name : "blank")} at {bubble.transform.localPosition.y:0.0} looking {bubble.GetComponent<Animator>().GetFloat("Look X"):0},{bubble.GetComponent<Animator>().GetFloat("Look Y"):0}" : "none";
            var hintText = hint ? $"throw {((GameObject)Player.Setup.Get(hint, "_throwableGuide")).activeSelf}, drink {((GameObject)Player.Setup.Get(hint, "_drinkableGuide")).activeSelf}" : "none";
            var hands = Ellie.transform.Find("Hands");
            return $"bubble {bubbleText}; hint {hintText}; in hands {(hands.childCount > 0 ? hands.GetChild(0).name : "nothing")}";
        }

        public static void Do(string line)
        {
            var w = line.Split(' ');
            if (w[0] == "hold") Visual.EnableHoldingItemUI(Icon(w[1]), () => bool.Parse(w[2]), () => bool.Parse(w[3]));
            else if (w[0] == "look") { Look.SetFloat("Look X", float.Parse(w[1])); Look.SetFloat("Look Y", float.Parse(w[2])); }
            else if (w[0] == "drop") Visual.DisableHoldingItemUI();
            else if (w[0] == "take") ObjectHoldUtility.HoldObject(Ellie, w[1]);
            else if (w[0] == "release") ObjectHoldUtility.ReleaseObject(Ellie);
            PlayerLoopRunner.RunFrames(1);
        }

        public static int Run(string[] args, TextReader input, TextWriter output)
        {
            Setup();
            output.WriteLine("start: " + State());
            Jobs.Lines(input, output, new[] { "look 0 -1", "hold Potion true true", "look 1 0", "drop", "hold Stone true false", "drop", "take Crate", "release", "release" }, line =>
            {
                Do(line);
                output.WriteLine($"{line}: {State()}");
            });
            return 0;
        }
    }
}
