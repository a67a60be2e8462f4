// Routes between scenes over the scenes' info: from the shop a graph finds the scenes to pass to reach the
// forest and whether travel there is possible (not to its own level: the village's lights scene is the village; not to
// an island no gate reaches), and in the village the forest gate nearest to the walker.
using System.Collections.Generic;
using System.IO;
using System.Linq;
using NodeCanvas.Framework;
using NodeCanvas.Tasks.Conditions;
using TalviNex.NodeCanvas;
using UnityEngine;
using UnityEngine.SceneManagement;
using static TalviNex.Player.Graphs;

namespace TalviNex.Player
{
    /// <summary>
    /// Setup builds the scene info and Walker once. Route and Check each start a new graph on
    /// Walker, so their answers depend on the scene Walker is in when they are called.
    /// </summary>
    public static class SceneRoutesJob
    {
        /// <summary>
        /// Static so Route and Check can reach it after Setup. Run moves it from Shop into
        /// VillageLights.
        /// </summary>
        public static GameObject Walker;

        public static void Setup()
        {
            Boot.Start(null, null);
            // Unregistered first so that repeated setup replaces the container rather than adding
            // a second one. Village has one gate to Shop and two to Forest, Shop and Forest each
            // have one back to Village, and Island has no gates at all.
            Resources.Unregister("GlobalSceneInfoContainer");
            Resources.Register("GlobalSceneInfoContainer", Rows.Asset<GlobalSceneInfoContainer>("GlobalSceneInfoContainer", "_sceneInfos", new object[] {
                new SceneInfo { Name = "Village", Gates = { new GateInfo("Shop", new Vector3(10, 0, 0), Vector3.zero, "ShopDoor"), new GateInfo("Forest", new Vector3(-10, 0, 0), Vector3.zero, "WestPath"),
                    new GateInfo("Forest", new Vector3(0, 10, 0), Vector3.zero, "NorthPath") } },
                new SceneInfo { Name = "Shop", Gates = { new GateInfo("Village", Vector3.zero, new Vector3(10, 0, 0), "Exit") } },
                new SceneInfo { Name = "Forest", Gates = { new GateInfo("Village", Vector3.zero, new Vector3(-10, 0, 0), "EastPath") } },
                new SceneInfo { Name = "Island" } }));
            // Clears the static _instance field, so a container held from before cannot stand in
            // for the one just registered. The _levels field below is cleared the same way after
            // the Village level is registered.
            Rows.Set(typeof(GlobalSceneInfoContainer), "_instance", null);
            foreach (var old in Resources.LoadAll<GameLevel>("GameLevels")) Resources.Unregister("GameLevels/" + old.name);
            // The Village level lists both Village and VillageLights as its startup scenes.
            Resources.Register("GameLevels/Village", Rows.Asset<GameLevel>("Village", "_startupScenes", new object[] { "Village", "VillageLights" }));
            Rows.Set(typeof(GameLevelGetter), "_levels", null);
            // Shop and VillageLights get empty builders so they can be loaded. FlushSceneLoads
            // completes both additive loads before Walker is moved into Shop.
            foreach (var name in new[] { "Shop", "VillageLights" }) SceneManager.RegisterSceneBuilder(name, _ => { });
            SceneManager.LoadScene("Shop", LoadSceneMode.Additive);
            SceneManager.LoadScene("VillageLights", LoadSceneMode.Additive);
            PlayerLoopRunner.FlushSceneLoads();
            Walker = new GameObject("Walker");
            SceneManager.MoveGameObjectToScene(Walker, SceneManager.GetSceneByName("Shop"));
        }

        public static string Check(global::NodeCanvas.Framework.ConditionTask condition)
        {
            // The condition sits between two empty states. After two frames the answer is yes when
            // the owner has stopped running or its root state is no longer the one named Idle.
            var owner = Start(Walker, new object[0], Fsm(null, condition, null));
            PlayerLoopRunner.RunFrames(2);
            return !owner.isRunning || owner.currentRootStateName != "Idle" ? "yes" : "no";
        }

        public static string Route(string to)
        {
            // Scenes is seeded with a single "-", so a route the action never writes prints as
            // "-".
            var owner = Start(Walker, new object[] { "Scenes", new List<string> { "-" } }, Fsm(new GetPathToScene { TargetSceneName = to, SavePathAsSceneInfo = Var<List<SceneInfo>>("Infos"), SavePathAsSceneName = Var<List<string>>("Scenes") }));
            PlayerLoopRunner.RunFrames(1);
            var route = string.Join(" > ", owner.Get<List<string>>("Scenes"));
            // The variable is removed once read, so the blackboard no longer holds this route.
            owner.blackboard.RemoveVariable("Scenes");
            return route;
        }

        public static int Run(string[] args, TextReader input, TextWriter output)
        {
            Setup();
            // The interpolation is evaluated left to right, so both routes and all three checks
            // run while Walker is still in Shop.
            output.WriteLine($"from {Walker.scene.name}: route to Forest {Route("Forest")}, to Island {Route("Island")}; " +
                $"travel possible to Forest {Check(new IsTravelToRegionPossible { TargetRegion = "Forest" })}, Island {Check(new IsTravelToRegionPossible { TargetRegion = "Island" })}, Shop {Check(new IsTravelToRegionPossible { TargetRegion = "Shop" })}");
            SceneManager.MoveGameObjectToScene(Walker, SceneManager.GetSceneByName("VillageLights"));
            // From (-2, 8, 0), the Forest gate recorded at (0, 10, 0) is about 2.8 away and the
            // one at (-10, 0, 0) is about 11.3 away.
            Walker.transform.position = new Vector3(-2, 8, 0);
            // Gate and At are seeded with placeholder values so both variables exist, with the
            // types the action saves into, before it runs.
            var owner = Start(Walker, new object[] { "Gate", new GateInfo("", Vector3.zero, Vector3.zero, ""), "At", Vector3.zero },
                new GetGateToScene { TargetSceneName = "Forest", SaveGateAs = Var<GateInfo>("Gate"), SaveGatePositionAs = Var<Vector3>("At") });
            PlayerLoopRunner.RunFrames(1);
            output.WriteLine($"in {Walker.scene.name} at {Walker.transform.position}: same region as Village {Check(new IsSameRegion { TargetRegion = "Village" })}, " +
                $"travel possible to Village {Check(new IsTravelToRegionPossible { TargetRegion = "Village" })}; nearest gate to Forest {owner.Get<GateInfo>("Gate").ConnectedSceneName} at {owner.Get<Vector3>("At")}; route to Shop {Route("Shop")}");
            return 0;
        }
    }
}
