// Potions drunk (one taken from the stack it lies in) and thrown (the bottle flies from the
// thrower's start to its target at the throw speed, then bursts into the potion's product there). The potion's effect set
// stuns who drinks it, and a slime the burst reaches (the player is spared). While aiming, the trajectory line runs from
// the hand to the target, or to the first wall in the way, with the target marker at its end.
using System.IO;
using System.Linq;
using Opsive.UltimateInventorySystem.Core;
using Opsive.UltimateInventorySystem.Core.AttributeSystem;
using UnityEngine;

namespace TalviNex.Player
{
    public static class PotionsJob
    {
        /// <summary>
        /// Set by Setup and read by Run, so it is null until Setup has run.
        /// </summary>
        public static ItemDefinition Potion;
        /// <summary>
        /// Set by Setup to a creature at x 3, the same spot the Thrower's target is placed at, so a
        /// thrown bottle lands on it.
        /// </summary>
        public static GameObject Slime;

        /// <summary>
        /// Builds a root carrying ObjectParent with a "Body" child that holds the
        /// StatusEffectHandler and a CircleCollider2D on layer 16. Setup later reaches Body through
        /// GetChild(0), so Body must stay the first child created here.
        /// </summary>
        static GameObject Creature(string name, Vector3 at)
        {
            var go = new GameObject(name, typeof(ObjectParent));
            go.transform.position = at;
            var body = UIJobs.Child(go, "Body");
            body.AddComponent<StatusEffectHandler>();
            body.AddComponent<CircleCollider2D>();
            body.layer = 16;
            return go;
        }

        /// <summary>
        /// Takes the first StatusEffectHandler anywhere under who and joins its effects as
        /// "Name(giver type, item name)". The item name is blank when the giver is not an
        /// ItemDefinition, the result is an empty string when there are no effects, and it throws
        /// if who has no handler at all.
        /// </summary>
        public static string Effects(GameObject who) => string.Join(", ", who.GetComponentInChildren<StatusEffectHandler>().StatusEffects.Select(e => $"{e.DefinitionName}({e.TypeOfGiver} {(e.ObjectOfGiver as ItemDefinition)?.name})"));

        /// <summary>
        /// ItemsJob.Setup must run first: it supplies the inventory, and Potion reuses the category
        /// of ItemsJob.Apple.
        /// </summary>
        public static (Drinker, Thrower) Setup()
        {
            var inventory = ItemsJob.Setup();
            // Stun definitions left from an earlier setup are destroyed and the static
            // _definitions field is nulled, so only the Stun made here, with a 2 s default
            // duration, is registered under "StatusEffects/Stun".
            foreach (var old in Resources.LoadAll<StatusEffectDefinition>("StatusEffects")) Object.DestroyImmediate(old);
            Rows.Set(typeof(StatusEffectDefinition), "_definitions", null);
            var stun = Rows.Asset<StunStatusEffectDefinition>("Stun", "_defaultDuration", 2f);
            Resources.Register("StatusEffects/Stun", stun);
            // The same Stunning set serves as the drink effect (DrinkEffectSet) and as the effect
            // of the burst product, so both paths give one Stun.
            var effects = Rows.Asset<PotionEffectSet>("Stunning", "_potionEffects", new object[] { Rows.Asset<StatusEffectGiveEffect>("GiveStun", "_definition", stun) });
            inventory.gameObject.AddComponent<ObjectParent>();
            inventory.gameObject.tag = "Player";
            // The Body child with its own StatusEffectHandler is what Effects(player) reads in
            // Run.
            UIJobs.Child(inventory.gameObject, "Body").AddComponent<StatusEffectHandler>();
            Slime = Creature("Slime", new Vector3(3, 0, 0));
            // The receiver goes on the slime's Body, the object that carries its collider and
            // handler.
            Slime.transform.GetChild(0).gameObject.AddComponent<PotionProductReceiver>();
            var product = Prefab("SlimeProduct", go => Rows.Set(go.AddComponent<PotionProduct>(), "_potionEffectSet", effects));
            Potion = ItemDefinition.Create("SlimePotion", ItemsJob.Apple.Category);
            // DrinkFX is added as an attribute with no value.
            Potion.Attributes.SetAttribute(new Attribute<GameObject>("DrinkFX"));
            Potion.Attributes.SetAttribute(new Attribute<PotionEffectSet>("DrinkEffectSet", effects));
            Potion.Attributes.SetAttribute(new Attribute<PotionProduct>("Product", product.GetComponent<PotionProduct>()));
            InventorySystemManager.RegisterItemDefinition(Potion);
            var drinker = UIJobs.Child(inventory.gameObject, "Drinker").AddComponent<Drinker>();
            // The bottle prefab is a Throwable whose sprite renderer sits on a "Sprite" child and
            // whose collider sits on the root.
            var bottle = Prefab("Bottle", go =>
            {
                var throwable = go.AddComponent<Throwable>();
                Rows.Set(throwable, "_spriteRenderer", UIJobs.Child(go, "Sprite").AddComponent<SpriteRenderer>());
                Rows.Set(throwable, "_collider2D", go.AddComponent<CircleCollider2D>());
            });
            var hand = UIJobs.Child(inventory.gameObject, "Thrower");
            // The hand stays inactive while the Thrower's fields are filled and is activated only
            // at the end. In Unity the component is then first enabled with its prefab, start,
            // target and ignore list already set.
            hand.SetActive(false);
            var thrower = hand.AddComponent<Thrower>();
            var target = UIJobs.Child(hand, "Target");
            // Target at x 3 puts it on the slime created above.
            target.transform.position = new Vector3(3, 0, 0);
            Rows.Set(thrower, "_throwablePrefab", bottle.GetComponent<Throwable>());
            Rows.Set(thrower, "_startTransform", hand.transform);
            Rows.Set(thrower, "_targetTransform", target.transform);
            // An empty array rather than null, so no collider is ignored.
            Rows.Set(thrower, "_ignoreColliders", new Collider2D[0]);
            hand.SetActive(true);
            return (drinker, thrower);
        }

        /// <summary>
        /// go is only assigned inside the lambda, so the returned object depends on
        /// PlayerLoopRunner.Build invoking it before returning.
        /// </summary>
        static GameObject Prefab(string name, System.Action<GameObject> build)
        {
            GameObject go = null;
            PlayerLoopRunner.Build(() => { go = new GameObject(name); build(go); PlayerLoopRunner.MakeAsset(go); });
            return go;
        }

        /// <summary>
        /// Runs one scene in order: drink, throw, burst, then aiming. Each stage reads the state
        /// the previous one left, so the steps cannot be reordered.
        /// </summary>
        public static int Run(string[] args, TextReader input, TextWriter output)
        {
            var (drinker, thrower) = Setup();
            InventoryUtility.AddItem(InventoryUtility.PlayerInventory, ItemsJob.Info(Potion, 3));
            // Three potions are added, and the first non-empty stack is both drunk from and thrown
            // from. The printed count is expected to drop from 3 to 2.
            var stack = InventoryUtility.PlayerInventory.MainItemCollection.GetAllItemStacks().First(s => s.Item != null);
            drinker.Drink(stack.ItemInfo);
            output.WriteLine($"drank one: SlimePotion {InventoryUtility.GetItemCount(null, Potion)}; on the drinker: {Effects(InventoryUtility.PlayerInventory.gameObject)}");
            thrower.Throw(stack.Item);
            // The bottle's x is sampled mid-flight after 0.5 s. After another 1 s it is expected
            // to be gone and its product spawned.
            PlayerLoopRunner.RunSeconds(0.5f);
            var flying = Object.FindObjectOfType<Throwable>();
            output.WriteLine($"after 0.5 s: bottle at x {flying.transform.position.x:0.0}");
            PlayerLoopRunner.RunSeconds(1f);
            // Only an active PotionProduct counts. If none is found, burst is null and the line
            // below prints no x.
            var burst = Object.FindObjectsOfType<PotionProduct>().FirstOrDefault(p => p.gameObject.activeInHierarchy);
            output.WriteLine($"after 1.5 s: bottle gone {Object.FindObjectOfType<Throwable>() == null}, product at x {burst?.transform.position.x:0.0}");
            // The burst overlaps the slime and the player (physics sends the trigger to the product).
            var received = 0;
            // received counts every call of the slime's receive event, so a repeated hit shows as
            // a second count.
            Slime.GetComponentInChildren<PotionProductReceiver>().OnPotionProductReceive.AddListener(_ => received++);
            var player = InventoryUtility.PlayerInventory.gameObject;
            // The player's Body gets layer 16 and a collider like the slime's Body. ReleaseAll
            // clears the drink's stun first, so the printed player effects are only those the
            // burst leaves.
            player.GetComponentInChildren<StatusEffectHandler>().gameObject.layer = 16;
            var playerBody = player.GetComponentInChildren<StatusEffectHandler>().gameObject.AddComponent<CircleCollider2D>();
            player.GetComponentInChildren<StatusEffectHandler>().ReleaseAll();
            PlayerLoopRunner.RunFrames(1);
            // The slime's collider is listed twice to show a duplicate hit. OnTriggerEnter2D is
            // sent directly by SendMessage rather than waiting for physics overlap.
            foreach (var hit in new Collider2D[] { Slime.GetComponentInChildren<Collider2D>(), Slime.GetComponentInChildren<Collider2D>(), playerBody })
                burst.SendMessage("OnTriggerEnter2D", hit);
            output.WriteLine($"burst on the slime (twice) and the player: slime {Effects(Slime)}, received {received}; player [{Effects(player)}]");

            // The Trajectory object is kept inactive while its LineRenderer and TrajectoryDrawer,
            // wired to the thrower and the marker, are added. One frame after activation the line
            // is read.
            var aim = UIJobs.Child(thrower.gameObject, "Trajectory");
            aim.SetActive(false);
            aim.AddComponent<LineRenderer>();
            var marker = UIJobs.Child(aim, "Marker").transform;
            UIJobs.Add<TrajectoryDrawer>(aim, "_thrower", thrower, "_targetIndicatorTransform", marker);
            aim.SetActive(true);
            PlayerLoopRunner.RunFrames(1);
            var line = aim.GetComponent<LineRenderer>();
            // Position 0 is the start of the line and position 1 its end; the marker should sit at
            // the end.
            output.WriteLine($"aiming: line from x {line.GetPosition(0).x:0.0} to x {line.GetPosition(1).x:0.0}, marker at x {marker.position.x:0.0}");
            // The 0.5-wide box centred at x 2 spans x 1.75 to 2.25 and lies between the hand and
            // the target at x 3 whenever the hand is left of it.
            var wall = new GameObject("Wall") { layer = 8 }.AddComponent<BoxCollider2D>();
            wall.transform.position = new Vector3(2, 0, 0);
            wall.size = new Vector2(0.5f, 2);
            // 1 << 8 = 256 selects only layer 8, the wall's layer. The bodies on layer 16 are
            // outside this mask.
            Rows.Set(thrower, "_targetLayers", (LayerMask)(1 << 8));
            PlayerLoopRunner.RunFrames(1);
            output.WriteLine($"a wall at x 2 in the way: line to x {line.GetPosition(1).x:0.00}, marker at x {marker.position.x:0.00}");
            return 0;
        }
    }
}
