// Height layers of the 2.5D world. Stairs from level 0 to level 1 (a trigger collider on each level):
// the player walking up through them is put on level 1, one who turns back stays on level 0, walking down from level 1
// puts them back on 0; walls on another level are ignored for the player's collider. A surface trigger moves the
// player's sorting group to its height while the player stands on it.
using System.IO;
using TalviNex.Layered2DSystem;
using UnityEngine;
using UnityEngine.Rendering;

namespace TalviNex.Player
{
    public static class StairsJob
    {
        public static Layered2DDynamicObject Player;
        public static Collider2D Body, Wall;

        public static void Setup()
        {
            Boot.Start(null, null);
            var stairs = new GameObject("Stairs");
            UIJobs.Add<Layered2DStairs>(stairs, "_low", 0, "_high", 1);
            foreach (var z in new[] { 0, 1 })
            {
                var level = UIJobs.Child(stairs, "Stairs" + z);
                level.tag = "2.5DStairs";
                level.transform.position = new Vector3(0, 0, z);
                var trigger = level.AddComponent<BoxCollider2D>();
                trigger.isTrigger = true;
                trigger.size = new Vector2(2, 2);
            }
            Wall = new GameObject("UpperWall").AddComponent<BoxCollider2D>();
            Wall.transform.position = new Vector3(1, 1.5f, 1);
            var player = new GameObject("Player");
            player.SetActive(false);
            player.transform.position = new Vector3(0, -2, 0);
            Body = player.AddComponent<BoxCollider2D>();
            ((BoxCollider2D)Body).size = new Vector2(0.5f, 0.5f);
            var sprite = UIJobs.Child(player, "Sprite");
            UIJobs.Add<Layered2DSortingGroupPacker>(player, "_originalSortingGroup", player.AddComponent<SortingGroup>(), "_targets", new[] { sprite.transform });
            Player = UIJobs.Add<Layered2DDynamicObject>(player, "_colliders", new[] { Body }, "_scanLayers", (LayerMask)(-1));
            player.SetActive(true);
            PlayerLoopRunner.RunFrames(1);
        }

        // Walks the player in steps of a quarter unit to y, a frame a step.
        public static void Walk(float toY)
        {
            var position = Player.transform.position;
            while (!Mathf.Approximately(position.y, toY))
            {
                position = Player.transform.position;
                position.y = Mathf.MoveTowards(position.y, toY, 0.25f);
                Player.transform.position = position;
                PlayerLoopRunner.RunFrames(1);
            }
            PlayerLoopRunner.RunSeconds(0.2f);
        }

        static string At() => $"level {Player.ZPosition}, upper wall ignored {Physics2D.GetIgnoreCollision(Body, Wall)}";

        static string Level() => $"level {Player.ZPosition}";

        public static int Run(string[] args, TextReader input, TextWriter output)
        {
            Setup();
            output.WriteLine($"below the stairs: {At()}");
            Walk(0.5f);
            output.WriteLine($"halfway up, beside the upper wall: {At()}");
            Walk(-2);
            output.WriteLine($"back down from halfway: {Level()}");
            Walk(2);
            output.WriteLine($"up the stairs: {At()}");
            Walk(-2);
            output.WriteLine($"down the stairs: {Level()}");

            var surface = UIJobs.Add<Layered2DSortingOrderChangeTrigger>(new GameObject("Bridge"), "_restrictionTag", "", "_targetZPosition", 2.5f);
            var group = Player.transform.Find("SortingGroup");
            surface.SendMessage("OnTriggerEnter2D", Body);
            output.WriteLine($"on the bridge: sorting group at z {group.position.z}, holding the sprite {Player.transform.Find("SortingGroup/Sprite") != null}");
            surface.SendMessage("OnTriggerExit2D", Body);
            output.WriteLine($"off the bridge: sorting group at z {group.position.z}");
            return 0;
        }
    }
}
