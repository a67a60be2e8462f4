// Level and scene actions wired as a scene would wire them. The witch house door teleports Ellie into the
// WitchHouse level at its Entrance, then loads the attic scene additively and pauses input. The house's level event
// blocks every action but "Pause" when Ellie has entered and unblocks them when she leaves; a force-resume lifts the
// pause; a teleport by position takes her back out; a prop is made or found in the house for a cinematic; and the last
// save is loaded back (continue). Last a new game (LoadGameAction's StartNewGame): the gameplay scene with its Ellie, the
// story scenes, the train level with Ellie placed at its start, the train cinematic, and the clock at the new game's date.
using System.IO;
using System.Linq;
using GameplayIngredients;
using TalviNex.Time;
using UnityEngine;
using UnityEngine.InputSystem;
using UnityEngine.SceneManagement;

namespace TalviNex.Player
{
    public static class LevelActionsJob
    {
        public static GameObject Ellie;
        public static Callable Door, Leave, Resume, Broom, Continue, NewGame;

        static T Wired<T>(params object[] fields) where T : MonoBehaviour => EffectActionsJob.Wired<T>(fields);

        static SceneReference Scene(string name) => Rows.Make<SceneReference>("_scenePath", $"Assets/Scenes/{name}.unity");

        public static void Setup()
        {
            SceneManager.RegisterSceneBuilder("WitchHouse", s =>
            {
                new GameObject("Entrance").transform.position = new Vector3(2, 3);
                Wired<OnEnterExitGameLevelEvent>("OnEnterGameLevelBeginEvent", new Callable[0], "OnExitGameLevelCompletedEvent", new Callable[0],
                    "OnEnterGameLevelCompletedEvent", new Callable[] { Wired<BlockCurrentInputAction>("_exceptions", new[] { "Pause" }) },
                    "OnExitGameLevelBeginEvent", new Callable[] { Wired<UnblockCurrentInputAction>() });
            });
            SceneManager.RegisterSceneBuilder("WitchHouse_Attic", s => new GameObject("Cauldron"));
            Boot.Start("Village", s => new GameObject("Well"));
            var actions = ScriptableObject.CreateInstance<InputActionAsset>();
            var playing = actions.AddActionMap("Playing");
            playing.AddAction("Action", InputActionType.Button, "<Keyboard>/space");
            playing.AddAction("Pause", InputActionType.Button, "<Keyboard>/escape");
            GameInputManager.PlayerInput.actions = actions;
            GameInputManager.SwitchCurrentActionMapWithBinding("Playing", false);
            Ellie = TalviNex.Player.Setup.Player();
            Object.DontDestroyOnLoad(Ellie);

            var pause = Wired<PauseResumeAction>("PauseType", PauseType.Input);
            var attic = Wired<LoadUnloadSceneAction>("SceneReferences", new object[] { Scene("WitchHouse_Attic") }, "OnAfterAction", new Callable[] { pause });
            Door = Wired<TeleportToGameLevelAction>("_teleportInstigator", true, "_destinationScene", Scene("WitchHouse"), "_destinationName", "Entrance",
                "_destinationGameLevel", Rows.Asset<GameLevel>("WitchHouse", "_startupScenes", new object[] { "WitchHouse" }), "_onTeleportEnded", new Callable[] { attic });
            Leave = Wired<TeleportAction>("_teleportInstigator", true, "_destinationScene", Scene("Village"), "_destinationPosition", new Vector3(-4, 0),
                "_destinationGameLevel", Rows.Asset<GameLevel>("Village", "_startupScenes", new object[] { "Village" }));
            Resume = Wired<ForceResumeAction>();
            var broom = new GameObject("FlyingBroom");
            Object.DontDestroyOnLoad(broom);
            broom.SetActive(false);
            PlayerLoopRunner.MakeAsset(broom);
            Broom = Wired<MakeOrFindGameObjectToTeleportAction>("PrefabToFindOrSpawn", broom, "SceneToTeleport", "WitchHouse", "PositionMode",
                MakeOrFindGameObjectTeleporter.PositionModeType.PositionName, "PositionName", "Entrance", "_onTeleportEnded", new Callable[0]);
            Continue = Wired<LoadGameAction>("Type", LoadGameAction.ActionType.LoadLastSave);
            NewGame = Wired<LoadGameAction>("Type", LoadGameAction.ActionType.StartNewGame);
            // The new game's first level (the train) and the scenes it opens, in their plainest form.
            foreach (var name in new[] { "Storyline", "Tutorial", "Train0", "Train0_Background", "Cinematic_Train" }) SceneManager.RegisterScene(name);
            Resources.Unregister("GameLevels");
            Resources.Register("GameLevels", Rows.Asset<GameLevel>("Train0", "_startupScenes", new[] { "Train0", "Train0_Background" }));
            // The chain lives on while the levels change under it (its coroutines run on its objects).
            foreach (var call in Object.FindObjectsOfType<Callable>()) Object.DontDestroyOnLoad(call.gameObject);
        }

        public static string State()
        {
            var map = GameInputManager.PlayerInput.currentActionMap;
            return $"scenes {string.Join("+", Enumerable.Range(0, SceneManager.sceneCount).Select(i => SceneManager.GetSceneAt(i).name).Where(n => n != "DontDestroyOnLoad" && n != "Untitled"))}, " +
                $"Ellie at {Ellie.transform.position}, input paused {PauseController.IsInputPaused}, " +
                $"enabled actions [{string.Join(",", map.actions.Where(a => a.enabled).Select(a => a.name))}]";
        }

        public static int Run(string[] args, TextReader input, TextWriter output)
        {
            Setup();
            output.WriteLine("start: " + State());
            Callable.Call(Door, Ellie);
            PlayerLoopRunner.RunSeconds(4);
            output.WriteLine("through the door: " + State());
            Callable.Call(Broom);
            Callable.Call(Broom);
            output.WriteLine($"broom for the cinematic: {Object.FindObjectsOfType<GameObject>().Count(o => o.name == "FlyingBroom")} in {GameObject.Find("FlyingBroom").scene.name} at {GameObject.Find("FlyingBroom").transform.position}");
            Callable.Call(Resume);
            output.WriteLine("force resume: " + State());
            TimeManager.SetCurrentHourAndMinute(10, 0);
            SaveJob.SaveSession();
            Callable.Call(Leave, Ellie);
            PlayerLoopRunner.RunSeconds(4);
            output.WriteLine("back out: " + State());
            TimeManager.SetCurrentHourAndMinute(20, 0);
            Callable.Call(Continue);
            PlayerLoopRunner.RunSeconds(5);
            output.WriteLine($"continue from the last save (made at 10:00, left at 20:00): clock at hour {TimeManager.CurrentTime.Hour}");
            Callable.Call(NewGame);
            PlayerLoopRunner.RunSeconds(10);
            var ellie = GameObject.Find("Ellie");
            output.WriteLine($"new game: scenes {string.Join("+", Enumerable.Range(0, SceneManager.sceneCount).Select(i => SceneManager.GetSceneAt(i).name).Where(n => n != "DontDestroyOnLoad" && n != "Untitled"))}, " +
                $"Ellie ({ellie.scene.name}) at {ellie.transform.position}, clock {TimeManager.CurrentTime}, input paused {PauseController.IsInputPaused}");
            return 0;
        }
    }
}
