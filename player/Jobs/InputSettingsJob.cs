// Rebind keyboard keys on the input settings page. Opening the page on the keyboard lists the key binding
// groups and the entries of the first; submitting an entry listens for a key, and the key pressed becomes the draft for
// that entry (a key outside the allowed controls cancels the listening); the cancel key then asks to save, and saving
// applies the draft and closes the page.
using System.IO;
using System.Linq;
using TalviNex.Core.ContentDatabase;
using TalviNex.UI.Core.UVMP.Components;
using TalviNex.UI.Core.UVMP.Components.Context;
using TalviNex.UI.Core.UVMP.Components.FancyScrollView;
using TalviNex.UI.InputSettings.ViewModels;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.InputSystem;

namespace TalviNex.Player
{
    public static class InputSettingsJob
    {
        /// <summary>The key settings page: its hide lasts while a popup over it is open, and its object is deactivated once it
        /// has closed (the base page leaves that to the page's owner). The save popup closes the page in its button's callback,
        /// as its own hide starts, and gives back the selection it found (a row of the page) when that hide ends; the page's
        /// close, which hands the selection back to what opened it, ends after that.</summary>
        public class KeySettingsPage : PageUIView
        {
            protected override System.Collections.IEnumerator OnHideTransition()
            {
                yield return new WaitWhile(() => FindObjectsOfType<PopupBase>().Any(popup => popup.IsOpened));
            }

            protected override void Awake() => OnCloseCompletedEvent += _ => gameObject.SetActive(false);
        }

        public static PageUIView Page;
        public static KeyBindingGroupListUIViewModel Groups;
        public static KeyBindingListUIViewModel Keys;

        static T List<T>(GameObject parent, string name, string cell, System.Type cellModel) where T : Component
        {
            var go = Player.Setup.Obj(name, parent.transform);
            var view = go.AddComponent<FancyScrollUIView>();
            go.AddComponent<ContextableUIView>();
            Rows.Set(view, "_itemPrefab", Player.Setup.Prefab(cell, c =>
            {
                ((RectTransform)c.transform).sizeDelta = new Vector2(200, 20);
                var item = (FancyScrollItemUIView)Player.Setup.Fill(c.AddComponent<FancyScrollItemUIView>(), 2);
                var model = c.AddComponent(cellModel);
                Rows.Set(model, "<_view>k__BackingField", item);
                Player.Setup.Fill(model, 2);
                // The cell's styles: every colour opaque white (the prefab's own colours are art).
                foreach (var f in cellModel.GetFields(System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).Where(f => f.FieldType.Name == "ItemStyle"))
                {
                    var style = System.Activator.CreateInstance(f.FieldType, true);
                    foreach (var colour in f.FieldType.GetFields(System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic)) colour.SetValue(style, Color.white);
                    f.SetValue(model, style);
                }
            }).GetComponent<FancyScrollItemUIView>());
            Player.Setup.Fill(view, 2);
            // Room for a few cells: the list is its own viewport and holds them.
            ((RectTransform)go.transform).sizeDelta = new Vector2(200, 100);
            Rows.Set(view, "cellContainer", go.transform);
            Rows.Set(go.GetComponent<FancyScrollView.Scroller>() ?? go.AddComponent<FancyScrollView.Scroller>(), "viewport", go.transform);
            return (T)(Component)UIJobs.Add<T>(go, "<_view>k__BackingField", view);
        }

        public static void Setup()
        {
            TitleScene.Start();
            // The settings page in a scene of its own, away from the title's sequence (its key bindings stay loaded).
            UnityEngine.SceneManagement.SceneManager.RegisterSceneBuilder("Settings", _ => { });
            UnityEngine.SceneManagement.SceneManager.LoadScene("Settings");
            PlayerLoopRunner.RunFrames(2);
            InputSettingsSetter.SetInputPreset(0);
            Build(null);
            PlayerLoopRunner.RunFrames(2);
        }

        /// <summary>The game's key settings page under <paramref name="parent"/>, closed: its title, the key binding groups and the keys
        /// of the chosen group in scroll lists inside the page's input context (selecting a list activates it: the cancel key).</summary>
        public static PageUIView Build(Transform parent)
        {
            var root = Player.Setup.Obj("InputSettings", parent);
            root.SetActive(false);
            Page = root.AddComponent<KeySettingsPage>();
            Player.Setup.Add<TMPro.TextMeshProUGUI>(root.transform, "Title").text = "Input Settings";
            var context = Player.Setup.Add<PassiveInputContextUIView>(root.transform, "Context");
            var keyboard = Player.Setup.Obj("Keyboard", context.transform);
            Groups = List<KeyBindingGroupListUIViewModel>(keyboard, "Groups", "KeyBindingGroupCell", typeof(KeyBindingGroupListItemUIViewModel));
            Keys = List<KeyBindingListUIViewModel>(keyboard, "Keys", "KeyBindingCell", typeof(KeyBindingListItemUIViewModel));
            var cancel = InputActionReference.Create(GameplayIngredients.Manager.Get<GameInputManager>().GetComponent<PlayerInput>().actions.FindAction("UI/Cancel"));
            var model = UIJobs.Add<InputSettingsPageUIViewModel>(root, "<_view>k__BackingField", Page, "_keyBindingGroupListUIViewModel", Groups, "_keyboardContainer", keyboard,
                "_keyBindingGroupPassiveInputContextView", context, "_cancelInputActionReference", cancel,
                "_saveConfirmContentText", new UnityEngine.Localization.LocalizedString(TitleScene.Table, "SaveKeys"),
                "_saveNotAllowedContentText", new UnityEngine.Localization.LocalizedString(TitleScene.Table, "KeysNotSaved"));
            Player.Setup.Fill(model, 2);
            Rows.Set(Groups, "_keyBindingListViewModel", Keys);
            Rows.Set(Groups, "_inputSettingsPageViewModel", model);
            Rows.Set(Groups, "_keyBindingPassiveInputContextView", context);
            Rows.Set(Groups, "_cancelInputActionReference", cancel);
            Player.Setup.Fill(Groups, 2);
            Rows.Set(Keys, "_inputSettingsPageViewModel", model);
            Player.Setup.Fill(Keys, 2);
            return Page;
        }

        static string Binding(string id) => GameInputManager.PlayerInput.actions.FindAction(id).bindings[0].effectivePath;

        public static int Run(string[] args, TextReader input, TextWriter output)
        {
            Setup();
            Page.Open();
            PlayerLoopRunner.RunSeconds(1);
            output.WriteLine($"opened: map {GameInputManager.PlayerInput.currentActionMap?.name}, {Groups.ItemCount} group(s), {Keys.ItemCount} entries, selected {EventSystem.current.currentSelectedGameObject?.name}");
            ExecuteEvents.Execute(Keys.GetComponent<FancyScrollUIView>().gameObject, new BaseEventData(EventSystem.current), ExecuteEvents.submitHandler);
            PlayerLoopRunner.RunFrames(2);
            InputSystem.QueueKey("q");
            PlayerLoopRunner.RunFrames(10);
            output.WriteLine($"rebind UI/Submit to q: draft {InputSettingsSetter.HasUnsavedChanges}, waiting for a key {InputSettingsSetter.HasPendingRebind}, UI/Submit on {Binding("UI/Submit")}");
            InputSystem.QueueKey("escape");
            PlayerLoopRunner.RunSeconds(2);
            var popup = Object.FindObjectOfType<TwoButtonPopup>();
            output.WriteLine($"cancel key: save popup {(popup != null)}, page open {Page.IsOpened}");
            if (popup != null) ExecuteEvents.Execute(popup.transform.Find("Left").gameObject, new BaseEventData(EventSystem.current), ExecuteEvents.submitHandler);
            PlayerLoopRunner.RunSeconds(2);
            output.WriteLine($"save: page open {Page.IsOpened}, draft {InputSettingsSetter.HasUnsavedChanges}, UI/Submit on {Binding("UI/Submit")}, map {GameInputManager.PlayerInput.currentActionMap?.name}");
            // Back to the first preset's keys for whatever runs next.
            InputSettingsSetter.SetInputPreset(0);
            InputSettingsSetter.ApplyOverrides(true);
            return 0;
        }
    }
}
