// View the area map. The map popup (its opener is not in the tree, so the job shows it as that opener
// would: scene name, tilemap, player, markables) gives the zone's name, the scene's map sprite cut to its border,
// markers at their tile positions grouped by category, the map moved so the player is at the centre; it pauses the
// game and hides the HUD; the gate toggle swaps gate icons for their destinations; closing resumes, shows the HUD
// and clears the scene's "updated" mark. `minimap markers`: the forest also holds a well, a boulder and a quest spot,
// whose normal, obstacle and quest marker views come up in their groups; then keys, `wait` or `dump` from standard input
// (each arrow tap moves the map half a unit the other way, esc closes the popup), and the state after them.
using System.Collections.Generic;
using System.IO;
using System.Linq;
using TalviNex.Core.ContentDatabase;
using TalviNex.Core.MiniMap;
using TalviNex.UI.Core.UVMP.Components.Context;
using TMPro;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.InputSystem;
using UnityEngine.Tilemaps;
using UnityEngine.UI;

namespace TalviNex.Player
{
    public static class MiniMapJob
    {
        // The scene's marked objects (the player, a gate): their marker data as the scene's marker components give it.
        public class SceneMarker : MarkerBase
        {
            public MarkerCategory Kind;
            public Sprite Icon;
            public bool Unlocked = true;
            public override bool IsActivated => true;
            public override MarkerIconData IconData => Kind == MarkerCategory.Gate
                ? new GateMarkerIconData(transform, new Vector2(0.5f, 0.5f), Icon, Unlocked) : new SpriteMarkerIconData(transform, new Vector2(0.5f, 0f), Icon);
            public override MarkerCategory Category => Kind;
        }

        public static Tilemap Tiles;
        public static Transform Witch;
        public static Sprite Map, Destination, Locked;

        static Sprite Icon(string name, int w, int h)
        {
            var sprite = Sprite.Create(new Texture2D(w, h) { name = name }, new Rect(0, 0, w, h), new Vector2(0.5f, 0.5f), 16);
            sprite.name = name;
            return sprite;
        }

        public static MarkerViewPrefabSerializableDictionary Prefabs;

        static GameObject MarkerPrefab<T>(string name, params object[] fields) where T : MinimapMarkerView =>
            TalviNex.Player.Setup.Prefab("Markers/" + name, go => UIJobs.Add<T>(go, new object[] { "_image", UIJobs.Child(go, "Icon").AddComponent<Image>() }.Concat(fields).ToArray()));

        // The forest's map (and, for each name in <paramref name="moreMaps"/>, a map scene with the same sprite).
        public static void Setup(params string[] moreMaps)
        {
            ZoneTitleJob.Register();
            Map = Icon("ForestMap", 320, 160);
            Map.OverridePhysicsShape(new[] { new[] { new Vector2(-8, -3), new Vector2(8, -3), new Vector2(8, 4), new Vector2(-8, 4) } });
            Destination = Icon("CaveIcon", 12, 12);
            Locked = Icon("LockedGate", 10, 10);
            var maps = new SerializableDictionary<string, MiniMapData> { ["Forest"] = new MiniMapData { Sprite = Map } };
            foreach (var name in moreMaps) maps[name] = new MiniMapData { Sprite = Map };
            Rows.Database(Rows.Asset<MiniMapDataTableAsset>("MiniMapDataTableAsset", "_miniMapSpriteDictionary", maps));
            var prefabs = Prefabs = new MarkerViewPrefabSerializableDictionary
            {
                [MarkerCategory.Player] = MarkerPrefab<PlayerMarkerView>("Player"),
                [MarkerCategory.Gate] = MarkerPrefab<GateMarkerView>("Gate", "_lockedGateIcon", Locked, "_unlockedGateIcon", Icon("OpenGate", 10, 10)),
            };
            TalviNex.Player.Setup.Prefab("PopupCanvas/PopupCanvas", go => go.AddComponent<ViewportBorder>());
            // The popup's map (UI.MiniMap): the arrows move the map.
            var input = ScriptableObject.CreateInstance<InputActionAsset>();
            input.AddActionMap("Gameplay");
            input.AddActionMap("UI");
            var move = input.AddActionMap("UI.MiniMap").AddAction("Move", InputActionType.Value);
            move.AddCompositeBinding("2DVector").With("Left", "<Keyboard>/leftArrow").With("Right", "<Keyboard>/rightArrow")
                .With("Up", "<Keyboard>/upArrow").With("Down", "<Keyboard>/downArrow");
            TalviNex.Player.Setup.Prefab("DefaultPopupPrefabs/MiniMapPopup", go =>
            {
                var animator = go.AddComponent<Animator>();
                animator.runtimeAnimatorController = new RuntimeAnimatorController();
                animator.updateMode = AnimatorUpdateMode.UnscaledTime;
                var mask = TalviNex.Player.Setup.Obj("Mask", go.transform);
                var image = TalviNex.Player.Setup.Obj("Map", mask.transform, typeof(Image)).GetComponent<Image>();
                // The map area is the popup's first selection, inside its input context (selecting it activates the context):
                // cancel (esc) on it closes the popup, the context's stick moves the map, as the prefab wires them.
                var focus = mask.AddComponent<SelectableUiElement>();
                mask.AddComponent<ContextableUIView>();
                var popup = UIJobs.Add<MiniMapPopup>(go, "_id", "MiniMapPopup", "_windowAnimator", animator, "_onCloseStarted", new UnityEvent(), "_onCompletelyClosed", new UnityEvent(),
                    "_firstSelection", focus, "_sceneNameView", UIJobs.Child(go, "ZoneName").AddComponent<TextMeshProUGUI>(), "_mapImageView", image,
                    "_maskingArea", mask.transform, "_markerArea", TalviNex.Player.Setup.Obj("Markers", image.transform).transform,
                    "_markerCategorySortingOrder", new object[] { MarkerCategory.Gate, MarkerCategory.Player }, "_markerViewPrefabDictionary", prefabs);
                focus.CancelEvent.AddPersistentListener(popup, nameof(popup.Close));
                var stick = PassiveInputProcessor.Create(InputActionReference.Create(move), PassiveInputType.UpdateDoubleAxis);
                ((UnityEvent<PassiveInputProcessor>)TalviNex.Player.Setup.Get(stick, "_onProcessed")).AddPersistentListener(popup, nameof(popup.GetInputDirection));
                UIJobs.Add<PassiveInputContextUIView>(go, "_inputProcessors", new List<PassiveInputProcessor> { stick });
            });
            Boot.Start("Forest", _ =>
            {
                var grid = new GameObject("Grid").AddComponent<Grid>();
                Tiles = TalviNex.Player.Setup.Add<Tilemap>(grid.transform, "Ground");
                var tile = ScriptableObject.CreateInstance<Tile>();
                foreach (var p in new[] { new Vector3Int(-10, -5, 0), new Vector3Int(9, 4, 0) }) Tiles.SetTile(p, tile);
                Witch = new GameObject("Witch").transform;
                Witch.position = new Vector3(5, 2, 0);
                Marker("PlayerMarker", Witch, MarkerCategory.Player, Icon("WitchIcon", 8, 8));
                var gate = new GameObject("CaveGate").transform;
                gate.position = new Vector3(-5, -3, 0);
                Marker("GateMarker", gate, MarkerCategory.Gate, Destination).Unlocked = false;
            });
            GameInputManager.PlayerInput.actions = input;
            GameInputManager.SwitchCurrentActionMapWithBinding("Gameplay", false);
            MiniMapDataHandler.SetGameLevelUpdated("Forest");
        }

        static SceneMarker Marker(string name, Transform target, MarkerCategory kind, Sprite icon)
        {
            var marker = new GameObject(name).AddComponent<SceneMarker>();
            marker.transform.SetParent(target, false);
            marker.Kind = kind;
            marker.Icon = icon;
            return marker;
        }

        public static MiniMapPopup Open()
        {
            MiniMapPopup.Show(true, "Forest", Tiles, Witch, MarkableObjectRegister.Markables.ToList());
            PlayerLoopRunner.RunSeconds(1.5f);
            return Object.FindObjectOfType<MiniMapPopup>();
        }

        static string V(Vector2 v) => $"({v.x:0.#}, {v.y:0.#})";

        public static string State()
        {
            var popup = Object.FindObjectOfType<MiniMapPopup>();
            var state = $"paused {PauseController.IsGameTimePaused}, HUD shown {HUDVisibilityController.IsShowed(HUDType.All)}, map updated {MiniMapDataHandler.IsUpdated("Forest")}";
            if (popup == null) return "closed, " + state;
            var image = popup.transform.Find("Mask/Map").GetComponent<Image>();
            var area = (RectTransform)image.transform.Find("Markers");
            var markers = popup.GetComponentsInChildren<MinimapMarkerView>().Select(m => $"{m.transform.parent.name} {m.GetComponentInChildren<Image>().sprite.name} at {V(area.InverseTransformPoint(m.transform.position))}");
            return $"{popup.transform.Find("ZoneName").GetComponent<TextMeshProUGUI>().text}, map {image.sprite?.name} at {V(image.rectTransform.anchoredPosition)}, " +
                $"marker area {V(area.anchoredPosition)} size {V(area.sizeDelta)}; markers [{string.Join("; ", markers)}]; {state}";
        }

        /// <summary>The normal, obstacle and quest markers: their views in the popup prefab's dictionary and sort order, and a
        /// well, a boulder and a quest spot in the scene.</summary>
        static void MoreMarkers()
        {
            Prefabs[MarkerCategory.Normal] = MarkerPrefab<NormalMarkerView>("Normal");
            Prefabs[MarkerCategory.Obstacle] = MarkerPrefab<ObstacleMarkerView>("Obstacle");
            Prefabs[MarkerCategory.Quest] = MarkerPrefab<QuestMarkerView>("Quest");
            Rows.Set(Resources.Load<GameObject>("DefaultPopupPrefabs/MiniMapPopup").GetComponent<MiniMapPopup>(), "_markerCategorySortingOrder",
                new List<MarkerCategory> { MarkerCategory.Obstacle, MarkerCategory.Normal, MarkerCategory.Gate, MarkerCategory.Quest, MarkerCategory.Player });
            foreach (var (name, kind, at) in new[] { ("Well", MarkerCategory.Normal, new Vector3(0, 0, 0)), ("Boulder", MarkerCategory.Obstacle, new Vector3(-2, 3, 0)),
                ("LostCat", MarkerCategory.Quest, new Vector3(7, -1, 0)) })
            {
                var spot = new GameObject(name).transform;
                spot.position = at;
                Marker(name + "Marker", spot, kind, Icon(name + "Icon", 8, 8));
            }
        }

        public static int Run(string[] args, TextReader input, TextWriter output)
        {
            Setup();
            if (args.Length > 0 && args[0] == "markers")
            {
                MoreMarkers();
                Open();
                output.WriteLine("opened: " + State());
                Program.Play(input, output);
                output.WriteLine("after the keys: " + State());
                return 0;
            }
            output.WriteLine("before: " + State());
            var popup = Open();
            output.WriteLine("opened: " + State());
            popup.ToggleGateMarkerIcon();
            output.WriteLine("gate destinations shown: " + State());
            popup.ToggleGateMarkerIcon();
            popup.Close();
            PlayerLoopRunner.RunSeconds(1.5f);
            output.WriteLine("after close: " + State());
            return 0;
        }
    }
}
