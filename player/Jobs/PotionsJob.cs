// Job 25 (066 part): potions drunk (one taken from the stack it lies in) and thrown (the bottle flies from the
// thrower's start to its target at the throw speed, then bursts into the potion's product there).
using System.IO;
using System.Linq;
using Opsive.UltimateInventorySystem.Core;
using Opsive.UltimateInventorySystem.Core.AttributeSystem;
using UnityEngine;

namespace TalviNex.Player
{
    public static class PotionsJob
    {
        public static ItemDefinition Potion;

        public static (Drinker, Thrower) Setup()
        {
            var inventory = ItemsJob.Setup();
            var product = Prefab("SlimeProduct", go => go.AddComponent<PotionProduct>());
            Potion = ItemDefinition.Create("SlimePotion", ItemsJob.Apple.Category);
            Potion.Attributes.SetAttribute(new Attribute<GameObject>("DrinkFX"));
            Potion.Attributes.SetAttribute(new Attribute<PotionEffectSet>("DrinkEffectSet"));
            Potion.Attributes.SetAttribute(new Attribute<PotionProduct>("Product", product.GetComponent<PotionProduct>()));
            InventorySystemManager.RegisterItemDefinition(Potion);
            var drinker = UIJobs.Child(inventory.gameObject, "Drinker").AddComponent<Drinker>();
            var bottle = Prefab("Bottle", go =>
            {
                var throwable = go.AddComponent<Throwable>();
                Rows.Set(throwable, "_spriteRenderer", UIJobs.Child(go, "Sprite").AddComponent<SpriteRenderer>());
                Rows.Set(throwable, "_collider2D", go.AddComponent<CircleCollider2D>());
            });
            var hand = UIJobs.Child(inventory.gameObject, "Thrower");
            hand.SetActive(false);
            var thrower = hand.AddComponent<Thrower>();
            var target = UIJobs.Child(hand, "Target");
            target.transform.position = new Vector3(3, 0, 0);
            Rows.Set(thrower, "_throwablePrefab", bottle.GetComponent<Throwable>());
            Rows.Set(thrower, "_startTransform", hand.transform);
            Rows.Set(thrower, "_targetTransform", target.transform);
            Rows.Set(thrower, "_ignoreColliders", new Collider2D[0]);
            hand.SetActive(true);
            return (drinker, thrower);
        }

        static GameObject Prefab(string name, System.Action<GameObject> build)
        {
            GameObject go = null;
            PlayerLoopRunner.Build(() => { go = new GameObject(name); build(go); PlayerLoopRunner.MakeAsset(go); });
            return go;
        }

        public static int Run(string[] args, TextReader input, TextWriter output)
        {
            var (drinker, thrower) = Setup();
            InventoryUtility.AddItem(InventoryUtility.PlayerInventory, ItemsJob.Info(Potion, 3));
            var stack = InventoryUtility.PlayerInventory.MainItemCollection.GetAllItemStacks().First(s => s.Item != null);
            drinker.Drink(stack.ItemInfo);
            output.WriteLine($"drank one: SlimePotion {InventoryUtility.GetItemCount(null, Potion)}");
            thrower.Throw(stack.Item);
            PlayerLoopRunner.RunSeconds(0.5f);
            var flying = Object.FindObjectOfType<Throwable>();
            output.WriteLine($"after 0.5 s: bottle at x {flying.transform.position.x:0.0}");
            PlayerLoopRunner.RunSeconds(1f);
            var burst = Object.FindObjectsOfType<PotionProduct>().FirstOrDefault(p => p.gameObject.activeInHierarchy);
            output.WriteLine($"after 1.5 s: bottle gone {Object.FindObjectOfType<Throwable>() == null}, product at x {burst?.transform.position.x:0.0}");
            return 0;
        }
    }
}
