// Job 11 (119): rebind keyboard keys on the input settings page. Opening the page on the keyboard lists the key binding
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
        public static PageUIView Page;
        public static KeyBindingGroupListUIViewModel Groups;
        public static KeyBindingListUIViewModel Keys;

        static T List<T>(GameObject parent, string name, string cell, System.Type cellModel) where T : Component
        {
            var go = Player.Setup.Obj(name, parent.transform);
            var view = go.AddComponent<FancyScrollUIView>();
            Rows.Set(view, "_itemPrefab", Player.Setup.Prefab(cell, c =>
            {
                var item = (FancyScrollItemUIView)Player.Setup.Fill(c.AddComponent<FancyScrollItemUIView>(), 2);
                var model = c.AddComponent(cellModel);
                Rows.Set(model, "<_view>k__BackingField", item);
                Player.Setup.Fill(model, 2);
            }).GetComponent<FancyScrollItemUIView>());
            Player.Setup.Fill(view, 2);
            return (T)(Component)UIJobs.Add<T>(go, "<_view>k__BackingField", view);
        }

        public static void Setup()
        {
            // The two-button popup that asks to save (its default prefab is loaded at boot).
            Player.Setup.Prefab("PopupCanvas/PopupCanvas", go => go.AddComponent<ViewportBorder>());
            Player.Setup.Prefab("DefaultPopupPrefabs/TwoButtonPopup", go =>
            {
                var save = UIJobs.Child(go, "Left").AddComponent<SelectableUiElement>();
                var discard = UIJobs.Child(go, "Right").AddComponent<SelectableUiElement>();
                var animator = go.AddComponent<Animator>();
                animator.runtimeAnimatorController = new RuntimeAnimatorController();
                Player.Setup.Fill(UIJobs.Add<TwoButtonPopup>(go, "_id", "TwoButtonPopup", "_windowAnimator", animator, "_firstSelection", save, "_leftButton", save, "_rightButton", discard), 1);
            });
            TitleScene.Start();
            // The settings page in a scene of its own, away from the title's sequence (its key bindings stay loaded).
            UnityEngine.SceneManagement.SceneManager.RegisterSceneBuilder("Settings", _ => { });
            UnityEngine.SceneManagement.SceneManager.LoadScene("Settings");
            PlayerLoopRunner.RunFrames(2);
            InputSettingsSetter.SetInputPreset(0);
            Rows.Set(KeyBindingTableAsset.Table, "_allowedControls", new[] { "<Keyboard>/*" });
            // The actions' bindings belong to the keyboard scheme's group, as in the game's action asset.
            foreach (var id in new[] { "UI/Submit", "UI/Cancel" })
            {
                var bindings = (System.Collections.Generic.List<InputBinding>)Player.Setup.Get(GameInputManager.PlayerInput.actions.FindAction(id), "m_Bindings");
                for (int i = 0; i < bindings.Count; i++) { var b = bindings[i]; b.groups = "Keyboard"; bindings[i] = b; }
            }
            var root = Player.Setup.Obj("InputSettings", null);
            root.SetActive(false);
            Page = root.AddComponent<PageUIView>();
            var keyboard = Player.Setup.Obj("Keyboard", root.transform);
            Groups = List<KeyBindingGroupListUIViewModel>(keyboard, "Groups", "KeyBindingGroupCell", typeof(KeyBindingGroupListItemUIViewModel));
            Keys = List<KeyBindingListUIViewModel>(keyboard, "Keys", "KeyBindingCell", typeof(KeyBindingListItemUIViewModel));
            var context = Player.Setup.Add<PassiveInputContextUIView>(root.transform, "Context");
            var cancel = InputActionReference.Create(GameInputManager.PlayerInput.actions.FindAction("UI/Cancel"));
            var model = UIJobs.Add<InputSettingsPageUIViewModel>(root, "<_view>k__BackingField", Page, "_keyBindingGroupListUIViewModel", Groups, "_keyboardContainer", keyboard,
                "_keyBindingGroupPassiveInputContextView", context, "_cancelInputActionReference", cancel);
            Player.Setup.Fill(model, 2);
            Rows.Set(Groups, "_keyBindingListViewModel", Keys);
            Rows.Set(Groups, "_inputSettingsPageViewModel", model);
            Rows.Set(Groups, "_keyBindingPassiveInputContextView", context);
            Rows.Set(Groups, "_cancelInputActionReference", cancel);
            Player.Setup.Fill(Groups, 2);
            Rows.Set(Keys, "_inputSettingsPageViewModel", model);
            Player.Setup.Fill(Keys, 2);
            root.SetActive(true);
            PlayerLoopRunner.RunFrames(2);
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
            Page.GetComponentInChildren<PassiveInputContextUIView>().Activate();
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
