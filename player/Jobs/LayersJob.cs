// Job 29 (071 part): building floors of the 2.5D world. A house with one inner floor and two outer floors (walls,
// roof): the player walking through the door trigger sees the inside, through the roof-stair trigger the outside.
using System.IO;
using System.Linq;
using TalviNex.Layered2DSystem;
using UnityEngine;

namespace TalviNex.Player
{
    public static class LayersJob
    {
        public static GameObject[] Floors;

        public static (BuildingEnterTrigger door, BuildingEnterTrigger roof, Collider2D player) Setup()
        {
            Boot.Start(null, null);
            var house = new GameObject("House");
            Floors = new[] { "Inside", "Walls", "Roof" }.Select(n => UIJobs.Child(house, n)).ToArray();
            var floor = Rows.Nested(typeof(BuildingController), "Floor");
            var controller = house.AddComponent<BuildingController>();
            Rows.Set(controller, "_inners", new[] { Rows.Make(floor, "_objects", new[] { Floors[0] }) });
            Rows.Set(controller, "_outers", new[] { Rows.Make(floor, "_objects", new[] { Floors[1] }), Rows.Make(floor, "_objects", new[] { Floors[2] }) });
            BuildingEnterTrigger Trigger(string name, int mode, int level)
            {
                var trigger = UIJobs.Child(house, name).AddComponent<BuildingEnterTrigger>();
                Rows.Set(trigger, "_controller", controller);
                Rows.Set(trigger, "_mode", System.Enum.ToObject(Rows.Nested(typeof(BuildingEnterTrigger), "Mode"), mode));
                Rows.Set(trigger, "_floor", level);
                return trigger;
            }
            var player = new GameObject("Player") { tag = "Player" };
            return (Trigger("Door", 0, 0), Trigger("RoofStairs", 1, 1), player.AddComponent<BoxCollider2D>());
        }

        public static int Run(string[] args, TextReader input, TextWriter output)
        {
            var (door, roof, player) = Setup();
            string Shown() => string.Join(", ", Floors.Where(f => f.activeSelf).Select(f => f.name));
            door.SendMessage("OnTriggerEnter2D", player);
            output.WriteLine($"through the door: {Shown()}");
            roof.SendMessage("OnTriggerEnter2D", player);
            output.WriteLine($"up the roof stairs: {Shown()}");
            return 0;
        }
    }
}
