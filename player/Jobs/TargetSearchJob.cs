// A searcher scanning its view cone and surround circle for targets in line of sight; the targets'
// creature kinds (size, rarity).
using System.Collections.Generic;
using System.IO;
using System.Linq;
using TalviNex.Creature;
using UnityEngine;

namespace TalviNex.Player
{
    /// <summary>
    /// Static harness: Setup builds the searcher, four targets and one wall; Run moves things and
    /// prints Found after each half second of simulated time.
    /// </summary>
    public static class TargetSearchJob
    {
        public static TargetSearcherWithFieldOfView Searcher;
        /// <summary>
        /// The OnSearchComplete handler clears and refills this list, so it holds only the latest
        /// search's targets.
        /// </summary>
        public static List<string> Found = new List<string>();

        public static void Setup()
        {
            Boot.Start("TargetSearch", scene =>
            {
                var searcherObject = new GameObject("Searcher");
                // Inactive while its serialized fields are set, so they are in place before the
                // searcher's enable-time code runs.
                searcherObject.SetActive(false);
                searcherObject.layer = 8;
                Searcher = searcherObject.AddComponent<TargetSearcherWithFieldOfView>();
                Searcher.Radius = 5;
                Searcher.Angle = 90;
                Searcher.SurroundRadius = 1;
                // 1 << 8 is 256, a mask holding only layer 8, the layer Target puts every target
                // on; the obstacle mask holds only layer 9, the wall's layer.
                Rows.Set(Searcher, "_targetMask", (LayerMask)(1 << 8));
                Rows.Set(Searcher, "_obstacleMask", (LayerMask)(1 << 9));
                Rows.Set(Searcher, "_myCollider", searcherObject.AddComponent<CircleCollider2D>());
                // Distances from the origin: Slime 3, Bird 3 and Golem about 4.47, all within
                // Radius 5; Fox is 0.7 away, inside SurroundRadius 1.
                Target("Slime", new Vector2(3, 0), EntitySizeType.Small, EntityRarityType.Basic);
                Target("Golem", new Vector2(4, 2), EntitySizeType.Large, EntityRarityType.Basic);
                Target("Bird", new Vector2(0, 3), EntitySizeType.Small, EntityRarityType.Basic);
                Target("Fox", new Vector2(-0.7f, 0), EntitySizeType.Medium, EntityRarityType.Unique);
                var wall = new GameObject("Wall") { layer = 9 };
                // The wall spans x 1.9 to 2.1 and y 0.75 to 1.75; the line from the origin to the
                // Golem at (4, 2) crosses x 2 at y 1, inside that span.
                wall.transform.position = new Vector3(2, 1.25f);
                wall.AddComponent<BoxCollider2D>().size = new Vector2(0.2f, 1);
                // Subscribed before activation, so no completed search is missed.
                Searcher.OnSearchComplete += targets => { Found.Clear(); Found.AddRange(targets.Select(Describe)); };
                searcherObject.SetActive(true);
            });
        }

        /// <summary>
        /// Each target gets a 0.25 radius collider on the target layer and an EntityKindIdentifier
        /// that Describe later reads.
        /// </summary>
        static void Target(string id, Vector2 position, EntitySizeType size, EntityRarityType rarity)
        {
            var target = new GameObject(id) { layer = 8 };
            target.transform.position = position;
            target.AddComponent<CircleCollider2D>().radius = 0.25f;
            var kind = target.AddComponent<EntityKindIdentifier>();
            kind.SetID(id);
            Rows.Set(kind, "_sizeType", size);
            Rows.Set(kind, "_rarityType", rarity);
        }

        /// <summary>
        /// A found object without an EntityKindIdentifier would make this throw.
        /// </summary>
        static string Describe(GameObject target)
        {
            var kind = target.GetComponent<EntityKindIdentifier>();
            return $"{kind.ID} ({kind.SizeType}, {kind.RarityType})";
        }

        public static int Run(string[] args, TextReader input, TextWriter output)
        {
            Setup();
            PlayerLoopRunner.RunSeconds(0.5f);
            output.WriteLine("in sight: " + string.Join(", ", Found));
            // GameObject.Find only returns active objects; the wall is still active here.
            GameObject.Find("Wall").SetActive(false);
            // From (0, 2.5) the Bird is 0.5 away and the line to the Golem no longer passes the
            // wall.
            Searcher.transform.position = new Vector3(0, 2.5f);
            PlayerLoopRunner.RunSeconds(0.5f);
            output.WriteLine("wall gone, searcher moved up: " + string.Join(", ", Found));
            Searcher.StopSearching();
            // Found changes only inside the OnSearchComplete handler, so this count shows what the
            // last raised search left.
            output.WriteLine($"stopped: {Found.Count} targets");
            return 0;
        }
    }
}
