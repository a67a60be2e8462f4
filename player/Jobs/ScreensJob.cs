// Open and close UI screens. A RootUI registers with UIManager and instantiates its templates; the save hook
// opens "DefaultUI/SaveProgress" around a session save; panels push and pop the navigation stack, which moves the
// EventSystem's selection.
using System.IO;
using GameplayIngredients;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

namespace TalviNex.Player
{
    /// <summary>
    /// Setup resets the pause state and builds the village through Build. Run then works on the
    /// save screen and on the two panels that Build leaves in Menu and Options.
    /// </summary>
    public static class ScreensJob
    {
        public static UIPanel Menu, Options;

        public static void Setup()
        {
            // Reset before Boot so a pause left from an earlier run does not show up in the
            // input-paused readings.
            PauseController.Reset();
            Boot.Start("Village", Build);
            UIJobs.InputMaps("Gameplay", "UI");
        }

        static void Build(Scene scene)
        {
            var saveProgress = TalviNex.Player.Setup.Prefab("UI/SaveProgress", go =>
            {
                var text = UIJobs.Child(go, "Text").AddComponent<TextMeshProUGUI>();
                text.text = "Saving...";
                var ui = UIJobs.Add<SaveProgressUI>(go, "_canvasGroup", go.AddComponent<CanvasGroup>(), "_iconAnimator", go.AddComponent<Animator>(), "_text", text);
                UIJobs.Add<SaveProgressUIController>(go, "_saveProgressUI", ui);
            });
            var root = new GameObject("DefaultUI");
            // The root is kept inactive while RootUI is added and filled, so RootUI's Awake and
            // OnEnable run only after its id and templates are set.
            root.SetActive(false);
            // The template Id SaveProgress, under the root id DefaultUI, forms the address
            // "DefaultUI/SaveProgress" that Run parses.
            var template = Rows.Make(Rows.Nested(typeof(RootUI), "UITemplate"), "Id", "SaveProgress", "Prefab", saveProgress);
            UIJobs.Add<RootUI>(root, "_id", "DefaultUI", "_uiTemplates", new[] { template });
            root.SetActive(true);

            Menu = Panel(new GameObject("Menu"), "Menu", "Play");
            // Options is created as a child of Menu's object, so Menu's active state also decides
            // whether Options can be visible.
            Options = Panel(UIJobs.Child(Menu.gameObject, "Options"), "Options", "Back");
        }

        static UIPanel Panel(GameObject go, string id, string button)
        {
            // The named child gets a Button, which is set as the panel's _firstSelection. Run
            // prints the selection after every open and close.
            var first = UIJobs.Child(go, button).AddComponent<Button>();
            return UIJobs.Add<UIPanel>(go, "_id", id, "_firstSelection", first);
        }

        /// <summary>
        /// The name of the EventSystem's selected object, or "none" when nothing is selected.
        /// </summary>
        static string Selected => EventSystem.current.currentSelectedGameObject?.name ?? "none";

        public static int Run(string[] args, TextReader input, TextWriter output)
        {
            Setup();
            var (root, id) = UIManager.ParseUIAddress("DefaultUI/SaveProgress");
            output.WriteLine($"ParseUIAddress: {root.ID} {id}; opened: {UIManager.IsAnyUIOpened(out _)}");
            CurrentGameSessionSaver.OnBeforeSaveSession();
            output.WriteLine($"save begins: DefaultUI has an opened UI {!root.NoActivatedUI}, input paused {PauseController.IsInputPaused}");
            // The alpha is read 0.6 s into the save and again 2 s after it ends, giving any fade
            // time to run.
            PlayerLoopRunner.RunSeconds(0.6f);
            var group = Object.FindObjectOfType<SaveProgressUI>().GetComponent<CanvasGroup>();
            output.WriteLine($"saving: alpha {group.alpha}, texts {string.Join(" ", Program.ScreenTexts())}");
            CurrentGameSessionSaver.OnAfterSaveSession();
            PlayerLoopRunner.RunSeconds(2f);
            output.WriteLine($"save ends: alpha {group.alpha}, input paused {PauseController.IsInputPaused}");

            // Initialize is called, here with null, before the menu is first opened.
            Menu.Initialize(null);
            Menu.Open();
            output.WriteLine($"menu opened: selected {Selected}");
            Options.Open();
            output.WriteLine($"options opened: selected {Selected}, menu active {Menu.gameObject.activeSelf}");
            Options.Close();
            output.WriteLine($"options closed: selected {Selected}, options active {Options.gameObject.activeSelf}");
            Menu.Close();
            output.WriteLine($"menu closed: selected {Selected}");
            return 0;
        }
    }
}
