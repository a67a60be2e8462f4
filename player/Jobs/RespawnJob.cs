// A spawner at spots. Each try picks a free spot and spawns there while the spawner's slots allow; a
// vanished spawn frees its spot and its slot comes back only once the respawn cooldown has passed.
using System.IO;
using System.Linq;
using TalviNex.Time;
using UnityEngine;

namespace TalviNex.Player
{
    public static class RespawnJob
    {
        public static Spawner Spawner;
        public static int NothingToSpawn;

        public static void Setup()
        {
            NothingToSpawn = 0;
            var slime = TalviNex.Player.Setup.Prefab("Slime", go => go.AddComponent<SpriteRenderer>());
            Boot.Start("Meadow", _ =>
            {
                var spots = new GameObject("Spots");
                for (int i = 0; i < 3; i++) UIJobs.Child(spots, $"Spot{i}").AddComponent<SelectablePoint>().transform.position = new Vector3(i * 3, 0, 0);
                var go = new GameObject("SlimeSpawner");
                go.SetActive(false);
                Spawner = UIJobs.Add<Spawner>(go, "_spawnProcess", new NormalSpawnProcess(), "_spawnerType", SpawnerType.Normal,
                    "_spawnConditionGroup", Rows.Asset<SpawnConditionGroup>("NoConditions", "Conditions", new ICondition[0]),
                    "_spawnData", Rows.Asset<SpawnData>("SlimeData", "SpawnObject", slime), "_maxSpawnCount", 2,
                    "_respawnCooldown", new GameTime(1, 0, 0), "_spawnableSpotSelector", spots.AddComponent<SpotSelector>());
                // The saver requires a spawner on its object: the one above (added first, so no second one is made for it).
                var saver = go.AddComponent<SpawnerDataSaver>();
                Rows.Set(Spawner, "_saver", saver);
                Rows.Set(saver, "_spawner", Spawner);
                Spawner.OnNotingToSpawn.AddListener(() => NothingToSpawn++);
                go.SetActive(true);
            });
            TimeManager.SetCurrentTime(new GameDateTime(1000, 3, 7, 9, 0, 0));
        }

        static NewSpawnedObject[] Spawned() => Object.FindObjectsOfType<NewSpawnedObject>().Where(o => o.name.EndsWith("(Clone)")).OrderBy(o => o.SpotIndex).ToArray();

        static string State() => $"spawned {string.Join(", ", Spawned().Select(o => $"spot {o.SpotIndex}"))}; nothing to spawn {NothingToSpawn}";

        static void Try() { Spawner.TrySpawn(true); PlayerLoopRunner.RunFrames(2); }

        public static int Run(string[] args, TextReader input, TextWriter output)
        {
            Setup();
            Try(); Try(); Try();
            output.WriteLine($"three tries, two slots: {State()}");
            Spawned()[0].Disappear();
            PlayerLoopRunner.RunFrames(1);
            Try();
            output.WriteLine($"one vanished, tried at once: {State()}");
            TimeManager.SetCurrentTime(new GameDateTime(1000, 3, 7, 10, 30, 0));
            Try();
            output.WriteLine($"tried 1 h 30 later: {State()}");
            return 0;
        }
    }
}
