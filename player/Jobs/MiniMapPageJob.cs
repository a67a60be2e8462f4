// The area map page. Its opener is not in the tree, so the job opens the default UI's 'MiniMap'
// page as the opener would (scene name, tilemap, player, the registered markables): an unlocked map shows the zone's
// name, the map sprite, markers grouped by category at their tile positions and the map moved so the player is in the
// middle, and pauses the UI; the stick pans the map; a marker registered while the page is open appears, one
// unregistered goes; the gate toggle swaps gate icons for destinations; closing resumes and clears the scene's
// "updated" mark. A scene without map data or whose map is locked shows its notice instead.
using System.Collections.Generic;
using System.IO;
using System.Linq;
using TalviNex.Core.MiniMap;
using TalviNex.UI.Core.UVMP.Components;
using TalviNex.UI.Core.UVMP.Components.Context;
using TalviNex.UI.MiniMap.ViewModels;
using TalviNex.UI.MiniMap.Views;
using TMPro;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.InputSystem;
using UnityEngine.Localization;
using UnityEngine.Localization.Settings;
using UnityEngine.UI;

namespace TalviNex.Player
{
    public static class MiniMapPageJob
    {
        static Sprite NotRegistered, LockedMap;

        /// <summary>The map popup job's forest (player and a locked gate marked) and a registered cave map not yet unlocked,
        /// the default UI with the map page, and the pan stick on the arrow keys.</summary>
        public static void Setup()
        {
            MiniMapJob.Setup("Cave");
            NotRegistered = Sprite.Create(new Texture2D(8, 8), new Rect(0, 0, 8, 8), Vector2.zero);
            NotRegistered.name = "UnknownMapIcon";
            LockedMap = Sprite.Create(new Texture2D(8, 8), new Rect(0, 0, 8, 8), Vector2.zero);
            LockedMap.name = "LockedMapIcon";
            LocalizationSettings.RegisterString("UI", "Map.NotRegistered", "No map of this place");
            LocalizationSettings.RegisterString("UI", "Map.Locked", "You have no map of this place yet");
            var pan = GameInputManager.PlayerInput.actions.FindActionMap("UI.MiniMap").AddAction("Pan", InputActionType.Value);
            pan.AddCompositeBinding("2DVector").With("Left", "<Keyboard>/leftArrow").With("Right", "<Keyboard>/rightArrow")
                .With("Up", "<Keyboard>/upArrow").With("Down", "<Keyboard>/downArrow");
            var page = TalviNex.Player.Setup.Prefab("UI/MiniMap", go => BuildPage(go, pan));
            var root = new GameObject("DefaultUI");
            root.SetActive(false);
            UIJobs.Add<RootUI>(root, "_id", "DefaultUI", "_uiTemplates", new[] { Rows.Make(Rows.Nested(typeof(RootUI), "UITemplate"), "Id", "MiniMap", "Prefab", page) });
            root.SetActive(true);
            MiniMapDataHandler.UnlockMap("Forest");
            MiniMapDataHandler.ExposeGateMarkerDestination = false;
        }

        static void BuildPage(GameObject go, InputAction pan)
        {
            var view = go.AddComponent<MiniMapPageUIView>();
            var mask = TalviNex.Player.Setup.Obj("Mask", go.transform);
            // The map area is the page's focus, inside the page's input context: selecting it activates the context.
            mask.AddComponent<ContextableUIView>();
            var image = TalviNex.Player.Setup.Obj("Map", mask.transform, typeof(Image)).GetComponent<Image>();
            var model = UIJobs.Add<MiniMapPageUIViewModel>(go, "<_view>k__BackingField", view, "_mapImageView", image, "_maskingArea", mask.transform,
                "_markerArea", TalviNex.Player.Setup.Obj("Markers", image.transform).transform,
                "_markerCategorySortingOrder", new List<MarkerCategory> { MarkerCategory.Gate, MarkerCategory.Player },
                "_markerViewPrefabDictionary", MiniMapJob.Prefabs, "_moveSpeed", 30f,
                "_notRegisteredLocalizedString", new LocalizedString("UI", "Map.NotRegistered"), "_unlockedMapLocalizedString", new LocalizedString("UI", "Map.Locked"),
                "_notRegisteredSprite", NotRegistered, "_unlockedMapSprite", LockedMap);
            TalviNex.Player.Setup.Fill(model, 1);
            // The page's stick: its axis goes to the view model's direction (as the prefab wires it).
            var processor = PassiveInputProcessor.Create(InputActionReference.Create(pan), PassiveInputType.UpdateDoubleAxis);
            ((UnityEvent<PassiveInputProcessor>)TalviNex.Player.Setup.Get(processor, "_onProcessed")).AddPersistentListener(model, nameof(model.GetInputDirection));
            UIJobs.Add<PassiveInputContextUIView>(go, "_inputProcessors", new List<PassiveInputProcessor> { processor });
        }

        public static PageUIView Page => UIManager.GetRootUI("DefaultUI").GetUIController<MiniMapPageUIView>();

        public static void Open(string scene)
        {
            UIManager.GetRootUI("DefaultUI").Open("MiniMap", new MiniMapUIData { SceneName = scene, CurrentTilemap = MiniMapJob.Tiles, PlayerTransform = MiniMapJob.Witch,
                Markables = MarkableObjectRegister.Markables.ToList() });
            // The opener hands the input to the map's action map and focuses the map, and the page's stick goes live.
            GameInputManager.SwitchCurrentActionMapWithBinding("UI.MiniMap", true);
            UnityEngine.EventSystems.EventSystem.current.SetSelectedGameObject(Page.GetComponentInChildren<ContextableUIView>().gameObject);
            PlayerLoopRunner.RunFrames(2);
        }

        static void Close()
        {
            UIManager.GetRootUI("DefaultUI").Close();
            GameInputManager.SwitchCurrentActionMapToPreviousActionMap();
            PlayerLoopRunner.RunFrames(2);
        }

        static string V(Vector2 v) => $"({v.x:0.#}, {v.y:0.#})";

        public static string State()
        {
            var model = Page.GetComponent<MiniMapPageUIViewModel>();
            var paused = $"paused {PauseController.IsGameTimePaused}, forest updated {MiniMapDataHandler.IsUpdated("Forest")}";
            if (!Page.IsOpened) return "closed, " + paused;
            var info = (TextMeshProUGUI)TalviNex.Player.Setup.Get(model, "_informationTextView");
            if (info.enabled) return $"notice '{info.text}' ({((Image)TalviNex.Player.Setup.Get(model, "_informationImageView")).sprite?.name}), map shown {((Image)TalviNex.Player.Setup.Get(model, "_mapImageView")).enabled}; {paused}";
            var image = Page.transform.Find("Mask/Map").GetComponent<Image>();
            var area = (RectTransform)image.transform.Find("Markers");
            var markers = Page.GetComponentsInChildren<MinimapMarkerView>().Select(m => $"{m.transform.parent.name} {m.GetComponentInChildren<Image>().sprite.name} at {V(area.InverseTransformPoint(m.transform.position))}");
            return $"{((TextMeshProUGUI)TalviNex.Player.Setup.Get(model, "_sceneNameView")).text}, map {image.sprite?.name} at {V(image.rectTransform.anchoredPosition)}; markers [{string.Join("; ", markers)}]; {paused}";
        }

        // A gate marked at the well (the centre of the map), registered as it is enabled.
        static Transform Well()
        {
            var well = new GameObject("Well");
            well.SetActive(false);
            var marker = UIJobs.Child(well, "WellMarker").AddComponent<MiniMapJob.SceneMarker>();
            marker.Kind = MarkerCategory.Gate;
            marker.Icon = MiniMapJob.Destination;
            well.SetActive(true);
            PlayerLoopRunner.RunFrames(1);
            return well.transform;
        }

        public static List<string> Run()
        {
            Setup();
            var lines = new List<string>();
            Open("Forest");
            lines.Add("opened: " + State());
            RepairJob.Press("leftArrow", 1f);
            lines.Add("left held 1 s: " + State());
            var well = Well();
            lines.Add("a gate appears at the well: " + State());
            Page.GetComponent<MiniMapPageUIViewModel>().ToggleGateMarkerIcon();
            PlayerLoopRunner.RunFrames(1);
            lines.Add("gate destinations shown: " + State());
            Page.GetComponent<MiniMapPageUIViewModel>().ToggleGateMarkerIcon();
            Object.Destroy(well.gameObject);
            PlayerLoopRunner.RunFrames(2);
            lines.Add("the well's gate gone: " + State());
            Close();
            lines.Add("closed: " + State());
            MiniMapDataHandler.SetGameLevelUpdated("Forest");
            foreach (var scene in new[] { "Cave", "Lab" })
            {
                Open(scene);
                lines.Add($"{scene}: " + State());
                Close();
                lines.Add($"{scene} closed: " + State());
            }
            return lines;
        }

        public static int Run(string[] args, TextReader input, TextWriter output)
        {
            foreach (var line in Run()) output.WriteLine(line);
            return 0;
        }
    }
}
