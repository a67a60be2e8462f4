// The player's tool models and skin visuals. The tool controller cycles through the available tools
// (Tool: press/use events; no change while one is in use); the skin swapper puts the equipped skin's "SkinSheet" sprite
// pairs on the animator's sprite sheet swapper, and takes them off when the skin is unequipped.
using System.Collections.Generic;
using System.IO;
using Opsive.UltimateInventorySystem.Core;
using Opsive.UltimateInventorySystem.Core.AttributeSystem;
using Opsive.UltimateInventorySystem.Core.InventoryCollections;
using TalviNex.Core.Animation;
using TalviNex.Core.DataAsset;
using UnityEngine;
using UnityEngine.Events;

namespace TalviNex.Player
{
    /// <summary>
    /// Static harness: Setup builds Ellie with logged tools, a skin item with a sprite swap sheet,
    /// an equipment inventory and a swapping body renderer; Run cycles tools and then equips and
    /// unequips the skin.
    /// </summary>
    public static class ToolsJob
    {
        public static ToolController Tools;
        public static EquipmentInventory Equipment;
        public static SpriteRenderer Body;
        public static ItemDefinition Robe;
        /// <summary>
        /// Entries read "&lt;tool type&gt;&lt;event&gt;", for example "HandButtonPress".
        /// </summary>
        public static readonly List<string> Events = new List<string>();

        /// <summary>
        /// A 1x1 sprite with no texture; only its name is read, in Run's body-sprite lines.
        /// </summary>
        static Sprite Frame(string name) { var s = Sprite.Create(null, new Rect(0, 0, 1, 1), Vector2.zero); s.name = name; return s; }

        /// <summary>The player's tool controller with the game's tools (hand, fishing rod, quill, cat toy) under
        /// <paramref name="player"/>, each recording its events in <see cref="Events"/>.</summary>
        public static ToolController Give(GameObject player)
        {
            // The tools are children of the player in the order Hand, FishingRod, Quill, CatToy,
            // which is the order the controller cycles through.
            var controller = player.AddComponent<ToolController>();
            var tools = new List<Tool>();
            foreach (var type in new[] { Tool.Type.Hand, Tool.Type.FishingRod, Tool.Type.Quill, Tool.Type.CatToy })
            {
                var tool = new GameObject(type.ToString()).AddComponent<Tool>();
                tool.transform.SetParent(player.transform);
                Rows.Set(tool, "_toolType", type);
                foreach (var e in new[] { "_onButtonPress", "_onUseStart", "_onUseEnd", "_onJustBeforeChange" })
                    ((UnityEvent)Player.Setup.Get(tool, e)).AddListener(() => Events.Add($"{type}{e.Substring(3)}"));
                tools.Add(tool);
            }
            Rows.Set(controller, "_tools", tools);
            return controller;
        }

        public static void Setup()
        {
            // The item system is set up first and the log is cleared, so repeated Setup calls
            // start clean.
            ItemsJob.Setup(4);
            Events.Clear();
            var ellie = new GameObject("Ellie") { tag = "Player" };
            Tools = Give(ellie);

            var skins = ItemCategory.Create("Skin");
            InventorySystemManager.RegisterItemCategory(skins);
            Robe = ItemDefinition.Create("WitchRobe", skins);
            InventorySystemManager.RegisterItemDefinition(Robe);
            var idle = Frame("Ellie_Idle_0");
            // The sheet has one pair that swaps the idle frame for the robe's idle frame, the
            // change Run's body-sprite lines show.
            Robe.SetAttribute(new Attribute<SpriteSheetSwapPairAsset[]>("SkinSheet", new[] { Rows.Asset<SpriteSheetSwapPairAsset>("RobeSheet", "_pairs",
                new object[] { new SpriteSheetSwapPairAsset.SwapPair { Source = idle, Target = Frame("Ellie_Robe_Idle_0") } }) }));
            var slots = ScriptableObject.CreateInstance<ItemSlotSet>();
            // There is a single slot, "Skin", limited to the skin category; the swapper's
            // _targetSlotName points to it.
            slots.AddSlot(new ItemSlot("Skin", skins));
            var go = new GameObject("PlayerEquipment");
            // Inactive until the collections and the player-equipment ID are set, so enable-time
            // code finds both.
            go.SetActive(false);
            Equipment = go.AddComponent<EquipmentInventory>();
            Rows.Set(Equipment, "m_ItemCollections", new List<ItemCollection> { new ItemSlotCollection { Name = "Equipment", ItemSlotSet = slots } });
            go.AddComponent<InventoryIdentifier>().ID = InventoryUtility.INVENTORY_ID_PLAYER_EQUIPMENT;
            go.SetActive(true);

            var body = new GameObject("Body");
            // Inactive until the swapper has its swapper, inventory and slot name; the body starts
            // on the idle frame so a swap shows as a change of name.
            body.SetActive(false);
            body.transform.SetParent(ellie.transform);
            Body = body.AddComponent<SpriteRenderer>();
            Body.sprite = idle;
            var skin = body.AddComponent<SkinSpriteSheetSwapper>();
            Rows.Set(skin, "_spriteSheetSwapper", body.AddComponent<AnimatorSpriteSheetSwapper>());
            Rows.Set(skin, "_equipmentInventory", Equipment);
            Rows.Set(skin, "_targetSlotName", "Skin");
            body.SetActive(true);
        }

        static string InHand() => $"{Tools.CurrentToolType}; events [{string.Join(", ", Events)}]";

        public static int Run(string[] args, TextReader input, TextWriter output)
        {
            Setup();
            output.WriteLine("in hand: " + InHand());
            // Quill is made unavailable before cycling, so the second EquipNextTool tests that the
            // cycle passes over it.
            Tools.SetUnavailableTool(Tool.Type.Quill);
            Tools.EquipNextTool();
            output.WriteLine("next: " + InHand());
            Tools.EquipNextTool();
            output.WriteLine("next (quill unavailable): " + InHand());
            // The log is cleared so that only the press, use and change events that follow are
            // printed.
            Events.Clear();
            Tools.ButtonPressCurrentTool();
            Tools.UseStartCurrentTool();
            // Trying to change tools between UseStart and UseEnd tests the no-change-while-in-use
            // rule; the change after UseEnd is the one that should succeed.
            Tools.EquipNextTool();
            output.WriteLine("in use, next: " + InHand());
            Tools.UseEndCurrentTool();
            Tools.EquipNextTool();
            output.WriteLine("used, next: " + InHand());

            InventoryUtility.AddItem(InventoryUtility.PlayerInventory, ItemsJob.Info(Robe, 1));
            // The ItemInfo is taken from the main collection, where the robe was just added, and
            // is handed to TryEquip.
            var robe = InventoryUtility.PlayerInventory.MainItemCollection.GetItemInfo(Robe).Value;
            // A frame runs before each sprite read, so the swapper can react to the equipment
            // change first.
            PlayerLoopRunner.Frame();
            output.WriteLine($"body sprite: {Body.sprite.name}");
            output.WriteLine($"equip WitchRobe {Equipment.TryEquip(robe)}");
            PlayerLoopRunner.Frame();
            output.WriteLine($"body sprite: {Body.sprite.name}");
            // The robe is unequipped from "Skin" back into the main collection, after which the
            // body sprite is read again.
            output.WriteLine($"unequip {Equipment.TryUnequip("Skin", InventoryUtility.PlayerInventory.MainItemCollection)}");
            PlayerLoopRunner.Frame();
            output.WriteLine($"body sprite: {Body.sprite.name}");
            return 0;
        }
    }
}
