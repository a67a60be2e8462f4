// The furniture catalogue's grid-building assets loaded by PropDatabase at boot from the Addressables label, looked up
// by id or by an item's PropID; their category, theme rarity, rotations and sprites (loaded by address, cached, released).
using System.IO;
using System.Linq;
using Opsive.UltimateInventorySystem.Core;
using Opsive.UltimateInventorySystem.Core.AttributeSystem;
using TalviNex.Core.ContentDatabase;
using TalviNex.GridBuildingSystem;
using UnityEngine;
using UnityEngine.AddressableAssets;

namespace TalviNex.Player
{
    /// <summary>
    /// Registers props and a floor material under the prop label, fills the grid-building info
    /// table, then prints lookups by id, by item PropID, rotation order and sprite loading.
    /// </summary>
    public static class PropsJob
    {
        public static void Setup()
        {
            // Clearing Addressables first leaves only the assets registered here under the prop
            // label.
            Addressables.Clear();
            // Registers a 32×32 sprite under the given address and returns a 2×1 tile that refers
            // to that same address, so the sprite can later be loaded by address.
            PropTileData Tile(PropRotation direction, string sprite)
            {
                Addressables.Register(sprite, Sprite.Create(null, new Rect(0, 0, 32, 32), Vector2.zero));
                return Rows.Asset<PropTileData>(sprite, "Direction", direction, "SpriteAddress", sprite, "Size", new Vector2Int(2, 1));
            }
            // Every prop built here sits in sub category "chairs" and theme "forest".
            PropData Prop(string id, params PropTileData[] tiles) => Rows.Asset<PropData>(id, "ID", id, "SubCategoryGUID", "chairs", "ThemeGuid", "forest", "Tiles", tiles);
            // Chair01 has Front, Left and Back tiles but no Right tile; Stool01 has only Front.
            // Floor01 is a GridSpaceMaterial, not a PropData.
            foreach (var asset in new GridBuildingAsset[] {
                Prop("Chair01", Tile(PropRotation.Front, "Chair01_Front"), Tile(PropRotation.Left, "Chair01_Left"), Tile(PropRotation.Back, "Chair01_Back")),
                Prop("Stool01", Tile(PropRotation.Front, "Stool01_Front")),
                Rows.Asset<GridSpaceMaterial>("Floor01", "ID", "Floor01") })
                Addressables.Register(asset.name, asset, PropDatabase.PROP_ADDRESSABLE_LABEL_NAME);
            // "chairs" belongs to main category "furniture", and "forest" has Uncommon rarity,
            // whose ratio is 0.25. The theme-rarity row type is resolved by name from the table's
            // assembly. _themeFields is left empty and the theme goes into _newThemeFields.
            Rows.Database(Rows.Asset<GridBuildingInfoTableAsset>("GridBuildingInfoTableAsset",
                "_mainCategoryFields", new object[] { Rows.Make<GridBuildingMainCategoryInfo>("GUID", "furniture", "Editor_DisplayName", "Furniture") },
                "_subCategoryFields", new object[] { Rows.Make<GridBuildingSubCategoryInfo>("GUID", "chairs", "MainCategoryGUID", "furniture", "FunctionalPropType", FunctionalPropType.None) },
                "_themeRarityFields", new[] { Rows.Make(typeof(GridBuildingInfoTableAsset).Assembly.GetType("TalviNex.Core.ContentDatabase.GridBuildingThemeRarityInfo"), "_rarity", GridBuildingThemeRarity.Uncommon, "_ratio", 0.25f) },
                "_themeFields", new SerializableDictionary<string, GridBuildingThemeInfo>(),
                "_newThemeFields", new object[] { Rows.Make<GridBuildingThemeInfo>("GUID", "forest", "_rarity", GridBuildingThemeRarity.Uncommon) }));
        }

        public static int Run(string[] args, TextReader input, TextWriter output)
        {
            Setup();
            output.WriteLine($"loaded: {PropDatabase.AllGridBuildingAssets.Count} assets, props {string.Join(", ", PropDatabase.AllPropData.Select(p => p.ID))}, space materials {string.Join(", ", PropDatabase.AllGridSpaceMaterial.Select(p => p.ID))}");
            PropDatabase.TryGet("Chair01", out PropData chair);
            var table = ContentDatabaseHandler.GetTable<GridBuildingInfoTableAsset>(null);
            // Chair01's main category comes through its sub category "chairs", and its rarity
            // ratio through theme "forest". Next and previous rotations are taken over its three
            // tiles.
            output.WriteLine($"Chair01: main category {chair.MainCategoryGUID}, theme {chair.ThemeGuid} rarity ratio {table.GetThemeRarityRatio(chair.ThemeGuid)}, after Left comes {chair.GetNextRotation(PropRotation.Left)}, before Front {chair.GetPreviousRotation(PropRotation.Front)}");
            // The Left sprite is fetched twice; an equal reference on the second fetch shows the
            // cached sprite is reused.
            var sprite = chair.GetTileData(PropRotation.Left).Sprite;
            output.WriteLine($"Chair01 Left sprite: {(sprite ? "loaded" : "missing")}, same on the next fetch: {sprite == chair.GetTileData(PropRotation.Left).Sprite}, Floor01 as PropData: {PropDatabase.TryGet("Floor01", out PropData _)}");
            // The item is created with a null category and carries only a PropID attribute, so the
            // lookup goes through PropID alone.
            var item = ItemDefinition.Create("Chair01Item", null);
            item.Attributes.SetAttribute(new Attribute<string>("PropID", "Stool01"));
            output.WriteLine($"item with PropID Stool01: {(PropDatabase.TryGet(item, out PropData stool) ? stool.ID : "none")}; item without: {PropDatabase.TryGet(ItemDefinition.Create("Plain", null), out PropData _)}");
            return 0;
        }
    }
}
