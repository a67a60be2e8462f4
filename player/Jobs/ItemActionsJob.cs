// Item actions. A cookie's "UseAction" attribute holds an action set whose Lua action counts the
// cookies eaten in a dialogue variable and takes the one eaten from its stack; the Use action invokes it.
using System.IO;
using System.Linq;
using Opsive.UltimateInventorySystem.Core;
using Opsive.UltimateInventorySystem.Core.AttributeSystem;
using Opsive.UltimateInventorySystem.ItemActions;
using PixelCrushers.DialogueSystem;
using UnityEngine;

namespace TalviNex.Player
{
    public static class ItemActionsJob
    {
        /// <summary>
        /// Builds on ItemsJob.Setup, whose bag starts empty, then adds three cookies and zeroes the
        /// Lua counter. It returns the Use action and hands the cookie definition back through
        /// `cookie` so Run can count it.
        /// </summary>
        public static UseAction Setup(out ItemDefinition cookie)
        {
            ItemsJob.Setup();
            var set = ScriptableObject.CreateInstance<ItemActionSet>();
            // The `or 0` keeps the increment working when the variable is unset: nil becomes 0,
            // then 1.
            set.ItemActionCollection.Add(new RunLuaAction("Variable['CookiesEaten'] = (Variable['CookiesEaten'] or 0) + 1"));
            cookie = ItemDefinition.Create("Cookie", ItemsJob.Apple.Category);
            cookie.Attributes.SetAttribute(new Attribute<ItemActionSet>("UseAction", set));
            InventorySystemManager.RegisterItemDefinition(cookie);
            InventoryUtility.AddItem(InventoryUtility.PlayerInventory, ItemsJob.Info(cookie, 3));
            DialogueLua.SetVariable("CookiesEaten", 0);
            var use = new UseAction();
            Rows.Set(use, "_useOne", true);
            use.Initialize(false);
            return use;
        }

        public static int Run(string[] args, TextReader input, TextWriter output)
        {
            var use = Setup(out var cookie);
            // The three cookies are the only items in the bag, so the first stack holding an item
            // is theirs.
            var stack = InventoryUtility.PlayerInventory.MainItemCollection.GetAllItemStacks().First(s => s.Item != null);
            // The apple is a fresh item whose definition has no UseAction attribute, set beside
            // the cookie for comparison.
            output.WriteLine($"can use Cookie: {use.CanInvoke(stack.ItemInfo, null)}, Apple: {use.CanInvoke(ItemsJob.Info(ItemsJob.Apple, 1), null)}");
            // Two uses on the same stack: from three cookies the count should end at one and
            // CookiesEaten at 2.
            use.InvokeAction(stack.ItemInfo, null);
            use.InvokeAction(stack.ItemInfo, null);
            output.WriteLine($"used twice: Cookie {InventoryUtility.GetItemCount(null, cookie)}, CookiesEaten {DialogueLua.GetVariable("CookiesEaten").AsInt}");
            return 0;
        }
    }
}
