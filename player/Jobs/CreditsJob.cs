// Roll the credits page (header, a role with its names), close it with its fade, then return to the title scene.
using System.IO;
using TalviNex.UI.Core.UVMP.Components;
using TalviNex.UI.Credits;
using TalviNex.UI.Credits.ViewModels;
using TalviNex.UI.Credits.Views;
using TMPro;
using UnityEngine;
using UnityEngine.InputSystem;
using UnityEngine.SceneManagement;

namespace TalviNex.Player
{
    /// <summary>
    /// Build fills these fields when the "Credits" scene starts, and Run drives them.
    /// </summary>
    public static class CreditsJob
    {
        public static CreditsPageUIView Page;
        public static HeaderCreditRowUIViewModel Header;
        public static NameCreditColumnUIViewModel Names;
        public static LoadTitleSceneCaller Caller;

        public static void Setup()
        {
            // Loading the title scene builds a "TitleRoot" object. The caller's scene path is made
            // from the same TitleScene.Name.
            SceneManager.RegisterSceneBuilder(TitleScene.Name, _ => new GameObject("TitleRoot"));
            Boot.Start("Credits", Build);
            UIJobs.InputMaps("Gameplay", "UI");
        }

        static void Build(Scene scene)
        {
            var root = new GameObject("CreditsPage");
            // The root stays inactive here. Run's Page.Open is what shows it, and after Close Run
            // prints activeSelf again.
            root.SetActive(false);
            var group = root.AddComponent<CanvasGroup>();
            // The page fades its canvas group out over 0.5 s on close. Run waits a full second
            // after Close before reading the alpha.
            Page = UIJobs.Add<CreditsPageUIView>(root, "_canvasGroupView", group, "_fadeOutDuration", 0.5f);

            var header = UIJobs.Child(root, "Header");
            Header = UIJobs.Add<HeaderCreditRowUIViewModel>(header, "_labelView", header.AddComponent<TextMeshProUGUI>());

            var column = UIJobs.Child(root, "Column");
            var templates = UIJobs.Child(root, "Templates");
            // The inactive "Templates" object keeps the name row hidden. That row serves as the
            // list container's item template.
            templates.SetActive(false);
            var nameTemplate = UIJobs.Child(templates, "Name");
            UIJobs.Add<NameCreditItemUIViewModel>(nameTemplate, "_nameLabelView", nameTemplate.AddComponent<TextMeshProUGUI>());
            var list = UIJobs.Child(column, "Names");
            UIJobs.Add<ListContainerUIView>(list, "_listContainerItemTemplate", nameTemplate);
            var role = UIJobs.Child(column, "Role").AddComponent<TextMeshProUGUI>();
            // The names list and its role label sit side by side under "Column", and the column
            // model reaches both through this container.
            var container = UIJobs.Add<NameCreditColumnListContainerUIViewModel>(list, "_roleLabelView", role);
            Names = UIJobs.Add<NameCreditColumnUIViewModel>(column, "_columnListContainerViewModel", container);

            Caller = UIJobs.Add<LoadTitleSceneCaller>(new GameObject("LoadTitle"), "_titleScene",
                Rows.Make<SceneReference>("_scenePath", $"Assets/Scenes/{TitleScene.Name}.unity"));
        }

        public static int Run(string[] args, TextReader input, TextWriter output)
        {
            Setup();
            Page.Open();
            // Header level 2 is set after the text. Run prints the font size the header reports
            // for it.
            Header.Text = "Credits";
            Header.Level = 2;
            // One role with two names. Run prints the screen texts after 1.5 seconds.
            var model = new CreditNamesModel { RoleName = "Programming" };
            model.AddName("Ada");
            model.AddName("Linus");
            Names.SetContent(model);
            PlayerLoopRunner.RunSeconds(1.5f);
            var group = Page.GetComponent<CanvasGroup>();
            output.WriteLine($"opened: {Page.IsOpened}, alpha {group.alpha}, map {GameInputManager.PlayerInput.currentActionMap?.name}, header size {Header.FontSize}");
            output.WriteLine($"rows: {string.Join(" | ", Program.ScreenTexts())}");
            Page.Close();
            PlayerLoopRunner.RunSeconds(1f);
            output.WriteLine($"closed: active {Page.gameObject.activeSelf}, alpha {group.alpha}, map {GameInputManager.PlayerInput.currentActionMap?.name}");
            // Loads the title scene through the scene reference. Half a second later Run prints
            // the active scene's name.
            Caller.Execute();
            PlayerLoopRunner.RunSeconds(0.5f);
            output.WriteLine($"scene: {SceneManager.GetActiveScene().name}");
            return 0;
        }
    }
}
