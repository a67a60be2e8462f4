// Decorate the house in grid build mode. A room whose region map allows rug and ground props on the
// floor and wall props on the wall above; the cursor is driven by the build-mode keys (arrows move, enter picks/places,
// r rotates, esc undoes or leaves, x returns the held prop to the catalogue); "select <prop>" takes a prop from the
// player's prop inventory as the catalogue does, "floor"/"wallpaper <material>" lay a material from it; "save"/"load"
// store and restore the room and the prop inventory ("clear" empties both, as a fresh session would); "mode" enters
// build mode at the station (input and game time paused only while the screen fades in and out; in the mode Ellie and the
// HUD hidden, the build map) and "leave" leaves it.
using System.Collections;
using System.IO;
using System.Linq;
using TalviNex.Core.ContentDatabase;
using TalviNex.GridBuildingSystem;
using UnityEngine;
using UnityEngine.AddressableAssets;
using UnityEngine.Events;
using UnityEngine.InputSystem;
using UnityEngine.Tilemaps;

namespace TalviNex.Player
{
    /// <summary>
    /// Shared by Setup, Do and State; Setup must run first, since the commands and State read these
    /// fields.
    /// </summary>
    public static class GridBuildingJob
    {
        /// <summary>
        /// The room's GridSpace: its prop tilemaps, materials and placed-crafter set are what Do
        /// changes and State prints.
        /// </summary>
        public static GridSpace Space;
        public static GridCursor Cursor;
        /// <summary>
        /// The inventory the select and material commands use; clear and load replace it, and the
        /// owner's inventory is set to match.
        /// </summary>
        public static PropDataInventory Inventory;
        public static GridSpaceSaver Saver;
        public static PropDataInventoryOwner Owner;
        public static GridBuildingSystem.GridBuildingSystem BuildSystem;
        /// <summary>
        /// The build-mode process on the desk's interaction guide, which the "mode" command calls.
        /// </summary>
        static EnterBuildModeProcess _station;
        // The main category of crafting props (PropData.IsCrafter): one of each kind per room.
        const string Crafters = "8303bf45512e43a45a4c8ce7ec69a091";

        // A prop's tile and prefab; build adds what the prop's prefab holds beyond the plain prop.
        public static PropTileData Tile(string prop, PropRotation direction, Vector2Int size, System.Action<GameObject> build = null)
        {
            // One tile per prop and direction, e.g. Table_Front and Table_Left; the sprite and the
            // tile share this address, and the prefab sits under name + "_Prefab", the
            // PropPrefabAddress the tile points to.
            var name = $"{prop}_{direction}";
            // 16 pixels per cell, so the 2x1 front Table gets a 32x16 rect; the sprite has no
            // texture.
            var sprite = Sprite.Create(null, new Rect(0, 0, 16 * size.x, 16 * size.y), Vector2.zero);
            Addressables.Register(name, sprite);
            var tile = Rows.Asset<PropTileData>(name, "Direction", direction, "SpriteAddress", name, "PropPrefabAddress", name + "_Prefab", "Size", size);
            // prefab is only assigned inside the Build callback, and it is registered after Build
            // returns.
            GameObject prefab = null;
            PlayerLoopRunner.Build(() =>
            {
                prefab = new GameObject(name, typeof(BoxCollider2D));
                var graphics = UIJobs.Child(prefab, "Graphics");
                var child = UIJobs.Child(prefab, "Child");
                var renderer = graphics.AddComponent<SpriteRenderer>();
                renderer.sprite = sprite;
                // The PropObject's parts and the tile are set by field name, each event as a fresh
                // UnityEvent.
                UIJobs.Add<PropObject>(prefab, "GraphicsTransform", graphics.transform, "ChildTransform", child.transform, "MainSpriteRenderer", renderer,
                    "Collider", prefab.GetComponent<BoxCollider2D>(), "_propTileData", tile, "_placeEvent", new UnityEvent(), "_displaceEvent", new UnityEvent(), "_destroyEvent", new UnityEvent());
                // The hook runs after the plain prop parts exist, so it can find them or add to
                // them, and before the prefab is made an asset.
                build?.Invoke(prefab);
                PlayerLoopRunner.MakeAsset(prefab);
            });
            Addressables.Register(name + "_Prefab", prefab);
            return tile;
        }

        /// <summary>
        /// The subcategory is the id plus "s", e.g. "Tables"; Setup files each subcategory under a
        /// main category.
        /// </summary>
        public static PropData Prop(string id, GridRegion region, PropData.Attribute attribute, params PropTileData[] tiles) =>
            Rows.Asset<PropData>(id, "ID", id, "SubCategoryGUID", id + "s", "Region", region, "Attributes", attribute, "Tiles", tiles);

        static Tilemap Tilemap(GameObject grid, string name) => UIJobs.Child(grid, name).AddComponent<Tilemap>();

        // more: further props of the room's catalogue, made once the addressables are cleared; scene: what the job's scene
        // holds besides the room, built after the boot (the room then takes its player and its DefaultUI root).
        public static void Setup(System.Func<GridBuildingAsset> more = null, System.Action scene = null)
        {
            // The addressables are cleared after the boot, so the catalogue consists of exactly
            // the tiles, props and materials made below.
            Boot.Start(null, null);
            Addressables.Clear();
            // more is invoked here, after the clear, so its props are registered and categorised
            // along with the built-in ones.
            var assets = new GridBuildingAsset[]
            {
                more?.Invoke(),
                Prop("Table", GridRegion.Ground, PropData.Attribute.Parent, Tile("Table", PropRotation.Front, new Vector2Int(2, 1)), Tile("Table", PropRotation.Left, new Vector2Int(1, 2))),
                Prop("Vase", GridRegion.Ground, PropData.Attribute.Child, Tile("Vase", PropRotation.Front, Vector2Int.one)),
                Prop("Rug", GridRegion.Rug, PropData.Attribute.None, Tile("Rug", PropRotation.Front, new Vector2Int(2, 2))),
                Prop("Clock", GridRegion.Wall, PropData.Attribute.None, Tile("Clock", PropRotation.Front, Vector2Int.one)),
                Prop("Oven", GridRegion.Ground, PropData.Attribute.None, Tile("Oven", PropRotation.Front, Vector2Int.one)),
                Rows.Asset<GridSpaceMaterial>("Oak", "ID", "Oak", "SubCategoryGUID", "Floors", "Type", IGridSpaceMaterial.RegionType.Floor),
                Rows.Asset<GridSpaceMaterial>("Rose", "ID", "Rose", "SubCategoryGUID", "Wallpapers", "Type", IGridSpaceMaterial.RegionType.Wallpaper),
            };
            // Drops the entry from more when it is null or returns null, before registration and
            // before the subcategory rows are made from a.SubCategoryGUID.
            assets = assets.Where(a => a != null).ToArray();
            // Each asset is registered under its name and with the prop label.
            foreach (var asset in assets) Addressables.Register(asset.name, asset, PropDatabase.PROP_ADDRESSABLE_LABEL_NAME);
            // Two main categories: every asset's subcategory goes under "furniture" except Oven's,
            // which goes under Crafters, so the Oven is the room's only crafting prop.
            Rows.Database(Rows.Asset<GridBuildingInfoTableAsset>("GridBuildingInfoTableAsset",
                "_mainCategoryFields", new object[] { Rows.Make<GridBuildingMainCategoryInfo>("GUID", "furniture"), Rows.Make<GridBuildingMainCategoryInfo>("GUID", Crafters) },
                "_subCategoryFields", assets.Select(a => (object)Rows.Make<GridBuildingSubCategoryInfo>("GUID", a.SubCategoryGUID, "MainCategoryGUID", a.ID == "Oven" ? Crafters : "furniture")).ToArray(),
                "_themeFields", new SerializableDictionary<string, GridBuildingThemeInfo>()));
            // Runs after the catalogue exists and before the room, so the room below can find a
            // Player-tagged object and a DefaultUI root that the callback made.
            scene?.Invoke();

            // A Playing map and a Playing.GridBuilding map; the latter's keys are the ones Do
            // queues (arrows, enter, r, escape, x).
            var asset_ = ScriptableObject.CreateInstance<InputActionAsset>();
            var playing = asset_.AddActionMap("Playing");
            playing.AddAction("Action", InputActionType.Button, "<Keyboard>/enter");
            var map = asset_.AddActionMap("Playing.GridBuilding");
            map.AddAction("Action", InputActionType.Button, "<Keyboard>/enter");
            map.AddAction("Movement", InputActionType.Value).AddCompositeBinding("2DVector")
                .With("Up", "<Keyboard>/upArrow").With("Down", "<Keyboard>/downArrow").With("Left", "<Keyboard>/leftArrow").With("Right", "<Keyboard>/rightArrow");
            map.AddAction("Rotate", InputActionType.Button, "<Keyboard>/r");
            map.AddAction("Cancel_", InputActionType.Button, "<Keyboard>/escape");
            map.AddAction("QuickMovement", InputActionType.Button, "<Keyboard>/leftShift");
            map.AddAction("OpenUI", InputActionType.Button, "<Keyboard>/tab");
            map.AddAction("Deselect", InputActionType.Button, "<Keyboard>/x");
            GameInputManager.PlayerInput.actions = asset_;
            // Switches to Playing first and then to the grid-building map, so the cursor's keys
            // are live from the start.
            GameInputManager.SwitchCurrentActionMapWithBinding("Playing", false);
            GameInputManager.SwitchCurrentActionMapWithBinding("Playing.GridBuilding");

            // The room: floor cells (0..2, 0..1) take rugs and ground props, the wall row above (y 2) takes wall props;
            // each region cell is 2x2 grid cells.
            var room = new GameObject("Room");
            // Kept inactive while components are added and their fields set, because Unity holds
            // back their Awake and OnEnable until the room is activated near the end of Setup.
            room.SetActive(false);
            var grid = room.AddComponent<Grid>();
            var floorRegion = Rows.Asset<GridRegionTile>("FloorRegion", "Region", GridRegion.Rug | GridRegion.Ground);
            var wallRegion = Rows.Asset<GridRegionTile>("WallRegion", "Region", GridRegion.Wall);
            var regions = Tilemap(room, "Regions");
            // Three columns with two floor rows each and one wall row, i.e. six floor cells and
            // three wall cells.
            for (int x = 0; x < 3; x++)
            {
                for (int y = 0; y < 2; y++) regions.SetTile(new Vector3Int(x, y, 0), floorRegion);
                regions.SetTile(new Vector3Int(x, 2, 0), wallRegion);
            }
            // One prop tilemap each for Rug, Ground and Wall, given to the space as its layers.
            var layers = new[] { Tilemap(room, "Rug"), Tilemap(room, "Ground"), Tilemap(room, "Wall") };
            Space = room.AddComponent<GridSpace>();
            var cursorObject = UIJobs.Child(room, "GridCursor");
            Cursor = cursorObject.AddComponent<GridCursor>();
            // Reuses a Player-tagged object from the scene callback, and only makes one when none
            // exists.
            var player = GameObject.FindWithTag("Player") ?? new GameObject("Player") { tag = "Player" };
            var owner = Owner = player.AddComponent<PropDataInventoryOwner>();
            Rows.Set(owner, "_saveKey", "Player_PropDataInventory");
            Inventory = new PropDataInventory();
            // One of each catalogue entry except the Oven, which is never added here.
            foreach (var id in new[] { "Table", "Vase", "Rug", "Clock", "Oak", "Rose" }) Inventory.Add(id);
            // The owner holds this same object, so uses through Inventory show up in State's
            // listing of Owner.Inventory.
            Rows.Set(owner, "_inventory", Inventory);
            var system = BuildSystem = UIJobs.Child(room, "GridBuildingSystem").AddComponent<GridBuildingSystem.GridBuildingSystem>();
            system.Player = player;
            var camera = new GameObject("Main Camera", typeof(Camera), typeof(global::Cinemachine.CinemachineBrain)) { tag = "MainCamera" };
            Player.Setup.Fill(system, 1);
            Rows.Set(system, "_grid", grid);
            Rows.Set(system, "_gridSpace", Space);
            Rows.Set(system, "_gridCursor", Cursor);
            Rows.Set(Space, "_layers", layers);
            Rows.Set(Space, "_regionTilemaps", new object[] { regions });
            Rows.Set(Space, "GridCursor", Cursor);
            Rows.Set(Space, "_floorTileHandler", UIJobs.Child(room, "Floor").AddComponent<SpriteRenderer>().gameObject.AddComponent<GridSpaceTileHandler>());
            Rows.Set(Space, "_wallpaperTileHandler", UIJobs.Child(room, "Wallpaper").AddComponent<SpriteRenderer>().gameObject.AddComponent<GridSpaceTileHandler>());
            // Each handler gets its own renderer and a default material whose type follows its
            // name: "Floor" gives Floor, and any other name gives Wallpaper.
            foreach (var handler in room.GetComponentsInChildren<GridSpaceTileHandler>(true))
            {
                Rows.Set(handler, "_renderer", handler.GetComponent<Renderer>());
                Rows.Set(handler, "_defaultGridSpaceMaterial", Rows.Asset<DefaultGridSpaceMaterial>("Default" + handler.name, "Type",
                    handler.name == "Floor" ? IGridSpaceMaterial.RegionType.Floor : IGridSpaceMaterial.RegionType.Wallpaper));
            }
            Rows.Set(Cursor, "_gridSpace", Space);
            Rows.Set(Cursor, "_gridBuildingSystem", system);
            Player.Setup.Fill(Cursor, 3);
            Rows.Set(Cursor, "_unableToPlaceSystemMessage", new UnityEngine.Localization.LocalizedString("GridBuilding", "UnableToPlace"));
            Rows.Set(Cursor, "_cannotPutInCatalogSystemMessage", new UnityEngine.Localization.LocalizedString("GridBuilding", "CannotPutInCatalog"));
            TalviNex.Player.Setup.Notifications();
            var sounds = (GridCursorSoundEvents)Player.Setup.Get(Cursor, "_soundEvents");
            // Each of the three sound events gets an empty UnityEvent of its own.
            sounds.OnHoldingPropMoved = new UnityEvent(); sounds.OnHoldingPropPlaced = new UnityEvent(); sounds.OnHoldingPropRotated = new UnityEvent();
            // Any other component under the cursor object that has a non-public instance field of
            // type GridCursor gets it pointed at Cursor; Cursor itself is skipped.
            foreach (var part in cursorObject.GetComponentsInChildren<MonoBehaviour>(true))
                foreach (var f in part.GetType().GetFields(System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic))
                    if (f.FieldType == typeof(GridCursor) && part != Cursor) f.SetValue(part, Cursor);
            var visual = (GridCursorVisualController)Player.Setup.Get(Cursor, "_gridCursorVisualController");
            SpriteRenderer Renderer(string name) => UIJobs.Child(cursorObject, name).AddComponent<SpriteRenderer>();
            // Each of the five cursor images renders on its own child of the cursor object.
            visual.CursorVisualSpriteRenderer = new CursorVisualSpriteRenderer { PreviewImage = Renderer("Preview"), CursorImage = Renderer("Corner"),
                FingerCursorImage = Renderer("Finger"), OccupyingTileArea = Renderer("Occupying"), BorderTileArea = Renderer("Border") };
            // White when the cursor is idle, red when placing is blocked, green when the held prop
            // can go down.
            Rows.Set(visual, "_cursorColor", new CursorColor { NormalColor = Color.white, BlockColor = Color.red, CanPlaceColor = Color.green });
            Rows.Set(visual, "_fingerCursorSprite", new FingerCursorSprite());
            var input = UIJobs.Child(room, "GridBuildingInputController");
            UIJobs.Add<GridBuildingInputController>(input, "_gridCursor", Cursor);
            Saver = UIJobs.Add<GridSpaceSaver>(room, "_gridSpace", Space);
            room.AddComponent<Core.UniqueIDReference>();
            Rows.Set(room.GetComponent<Core.UniqueIDReference>(), "_id", "House_Room");
            // A DefaultUI root is made only when none exists; it stays inactive until its id and
            // empty templates are set.
            if (!UIManager.GetRootUI("DefaultUI", false))
            {
                var root = new GameObject("DefaultUI");
                root.SetActive(false);
                UIJobs.Add<RootUI>(root, "_id", "DefaultUI", "_uiTemplates", new object[0]);
                root.SetActive(true);
            }
            // The desk with its animator and lamp, and the interaction guide on it that starts build mode (hidden while in it).
            var desk = new GameObject("Desk", typeof(Animator));
            desk.GetComponent<Animator>().runtimeAnimatorController = new RuntimeAnimatorController();
            var guide = UIJobs.Child(desk, "InteractionGuide");
            // The guide is inactive while the build-mode process's system, animator and lamp are
            // set, then shown again.
            guide.SetActive(false);
            _station = UIJobs.Add<EnterBuildModeProcess>(guide, "_gridBuildingSystem", system, "_animator", desk.GetComponent<Animator>(),
                "_light", UIJobs.Child(desk, "Lamp").AddComponent<VisualControl.ProgressiveSwitcher>());
            guide.SetActive(true);
            // The room's components wake on activation, and the system is initialised only after
            // that.
            room.SetActive(true);
            system.Initialize();
        }

        public static string State()
        {
            // Every non-null PropTile of every prop tilemap, as id@x,y rotation plus any child,
            // e.g. "Table@1,0 Front with Vase"; "none" when there is none.
            var props = string.Join(", ", Space.PropTilemaps.SelectMany(t => t.cellBounds.allPositionsWithin.Select(p => t.GetTile<PropTile>(p)).Where(p => p != null))
                .Select(p => $"{p.PropID}@{p.Position.x},{p.Position.y} {p.Rotation}" + (p.HasChild ? $" with {p.Child.PropID}" : "")));
            // "nothing" when the cursor's held data has no PropData.
            var held = Cursor.HoldingPropData.PropData ? $"{Cursor.HoldingPropData.PropData.ID} {Cursor.HoldingPropData.Direction}" : "nothing";
            // Each entry reads as ID, uses, then total, e.g. "Oak 1/1".
            var inventory = string.Join(", ", Owner.Inventory.ItemCollection.Select(i => $"{i.GridBuildingAsset.ID} {i.AmountOfUses}/{i.TotalAmount}"));
            // Reads the handler field by name; a material that isn't a GridSpaceMaterial, such as
            // the default ones, prints "default".
            string Material(string handler) => (((GridSpaceTileHandler)Player.Setup.Get(Space, handler)).GridSpaceMaterial as GridSpaceMaterial)?.ID ?? "default";
            return $"cursor {Cursor.CellPosition.x},{Cursor.CellPosition.y} {GridCursorState.GetCursorState(Cursor)}, holding {held}; placed: {(props.Length > 0 ? props : "none")}; " +
                $"floor {Material("_floorTileHandler")}, wallpaper {Material("_wallpaperTileHandler")}; inventory: {inventory}";
        }

        /// <summary>
        /// Drains a coroutine in one call by stepping it until it ends; whatever it yields, waits
        /// included, is ignored, so save and load are complete when Do returns.
        /// </summary>
        static void Run(IEnumerator routine) { while (routine.MoveNext()) { } }

        public static void Do(string line)
        {
            // Substring(7) cuts off "select "; the cursor then runs the select command against the
            // same inventory the commands use.
            if (line.StartsWith("select "))
            {
                PropDatabase.TryGet(line.Substring(7), out PropData prop);
                Cursor.ExecuteCommand(new PropSelectCommand(Inventory, Jobs.Known(prop, line.Substring(7)), Cursor, null));
            }
            else if (line.StartsWith("floor ") || line.StartsWith("wallpaper "))
            {
                // The second word is the material id, e.g. "floor Oak" gives Oak; it is applied
                // only when Inventory.Use returns true.
                PropDatabase.TryGet(line.Split(' ')[1], out GridSpaceMaterial material);
                if (Inventory.Use(Jobs.Known(material, line.Split(' ')[1]).ID)) Space.SetGridSpaceMaterial(material);
            }
            else if (line == "save") { Run(Saver.Save()); Run(Owner.Save()); }
            else if (line == "clear")
            {
                // Empties every prop tilemap and the placed-crafter set, so a crafter can be
                // placed again; both materials go back to default and a new empty inventory goes
                // to the owner and to Inventory.
                foreach (var tilemap in Space.PropTilemaps) tilemap.ClearAllTiles();
                Rows.Set(Space, "_placedCrafterHashSet", new System.Collections.Generic.HashSet<string>());
                Space.SetGridSpaceMaterialDefault(IGridSpaceMaterial.RegionType.Floor);
                Space.SetGridSpaceMaterialDefault(IGridSpaceMaterial.RegionType.Wallpaper);
                Rows.Set(Owner, "_inventory", Inventory = new PropDataInventory());
            }
            else if (line == "load") { Run(Saver.Load()); Run(Owner.Load()); Inventory = Owner.Inventory; }
            else if (line == "mode" || line == "leave")
            {
                // Three seconds let the screen fade in and out, so the pause and HUD states read
                // afterwards are the settled ones.
                if (line == "mode") _station.EnterBuildMode(); else BuildSystem.Deactivate();
                PlayerLoopRunner.RunSeconds(3);
            }
            else InputSystem.QueueKey(line);
            // Two frames after every command, so input queued by the other branches is handled
            // before State is read.
            PlayerLoopRunner.RunFrames(2);
        }

        public static int Run(string[] args, TextReader input, TextWriter output)
        {
            Setup();
            output.WriteLine("start: " + State());
            // Appended only after "mode" and "leave", to show Ellie, the action map, both pauses
            // and the HUD.
            string Mode() => $"; Ellie shown {BuildSystem.Player.activeSelf}, map {GameInputManager.PlayerInput.currentActionMap?.name}, input paused {PauseController.IsInputPaused}, game time paused {PauseController.IsGameTimePaused}, HUD shown {HUDVisibilityController.IsShowed(HUDType.All)}";
            Jobs.Lines(input, output, new[] { "select Table", "right", "enter", "select Vase", "enter", "select Rug", "up", "enter",
                "select Clock", "enter", "up", "up", "up", "enter", "down", "down", "down", "down", "enter", "esc", "enter", "x", "enter", "r", "enter", "select Vase", "enter", "floor Oak", "wallpaper Rose", "save", "clear", "load", "mode", "leave" }, line =>
            {
                // Runs the command, then prints its state on one line headed by the command.
                Do(line);
                output.WriteLine($"{line}: {State()}{(line == "mode" || line == "leave" ? Mode() : "")}");
            });
            return 0;
        }
    }
}
