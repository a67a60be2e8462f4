// A meadow's slime spawner with the creature spawn process. While the slime's encyclopedia page is locked it
// spawns only plain slimes; once unlocked a spawn is a golden slime 30% of the time, and from the page's task tier 2 on
// 90%. Each round spawns 20 times (each spawn vanishes before the next) and prints how many were golden. Then sparkles
// come from the lazy pool (PooledSpawner): a returned sparkle is reused by the next spawn, and leaving the level clears
// the pool (the scene's LazyGameObjectPoolSubscriber). Argument: the random seed (default 5).
using System.IO;
using System.Linq;
using GameplayIngredients;
using TalviNex.Time;
using UnityEngine;

namespace TalviNex.Player
{
    public static class CreatureSpawnJob
    {
        public static Spawner Spawner;

        public static void Setup()
        {
            EncyclopediaJob.Setup();
            // The hub's large centre shows the page's rank-up with its viewer.
            var rankUp = TalviNex.Player.Setup.Prefab("UI/RankUpCenter", go =>
            {
                go.AddComponent<Animator>().runtimeAnimatorController = new RuntimeAnimatorController { clips = new[] { new AnimationClip { name = "Enter", length = 3f } } };
                TalviNex.Player.Setup.Fill(go.AddComponent<RankUpNotificationViewer>(), 1);
            });
            Rows.Set(TalviNex.Player.Setup.Get(Object.FindObjectOfType<NotificationCenter>(), "_largeCenterNotificationPresenter"), "_encyclopediaTierUpNotificationViewerPrefab", rankUp.GetComponent<RankUpNotificationViewer>());
            GameObject Creature(string name, string id) => TalviNex.Player.Setup.Prefab(name, go => go.AddComponent<Creature.EntityKindIdentifier>().SetID(id));
            var slime = Creature("PlainSlime", "Slime");
            var golden = Creature("GoldenSlime", "Slime");
            // The meadow's objects, in the running world (the encyclopedia's setup has booted it).
            {
                var spot = new GameObject("Spots");
                UIJobs.Child(spot, "Spot").AddComponent<SelectablePoint>();
                var go = new GameObject("SlimeSpawner");
                go.SetActive(false);
                var data = ScriptableObject.CreateInstance<CreatureSpawnData>();
                (data.SpawnObject, data.UniqueSpawnObject, data.UniqueSpawnProbability, data.ImprovedUniqueSpawnProbability) = (slime, golden, 30, 90);
                Spawner = UIJobs.Add<Spawner>(go, "_spawnProcess", new CreatureSpawnProcess(), "_spawnerType", SpawnerType.Normal,
                    "_spawnConditionGroup", Rows.Asset<SpawnConditionGroup>("NoConditions", "Conditions", new ICondition[0]),
                    "_spawnData", data, "_maxSpawnCount", 1, "_respawnCooldown", new GameTime(0L), "_spawnableSpotSelector", spot.AddComponent<SpotSelector>());
                var saver = go.AddComponent<SpawnerDataSaver>();
                Rows.Set(Spawner, "_saver", saver);
                Rows.Set(saver, "_spawner", Spawner);
                go.SetActive(true);
                new GameObject("Pools").AddComponent<LazyGameObjectPoolSubscriber>();
            }
            TimeManager.SetCurrentTime(new GameDateTime(1000, 3, 7, 9, 0, 0));
        }

        static string Round()
        {
            int golden = 0;
            for (int i = 0; i < 20; i++)
            {
                Spawner.TrySpawn(true);
                PlayerLoopRunner.RunFrames(1);
                var spawned = Object.FindObjectsOfType<NewSpawnedObject>().Single(o => o.name.EndsWith("(Clone)"));
                if (spawned.name.StartsWith("GoldenSlime")) golden++;
                spawned.Disappear();
                PlayerLoopRunner.RunFrames(1);
            }
            return $"{golden} of 20 golden";
        }

        public static int Run(string[] args, TextReader input, TextWriter output)
        {
            Setup();
            Random.InitState(args.Length > 0 ? int.Parse(args[0]) : 5);
            output.WriteLine($"page locked: {Round()}");
            Encyclopedia.UnlockOrCountUp("Slime");
            output.WriteLine($"page unlocked, tier {Encyclopedia.GetTaskTier("Slime")}: {Round()}");
            EncyclopediaJob.SlimeTask.AddScore(5);
            output.WriteLine($"task scored, tier {Encyclopedia.GetTaskTier("Slime")}: {Round()}");

            var sparkle = TalviNex.Player.Setup.Prefab("Sparkle", go => { });
            var a = PooledSpawner.Spawn(sparkle, new Vector3(1, 0, 0), Quaternion.identity);
            var b = PooledSpawner.Spawn(sparkle, new Vector3(2, 0, 0), Quaternion.identity);
            PooledSpawner.Release(sparkle, a);
            output.WriteLine($"two sparkles, the first returned: first active {a.activeSelf}, second active {b.activeSelf}");
            var c = PooledSpawner.Spawn(sparkle, new Vector3(5, 5, 0), Quaternion.identity);
            output.WriteLine($"next sparkle reuses the first: {c == a}, at {c.transform.position}, active {c.activeSelf}");
            // The player as her prefab holds her: her broomstick's effector takes her teleport message.
            var ellie = new GameObject("Ellie") { tag = "Player" };
            ellie.SetActive(false);
            ellie.AddComponent<ObjectParent>();
            UIJobs.Child(ellie, "Broomstick").AddComponent<BroomstickEffector>();
            ellie.SetActive(true);
            Manager.Get<GameLevelTransistor>().StartTransition(new GameLevelTransitionData(new[] { "Forest" }, "Forest", ellie, Vector3.zero, false), out _);
            PlayerLoopRunner.RunFrames(3);
            var d = PooledSpawner.Spawn(sparkle, Vector3.zero, Quaternion.identity);
            output.WriteLine($"left the level: pooled sparkles destroyed {a == null && b == null}, a new one made {d != a && d != b}");
            return 0;
        }
    }
}
