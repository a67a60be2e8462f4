// Building floors of the 2.5D world. A house with one inner floor and two outer floors (walls,
// roof): the player walking through the door trigger sees the inside, through the roof-stair trigger the outside.
// Then the house's ground tilemap: the layered rule tile (floor sprite, grid collider) set on the ground floor (z 0) and
// the upper floor (z 1), the package's rule tile on the path; each cell's sprite, collider type and tile flags as the
// tilemap holds them from the tiles' data (the layered tile clears the flags the package's rule tile sets).
using System.Collections.Generic;
using System.IO;
using System.Linq;
using TalviNex.Layered2DSystem;
using UnityEngine;
using UnityEngine.Tilemaps;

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
            foreach (var line in Ground()) output.WriteLine(line);
            return 0;
        }

        public static List<string> Ground()
        {
            var ground = UIJobs.Child(new GameObject("Grid", typeof(Grid)), "Ground").AddComponent<Tilemap>();
            T Tile<T>(string name, Tile.ColliderType collider) where T : RuleTile
            {
                var tile = ScriptableObject.CreateInstance<T>();
                tile.name = name;
                tile.m_DefaultSprite = Sprite.Create(new Texture2D(16, 16), new Rect(0, 0, 16, 16), Vector2.zero);
                tile.m_DefaultSprite.name = name + "_0";
                tile.m_DefaultColliderType = collider;
                return tile;
            }
            var floor = Tile<Layered2DRuleTile>("Floor", UnityEngine.Tilemaps.Tile.ColliderType.Grid);
            var cells = new[] { new Vector3Int(0, 0, 0), new Vector3Int(0, 0, 1), new Vector3Int(1, 0, 0) };
            ground.SetTiles(cells, new TileBase[] { floor, floor, Tile<RuleTile>("Path", UnityEngine.Tilemaps.Tile.ColliderType.None) });
            return cells.Select(c => $"ground {c}: {ground.GetTile(c).name}, sprite {ground.GetSprite(c).name}, collider {ground.GetColliderType(c)}, flags {ground.GetTileFlags(c)}").ToList();
        }
    }
}
