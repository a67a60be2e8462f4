// The first scene, the title, built in code: the objects, components and serialized values its scripts look up, the
// prefabs and assets they load (input actions, popups, key table, input presets), and the stand-in scenes the menu loads.
using System;
using System.Linq;
using GameplayIngredients;
using TalviNex.Core.Animation;
using TalviNex.Core.ContentDatabase;
using TalviNex.Input.KeyBinding;
using TalviNex.Title.ViewModels;
using TalviNex.Title.ViewModels.SequenceSteps;
using TalviNex.UI.Core.UVMP.Components;
using TalviNex.UI.Credits;
using TalviNex.UI.Credits.Views;
using TalviNex.UI.Title.ViewModels;
using TMPro;
using UnityEngine;
using UnityEngine.InputSystem;
using UnityEngine.Localization;
using UnityEngine.Localization.Settings;
using UnityEngine.Playables;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using static TalviNex.Player.Setup;

namespace TalviNex.Player
{
    public static class TitleScene
    {
        /// <summary>
        /// Passed to Boot.Start together with Build, and also used to build the Credits scene's way
        /// back, Assets/Scenes/TitleScene.unity.
        /// </summary>
        public const string Name = "TitleScene";
        /// <summary>
        /// Every string key here is registered into this one table, and Text and the
        /// LocalizedStrings below read from it, so a key registered under another table would not
        /// be found through them.
        /// </summary>
        public const string Table = "Title";
        /// <summary>Length of the opening timeline, in seconds.</summary>
        public const double OpeningDuration = 4;

        /// <summary>The menu entries in their inspector order, with their names.</summary>
        public static readonly (string Key, string Text)[] Menu =
        {
            ("NewGame", "New Game"), ("Continue", "Continue"), ("LoadGame", "Load Game"), ("Settings", "Settings"),
            ("InputSettings", "Input Settings"), ("Credits", "Credits"), ("Quit", "Quit"),
        };

        /// <summary>The player's version (the build's bundle version): the newest save migration's, so its own saves are not migrated.</summary>
        public const string Version = "4.29.0.0";

        /// <summary>
        /// Assets runs before Boot.Start so the prefabs, assets and strings that Build and the
        /// scene's components look up are already registered when the scene is built.
        /// </summary>
        public static void Start()
        {
            Assets();
            Boot.Start(Name, Build);
        }

        /// <summary>What the game loads from Resources and the string tables, put there before the boot.</summary>
        public static void Assets()
        {
            Application.version = Version;
            // The menu keys double as the string keys that Build's Action<T> passes to Text for
            // each entry's name.
            foreach (var (key, text) in Menu) LocalizationSettings.RegisterString(Table, key, text);
            LocalizationSettings.RegisterString(Table, "PressAnyKey", "Press any key");
            LocalizationSettings.RegisterString(Table, "ExpiredSave", "This save was made by an older version and can no longer be loaded.");
            LocalizationSettings.RegisterString(Table, "KeyConflict", "Some keys are bound twice. Please check the input settings.");
            LocalizationSettings.RegisterString(Table, "Preset", "Preset");

            // Every Register in this method comes after an Unregister of the same key, so a second
            // run of Assets starts each entry from an empty slot.
            Resources.Unregister("GameLevels");
            // Its two startup scenes, Train0 and Train0_Background, are among the names Build
            // registers as scenes, so keep the two lists in step.
            Resources.Register("GameLevels", Rows.Asset<GameLevel>("Train0", "_startupScenes", new[] { "Train0", "Train0_Background" }));
            // One asset is created and shared: the manager's _inputActions and the PlayerInput get
            // the same instance, so Cancel later finds UI/Cancel on the very actions the manager
            // holds.
            var actions = InputActions();
            Prefab("GameInputManager", go =>
            {
                Rows.Set(go.AddComponent<GameInputManager>(), "_inputActions", actions);
                var input = go.AddComponent<PlayerInput>();
                input.actions = actions;
                // These must name a scheme and a map that InputActions creates, Keyboard and UI.
                input.defaultControlScheme = "Keyboard";
                input.defaultActionMap = "UI";
            });
            Prefab("CameraManager", go => Fill(go.AddComponent<CameraManager>(), 0));
            Prefab("GlobalVariableManager", go => Rows.Set(go.AddComponent<GlobalVariableHandler>(), "_metadata",
                Rows.Asset<GlobalVariableMetadataBundle>("GlobalVariableMetadataBundle", "_bundle", new object[0])));
            Prefab("GameVersionUI", go => Rows.Set(go.AddComponent<GameVersionUI>(), "_versionText", Add<TextMeshProUGUI>(go.transform, "Version")));
            Prefab("PopupCanvas/PopupCanvas", go => { go.AddComponent<Canvas>(); Fill(go.AddComponent<ViewportBorder>(), 0); });
            Prefab("DefaultPopupPrefabs/OneButtonPopup", go => Popup<OneButtonPopup>(go, "_button"));
            Prefab("DefaultPopupPrefabs/TermsConsentPopup", go =>
            {
                // The terms popup's first selection is its scroll view; the scroll rect gets a
                // Viewport child with a Content child under it, and the terms text sits in
                // Content.
                var scroll = (ScrollRect)Get(Popup<TermsConsentPopup>(go, "_scrollSelectableView"), "_contentScrollRectView");
                scroll.viewport = Obj("Viewport", scroll.transform).GetComponent<RectTransform>();
                scroll.content = Obj("Content", scroll.viewport).GetComponent<RectTransform>();
                Add<TextMeshProUGUI>(scroll.content, "Terms").text = "Terms of service";
            });
            // The two-button popup the key settings page asks to save with.
            Prefab("DefaultPopupPrefabs/TwoButtonPopup", go =>
            {
                // Left is both the first selection and the left button, so it holds focus when the
                // popup opens.
                var save = Add<SelectableUiElement>(go.transform, "Left");
                var discard = Add<SelectableUiElement>(go.transform, "Right");
                var animator = go.AddComponent<Animator>();
                animator.runtimeAnimatorController = new RuntimeAnimatorController();
                // The arguments after the object alternate field name and value, the same pairing
                // that Action<T> and the title's fields use in Build.
                Fill(UIJobs.Add<TwoButtonPopup>(go, "_id", "TwoButtonPopup", "_windowAnimator", animator, "_firstSelection", save, "_leftButton", save, "_rightButton", discard), 1);
            });
            Prefab("DefaultPopupPrefabs/InputPresetPopup", go =>
            {
                var popup = Popup<InputPresetPopup>(go, "_selectable");
                ((Selectable)Get(popup, "_selectable")).navigation = new Navigation { mode = Navigation.Mode.None };
                var pages = (Transform)Get(Get(popup, "_pageSliderView"), "_contentsParent");
                // Two tabs, matching the two presets that InputPresetTableAsset gets below; each
                // name adds one page text under the slider's contents parent and one tab labelled
                // with that name, in the same order.
                Rows.Set(popup, "_inputPresetTabs", new[] { "Preset A", "Preset B" }.Select(name =>
                {
                    Add<TextMeshProUGUI>(pages, name).text = name + ": Enter to choose";
                    var tab = Add<InputPresetTab>(go.transform, name);
                    ((TextMeshProUGUI)Get(tab, "_label")).text = name;
                    return tab;
                }).ToArray());
            });

            // The key icons the key settings page shows: a blank sprite for each key of the keyboard.
            var icons = ScriptableObject.CreateInstance<KeyIconData>();
            // Each key's name is its control path with the keyboard's path and the slash removed:
            // with keyboard path /Keyboard (9 characters) and key /Keyboard/space, Substring(10)
            // gives space. A keyboard must be present, since Keyboard.current is read directly.
            icons.KeyDataList.Add(new KeyIconData.KeyData { ControlScheme = "Keyboard", KeyIconPairs = Keyboard.current.allKeys.Select(k =>
                new KeyIconData.KeyIconPair { Key = k.path.Substring(Keyboard.current.path.Length + 1), Icon = Sprite.Create(null, new Rect(0, 0, 16, 16), Vector2.zero) }).ToList() });
            Resources.Unregister(nameof(KeyIconData));
            Resources.Register(nameof(KeyIconData), icons);
            // After the new asset is registered, the type's static _instance is set to null so no
            // instance from before is kept; the content database gets the same treatment at the
            // end.
            Rows.Set(typeof(KeyIconData), "_instance", null);

            // The ids name the UI map's actions from InputActions, and UI/Cancel is also the id
            // the second preset overrides.
            var submit = Rows.Asset<InputControlInfo>("UI_Submit", "_id", "UI/Submit", "_inputControl", "<Keyboard>/enter", "_useAllActionsFromControl", true);
            var cancel = Rows.Asset<InputControlInfo>("UI_Cancel", "_id", "UI/Cancel", "_inputControl", "<Keyboard>/escape", "_useAllActionsFromControl", true);
            foreach (var (key, text) in new[] { ("CommonKeys", "Common keys"), ("Submit", "Submit"), ("Cancel", "Cancel"),
                ("SaveKeys", "Save the key settings?"), ("KeysNotSaved", "Some keys are bound twice or not bound yet.") }) LocalizationSettings.RegisterString(Table, key, text);
            // Builds a rebindable entry whose display name is read from Table; Submit and Cancel
            // are registered just above.
            KeyBindingInfo Info(InputControlInfo control, string name) => Rows.Make<KeyBindingInfo>("_type", KeyBindingInfo.InfoType.Rebind, "_inputControlInfo", control, "_displayName", Text(name));
            // The tables of an earlier registered database are destroyed before it is replaced, so
            // they do not outlive it.
            var old = Resources.Load<ContentDatabaseAsset>(ContentDatabaseAsset.ASSET_PATH);
            if (old) foreach (var table in old.Tables) UnityEngine.Object.DestroyImmediate(table);
            Resources.Unregister(ContentDatabaseAsset.ASSET_PATH);
            // The new database holds two tables. The key binding table allows any keyboard control
            // and has one common group with Submit and Cancel. The preset table has a first preset
            // with no overrides and a second that moves UI/Cancel from escape to backspace.
            Resources.Register(ContentDatabaseAsset.ASSET_PATH, Rows.Asset<ContentDatabaseAsset>("ContentDatabaseAsset", "Tables", new object[] {
                Rows.Asset<KeyBindingTableAsset>("KeyBindingTableAsset", "_allowedControls", new[] { "<Keyboard>/*" }, "_keyBindingGroups", new object[]
                {
                    Rows.Make<KeyBindingGroup>("_isCommon", true, "_displayName", Text("CommonKeys"), "_keyBindingInfos", new object[] { Info(submit, "Submit"), Info(cancel, "Cancel") }),
                }),
                Rows.Asset<InputPresetTableAsset>("InputPresetTableAsset", "_inputPresets", new object[]
                {
                    new InputPreset { DisplayName = new LocalizedString(Table, "Preset"), OverrideEntries = new InputPreset.OverrideEntry[0] },
                    new InputPreset { DisplayName = new LocalizedString(Table, "Preset"), OverrideEntries = new[] { new InputPreset.OverrideEntry { ID = "UI/Cancel", OverridePath = "<Keyboard>/backspace" } } },
                }) }));
            Rows.Set(typeof(ContentDatabaseAsset), "_instance", null);
        }

        /// <summary>A popup prefab: its view pieces, and its window animator with a controller (the show and hide states last a second).</summary>
        static T Popup<T>(GameObject go, string firstSelection) where T : AnimatedPopup
        {
            // Fill runs first, because the field named by firstSelection and _windowAnimator are
            // read back from the popup afterwards, so Fill must already have set them. The id is
            // the type name, e.g. OneButtonPopup.
            var popup = (T)Fill(go.AddComponent<T>(), 1);
            Rows.Set(popup, "_id", typeof(T).Name);
            Rows.Set(popup, "_firstSelection", Get(popup, firstSelection));
            ((Animator)Get(popup, "_windowAnimator")).runtimeAnimatorController = new RuntimeAnimatorController();
            return popup;
        }

        /// <summary>The player's input actions: the UI map the title and its popups use, and the gameplay map.</summary>
        static InputActionAsset InputActions()
        {
            var asset = ScriptableObject.CreateInstance<InputActionAsset>();
            asset.name = "InputActions";
            // Two schemes, each requiring its own device; only Submit and Cancel carry a binding
            // group, Keyboard.
            asset.AddControlScheme("Keyboard").WithRequiredDevice("<Keyboard>");
            asset.AddControlScheme("Gamepad").WithRequiredDevice("<Gamepad>");
            var ui = asset.AddActionMap("UI");
            // UI's Move is pass-through, so every change of the arrow composite reaches the action
            // without the conflict resolution a Value action does; Player's Move below is a Value
            // action on WASD.
            ui.AddAction("Move", InputActionType.PassThrough).AddCompositeBinding("2DVector")
                .With("Up", "<Keyboard>/upArrow").With("Down", "<Keyboard>/downArrow").With("Left", "<Keyboard>/leftArrow").With("Right", "<Keyboard>/rightArrow");
            ui.AddAction("Submit", InputActionType.Button, "<Keyboard>/enter", groups: "Keyboard");
            ui.AddAction("Cancel", InputActionType.Button, "<Keyboard>/escape", groups: "Keyboard");
            var player = asset.AddActionMap("Player");
            player.AddAction("Move", InputActionType.Value).AddCompositeBinding("2DVector")
                .With("Up", "<Keyboard>/w").With("Down", "<Keyboard>/s").With("Left", "<Keyboard>/a").With("Right", "<Keyboard>/d");
            player.AddAction("Interact", InputActionType.Button, "<Keyboard>/e");
            return asset;
        }

        /// <summary>
        /// Every key passed here must be registered in Table by Assets; for example,
        /// Text("InputSettings") reuses the menu key as the error popup's title.
        /// </summary>
        static LocalizedString Text(string key) => new LocalizedString(Table, key);

        static void Build(Scene scene)
        {
            // The two managers are fetched first; Cancel below and the settings page both go
            // through them.
            Manager.Get<GameInputManager>();
            Manager.Get<GameVersionUI>();
            // Registered before the menu actions that load these scenes are built.
            RegisterStandInScenes();

            var canvas = Obj("TitleCanvas", null, typeof(Canvas), typeof(CanvasGroup)).transform;
            var titleCanvasGroup = canvas.GetComponent<CanvasGroup>();
            var logo = Add<Image>(canvas, "Logo");
            var fadeOutLogo = Add<Image>(canvas, "FadeOutLogo");
            // Everything past the logo starts hidden, transparent or inactive here; these objects
            // are handed to TitleEffectManager further down.
            fadeOutLogo.enabled = false;
            var gradation = Add<Image>(canvas, "Gradation");
            var gradationAnimator = gradation.gameObject.AddComponent<Animator>();
            var pressAnyKey = Add<TextMeshProUGUI>(canvas, "PressAnyKey");
            pressAnyKey.text = Text("PressAnyKey").GetLocalizedString();
            pressAnyKey.alpha = 0f;
            var menuBackground = Add<Animator>(canvas, "MenuBackground");
            menuBackground.gameObject.SetActive(false);
            var virgil = Add<RandomLoopAnimationPlayer>(canvas, "Virgil");
            // With one name, Random.Range(0, 1) always returns 0, so virgil always plays Idle.
            Rows.Set(virgil, "_animationNames", new[] { "Idle" });

            var menu = Obj("Menu", canvas, typeof(CanvasGroup));
            menu.GetComponent<CanvasGroup>().alpha = 0f;
            var list = Obj("List", menu.transform, typeof(VerticalLayoutGroup));
            // The template for one menu entry; its view model's fields all point into the
            // Container child.
            var item = Prefab("TitleMenuItem", go =>
            {
                go.AddComponent<Button>();
                var vm = go.AddComponent<TitleMenuListContainerItemUIViewModel>();
                var container = Obj("Container", go.transform, typeof(CanvasGroup));
                Rows.Set(vm, "_containerView", container);
                Rows.Set(vm, "_itemObjectCanvasGroup", container.GetComponent<CanvasGroup>());
                Rows.Set(vm, "_menuNameTextView", Add<TextMeshProUGUI>(container.transform, "MenuName"));
                Rows.Set(vm, "_cursorAnimator", Add<Animator>(container.transform, "Cursor"));
            });
            Rows.Set(list.AddComponent<ListContainerUIView>(), "_listContainerItemTemplate", item);
            var menuViewModel = menu.AddComponent<TitleMenuListContainerUIViewModel>();

            var keyGuide = Add<KeyGuideGroup>(canvas, "KeyGuide");
            Add<TextMeshProUGUI>(keyGuide.transform, "Guide").text = "Enter: Select";
            keyGuide.gameObject.SetActive(false);
            var black = Add<Image>(canvas, "BlackBackground");
            black.enabled = false;
            black.color = new Color(0, 0, 0, 0);

            var pages = Obj("PagesCanvas", null, typeof(Canvas)).transform;
            var saveFileLoadUI = SaveFileLoadUI(pages);
            var settingUI = SettingsJob.Build(pages, true, Manager.Get<GameVersionUI>().gameObject);
            var inputSettingsPage = InputSettingsJob.Build(pages);
            var quiter = Add<ApplicationQuiter>(canvas);
            // One popup serves both the save list and the Continue action.
            var expiredPopup = Add<OneButtonPopupHelper>(canvas, "ExpiredSavePopup");
            Rows.Set(expiredPopup, "_contentsText", Text("ExpiredSave"));
            Rows.Set(saveFileLoadUI, "_saveFileExpiredPopup", expiredPopup);
            var errorKeyGuide = Add<KeyGuideGroup>(canvas, "ErrorPopupKeyGuide");

            // Sets the entry's name from Table, then treats the remaining arguments as name and
            // value pairs; an odd count would index past the end on its last name.
            T Action<T>(string key, params object[] fields) where T : ITitleMenuAction, new()
            {
                var action = new T();
                Rows.Set(action, "_menuName", Text(key));
                for (int i = 0; i < fields.Length; i += 2) Rows.Set(action, (string)fields[i], fields[i + 1]);
                return action;
            }
            // Points at the Credits scene, which is registered with a builder in
            // RegisterStandInScenes.
            var credits = new SceneReference();
            Rows.Set(credits, "_scenePath", "Assets/Scenes/Credits.unity");
            // Listed in the same order as Menu.
            ITitleMenuAction[] actions =
            {
                Action<StartNewGameTitleMenuAction>("NewGame", "_virgilAnimationPlayer", virgil, "_loadLastSaveAnimationName", "Load",
                    "_menuItemsCanvasGroup", menu.GetComponent<CanvasGroup>(), "_blackBackgroundImage", black),
                Action<LoadLastSaveTitleMenuAction>("Continue", "_virgilAnimationPlayer", virgil, "_loadLastSaveAnimationName", "Load",
                    "_saveFileExpiredPopup", expiredPopup, "_blackBackgroundImage", black),
                Action<LoadSaveFileTitleMenuAction>("LoadGame", "_titleScreenCanvasGroup", titleCanvasGroup, "_blackBackgroundImage", black,
                    "_saveFileLoadUIController", saveFileLoadUI),
                Action<OpenSettingsUITitleMenuAction>("Settings", "_settingUI", settingUI, "_titleScreenCanvasGroup", titleCanvasGroup, "_blackBackgroundImage", black),
                Action<OpenInputSettingsUITitleMenuAction>("InputSettings", "_settingUI", inputSettingsPage, "_titleScreenCanvasGroup", titleCanvasGroup,
                    "_blackBackgroundImage", black),
                Action<ShowCreditsTitleMenuAction>("Credits", "_sceneForTitleCredits", credits),
                Action<QuitGameTitleMenuAction>("Quit", "_applicationQuiter", quiter),
            };
            // Its error popup takes the InputSettings name as title and the KeyConflict string as
            // text.
            var inputStep = new OpenInputSettingsUISequenceStep();
            Rows.Set(inputStep, "_errorPopupKeyGuideGroup", errorKeyGuide);
            Rows.Set(inputStep, "_errorPopupTitleText", Text("InputSettings"));
            Rows.Set(inputStep, "_errorPopupDescriptionText", Text("KeyConflict"));
            Rows.Set(inputStep, "_blackBackgroundImage", black);
            Rows.Set(inputStep, "_inputSettingUI", inputSettingsPage);

            var director = new GameObject("OpeningSequence").AddComponent<PlayableDirector>();
            // Hold keeps the timeline on its last frame after the 4 seconds instead of stopping,
            // and with playOnAwake off it starts only when something plays it.
            director.duration = OpeningDuration;
            director.extrapolationMode = DirectorWrapMode.Hold;
            director.playOnAwake = false;
            var title = new GameObject("TitleEffectManager").AddComponent<TitleEffectManager>();
            // Names and values alternate; the sequence steps list the terms popup step before the
            // input settings step.
            object[] fields =
            {
                "_openingSequenceTimeline", director, "_pressAnyKeyMessage", pressAnyKey, "_titleMenuListContainerUIViewModel", menuViewModel,
                "_titleMenuAction", actions, "_titleSequenceSteps", new ITitleSequenceStep[] { new OpenTermsConsentPopupSequenceStep(), inputStep },
                "_logoImage", logo, "_fadeOutLogoImage", fadeOutLogo, "_blackBackgroundImage", black, "_menuBackgroundAnimator", menuBackground,
                "_titleScreenCanvasGroup", titleCanvasGroup, "_keyGuideGroup", keyGuide, "_gradationImage", gradation,
                "_gradationAnimator", gradationAnimator, "_blockSkipInputTime", 0.3f,
            };
            for (int i = 0; i < fields.Length; i += 2) Rows.Set(title, (string)fields[i], fields[i + 1]);

            // The pages' close events bring the title back (as the scene's inspector wires them); Cancel closes the save list.
            void Back() { title.InitializeTitleEffects(); title.ShowMenuItems(); }
            ((UnityEngine.Events.UnityEvent)Get(settingUI, "_onClose")).AddListener(Back);
            ((UnityEngine.Events.UnityEvent)Get(saveFileLoadUI, "_onClose")).AddListener(Back);
            // The close argument is ignored; every page closes back to the same title.
            inputSettingsPage.OnCloseEvent += _ => Back();
            // Cancel adds a listener on UI/Cancel of the PlayerInput's actions, the asset
            // InputActions created. The check covers a destroyed list as well as a closed one, so
            // pressing Cancel elsewhere on the title does nothing here.
            Cancel(() =>
            {
                if (saveFileLoadUI && saveFileLoadUI.IsOpened) saveFileLoadUI.Close();
            });
        }

        internal static SaveFileLoadUIController SaveFileLoadUI(Transform canvas)
        {
            // Each call makes a separate slot prefab under its own path; the selectable is set
            // before Fill.
            GameObject Slot(string path) => Prefab(path, go =>
            {
                var slot = go.AddComponent<SaveFileSlot>();
                Rows.Set(slot, "_selectable", go.AddComponent<SelectableUiElement>());
                Fill(slot, 1);
            });
            var showMore = Prefab("ShowMoreButton", go => Fill(go.AddComponent<ShowMoreButton>(), 1));
            var controller = Add<SaveFileLoadUIController>(canvas, "SaveFileLoadUI");
            var panel = (SaveFileSlotPanel)Get(controller, "_saveFileSlotPanel");
            // The slot panel moves under the visual root, which is then deactivated, so the list
            // starts closed with its panel inside it.
            panel.transform.SetParent(((GameObject)Get(controller, "_visual")).transform, false);
            Rows.Set(panel, "_autoSaveSlotPrefab", Slot("AutoSaveSlot"));
            Rows.Set(panel, "_manualSaveSlotPrefab", Slot("ManualSaveSlot"));
            Rows.Set(panel, "_showMoreButtonPrefab", showMore);
            Rows.Set(panel, "_unitLoadCount", 5);
            Rows.Set(Get(controller, "_saveSlotDataLoader"), "_initialCount", 5);
            ((GameObject)Get(controller, "_visual")).SetActive(false);
            return controller;
        }

        /// <summary>Runs <paramref name="close"/> when the player presses Cancel on the UI map.</summary>
        static void Cancel(Action close) =>
            Manager.Get<GameInputManager>().GetComponent<PlayerInput>().actions.FindAction("UI/Cancel").performed += _ => close();

        /// <summary>The scenes the title's menu loads: stand-ins holding what their scripts need for the title's jobs.</summary>
        static void RegisterStandInScenes()
        {
            // These scenes are registered by name only.
            foreach (var name in new[] { "Loading", "Storyline", "Tutorial", "Train0", "Train0_Background", "Cinematic_Train" }) SceneManager.RegisterScene(name);
            // The Credits scene opens its page at once. When the page finishes closing, the caller
            // loads the title again through its path, and Cancel closes the page while it still
            // exists.
            SceneManager.RegisterSceneBuilder("Credits", scene =>
            {
                var page = Add<CreditsPageUIView>(null, "CreditsPage");
                Add<TextMeshProUGUI>(page.transform, "Credits").text = "Credits";
                var caller = new GameObject("LoadTitleSceneCaller").AddComponent<LoadTitleSceneCaller>();
                var titleScene = new SceneReference();
                Rows.Set(titleScene, "_scenePath", "Assets/Scenes/" + Name + ".unity");
                Rows.Set(caller, "_titleScene", titleScene);
                page.OnCloseCompletedEvent += _ => caller.Execute();
                page.Open();
                Cancel(() => { if (page) page.Close(); });
            });
        }
    }
}
