// The Unity player's boot: runs the game's [RuntimeInitializeOnLoadMethod]s in Unity's order around the first scene.
using System;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace TalviNex.Player
{
    public static class Boot
    {
        public static readonly Assembly Game = Assembly.Load("TalviNex");

        static readonly RuntimeInitializeLoadType[] BeforeScene =
        {
            RuntimeInitializeLoadType.SubsystemRegistration, RuntimeInitializeLoadType.AfterAssembliesLoaded,
            RuntimeInitializeLoadType.BeforeSplashScreen, RuntimeInitializeLoadType.BeforeSceneLoad,
        };

        /// <summary>Boots the stand-in on the game assembly and loads the first scene (built by <paramref name="buildFirstScene"/>).</summary>
        public static void Start(string firstScene, Action<Scene> buildFirstScene)
        {
            PlayerLoopRunner.Reset();
            // The machine as a fresh start finds it: its keyboard and mouse with nothing held (a gamepad joins when the player presses it).
            foreach (var device in UnityEngine.InputSystem.InputSystem.devices.ToArray())
                if (device is UnityEngine.InputSystem.Keyboard || device is UnityEngine.InputSystem.Mouse) UnityEngine.InputSystem.InputSystem.ResetDevice(device);
                else UnityEngine.InputSystem.InputSystem.RemoveDevice(device);
            // No dialogue paused by a screen of an earlier run.
            PixelCrushers.DialogueSystem.DialogueManager.Unpause();
            // The global variables' manager prefab, with no variables (a job fills the bundle it needs).
            Setup.Prefab("GlobalVariableManager", go => Rows.Set(go.AddComponent<GlobalVariableHandler>(), "_metadata",
                Rows.Asset<GlobalVariableMetadataBundle>("GlobalVariables", "_bundle", new object[0])));
            // The encyclopedia's content asset, with no pages or themes (a job registers its own and calls Encyclopedia.Reset).
            Resources.Unregister("Encyclopedia Content Data");
            Resources.Register("Encyclopedia Content Data", Rows.Asset<EncyclopediaContentData>("Encyclopedia Content Data", "_contents", new object[0], "_levelThemes", new object[0]));
            foreach (var phase in BeforeScene) RunInitializers(phase);
            if (firstScene != null)
            {
                SceneManager.RegisterSceneBuilder(firstScene, buildFirstScene);
                SceneManager.LoadScene(firstScene);
            }
            PlayerLoopRunner.FlushSceneLoads();
            RunInitializers(RuntimeInitializeLoadType.AfterSceneLoad);
        }

        /// <summary>The game's initializers by phase, found once: every boot runs them again.</summary>
        static readonly ILookup<RuntimeInitializeLoadType, MethodInfo> Initializers = Game.GetTypes()
            .SelectMany(t => t.GetMethods(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
            .Where(m => !m.ContainsGenericParameters && m.GetCustomAttribute<RuntimeInitializeOnLoadMethodAttribute>() != null)
            .ToLookup(m => m.GetCustomAttribute<RuntimeInitializeOnLoadMethodAttribute>().loadType);

        static void RunInitializers(RuntimeInitializeLoadType phase)
        {
            foreach (var m in Initializers[phase])
            {
                try { m.Invoke(null, null); }
                catch (TargetInvocationException e) { Debug.LogException(e.InnerException); }
            }
        }
    }
}
