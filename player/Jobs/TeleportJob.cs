// Teleporter moves an object to a marker or a position, within its scene or into another loaded scene
// (under that scene's Environment; the player, Ellie, stays at the scene's root), as TeleportData asks; with
// UseRigidbody the body keeps its depth (z). The object is a villager, Mira, as the game's character prefabs hold her (with
// her effects, which restart once a teleport completes).
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace TalviNex.Player
{
    public static class TeleportJob
    {
        /// <summary>Mira in the village, a well beside her, and the forest scene (loaded beside it) with its gate marker.</summary>
        public static GameObject Setup()
        {
            Boot.Start("Village", scene =>
            {
                DialogueCommandsJob.Character("Mira", typeof(Rigidbody2D));
                TalviNex.Player.Setup.Player();
                new GameObject("Well").transform.position = new Vector3(3, 4, 0);
            });
            SceneManager.RegisterSceneBuilder("Forest", scene =>
            {
                new GameObject("Environment");
                new GameObject("ForestGate") { tag = "Respawn" }.transform.position = new Vector3(10, -2, 5);
            });
            SceneManager.LoadScene("Forest", LoadSceneMode.Additive);
            PlayerLoopRunner.FlushSceneLoads();
            return GameObject.Find("Mira");
        }

        public static List<string> Run(GameObject mira)
        {
            var lines = new List<string>();
            string Where(Vector3? result) => $"{mira.name} in {mira.scene.name}{(mira.transform.parent ? "/" + mira.transform.parent.name : "")} at {mira.transform.position} (returned {result?.ToString() ?? "none"})";
            lines.Add("to Well: " + Where(Teleporter.Teleport(new TeleportData(mira, "Well"))));
            lines.Add("to Forest's ForestGate: " + Where(Teleporter.Teleport(new TeleportData(mira, "ForestGate", "Respawn", "Forest", true))));
            lines.Add("to (1, 1) in Village: " + Where(Teleporter.Teleport(new TeleportData(mira, new Vector3(1, 1, 0), "Village"))));
            lines.Add("to Nowhere: " + Where(Teleporter.Teleport(new TeleportData(mira, "Nowhere"))));
            var ellie = GameObject.Find("Ellie");
            Teleporter.Teleport(new TeleportData(ellie, "ForestGate", "Respawn", "Forest", false));
            lines.Add($"Ellie to Forest's ForestGate: Ellie in {ellie.scene.name}{(ellie.transform.parent ? "/" + ellie.transform.parent.name : "")} at {ellie.transform.position}");
            return lines;
        }

        public static int Run(string[] args, TextReader input, TextWriter output)
        {
            foreach (var line in Run(Setup())) output.WriteLine(line);
            return 0;
        }
    }
}
