// The counted spawner creates its prefab until MaxNumber live spawns, cancels beyond that, and counts down
// when a spawned object disappears.
using System.Collections.Generic;
using System.IO;
using UnityEngine;

namespace TalviNex.Player
{
    /// <summary>
    /// Exercises Spawners.Spawner with MaxNumber 2, and logs every spawn, cancel and decrease as
    /// lines.
    /// </summary>
    public static class SpawnerJob
    {
        public static List<string> Run()
        {
            Boot.Start(null, null);
            var prefab = Setup.Prefab("Slime", go => { });
            var spawner = new GameObject("SlimeSpawner").AddComponent<Spawners.Spawner>();
            spawner.MaxNumber = 2;
            spawner.ObjectToSpawn = prefab;
            var lines = new List<string>();
            spawner.OnSpawnCanceled.AddListener(() => lines.Add("canceled"));
            spawner.OnDecreased.AddListener(go => lines.Add($"{go.name} gone"));
            // Holds the latest successful spawn. A refused spawn leaves it unchanged.
            GameObject last = null;
            void Spawn(float x)
            {
                var ok = spawner.Spawn(new Vector3(x, 0, 0), out var spawned);
                if (ok) last = spawned;
                lines.Add($"spawn at {x}: {ok}{(ok ? $" {spawned.name} at {spawned.transform.position} under {spawned.transform.parent.name}" : "")}; count {spawner.NumberOfSpawnedObjects}/{spawner.MaxNumber}");
            }
            // With MaxNumber 2, each line prints whether that spawn succeeded and the count
            // afterwards. OnSpawnCanceled adds "canceled" for any refused spawn.
            Spawn(1); Spawn(2); Spawn(3);
            last.GetComponent<Spawners.SpawnedObject>().Disappear();
            // One frame runs after the disappearance before the count is read again, and then the
            // spawn at x 4 is tried.
            PlayerLoopRunner.RunFrames(1);
            lines.Add($"after one disappears: count {spawner.NumberOfSpawnedObjects}");
            Spawn(4);
            return lines;
        }

        public static int Run(string[] args, TextReader input, TextWriter output)
        {
            foreach (var line in Run()) output.WriteLine(line);
            return 0;
        }
    }
}
