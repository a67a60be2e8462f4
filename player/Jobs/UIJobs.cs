// Shared setup of the UI jobs: components added with their serialized fields set (before the object is
// activated, as a scene loads them), child objects, and the input maps the pages switch between.
using UnityEngine;
using UnityEngine.InputSystem;

namespace TalviNex.Player
{
    public static class UIJobs
    {
        public static T Add<T>(GameObject go, params object[] fields) where T : Component
        {
            var c = go.AddComponent<T>();
            for (int i = 0; i < fields.Length; i += 2) Rows.Set(c, (string)fields[i], fields[i + 1]);
            return c;
        }

        public static GameObject Child(GameObject parent, string name)
        {
            var go = new GameObject(name);
            go.transform.SetParent(parent.transform, false);
            return go;
        }

        /// <summary>The default UI root as the game's scene holds it (its notebook page among its pages), unless one is there.</summary>
        public static void DefaultUI()
        {
            if (UIManager.GetRootUI("DefaultUI", false) != null) return;
            var note = Setup.Prefab("UI/NotePage", go =>
            {
                Setup.Fill(go.AddComponent<TalviNex.UI.Note.Views.NotePageUIView>(), 1);
                go.AddComponent<TalviNex.UI.Note.ViewModels.NotePageUIViewModel>();
            });
            // The save's progress panel, which a session save opens on the main UI.
            var saving = Setup.Prefab("UI/SaveProgress", go =>
            {
                var ui = Add<SaveProgressUI>(go, "_canvasGroup", go.AddComponent<CanvasGroup>(), "_iconAnimator", go.AddComponent<Animator>(),
                    "_text", Child(go, "Text").AddComponent<TMPro.TextMeshProUGUI>());
                Add<SaveProgressUIController>(go, "_saveProgressUI", ui);
            });
            var root = new GameObject("DefaultUI");
            root.SetActive(false);
            Add<RootUI>(root, "_id", "DefaultUI", "_uiTemplates", new[] { Rows.Make(Rows.Nested(typeof(RootUI), "UITemplate"), "Id", "Note", "Prefab", note),
                Rows.Make(Rows.Nested(typeof(RootUI), "UITemplate"), "Id", "SaveProgress", "Prefab", saving) });
            root.SetActive(true);
        }

        /// <summary>Gives the game's input manager an action asset with these (empty) maps and starts on the first.</summary>
        public static void InputMaps(params string[] maps)
        {
            var asset = ScriptableObject.CreateInstance<InputActionAsset>();
            foreach (var map in maps) asset.AddActionMap(map);
            GameInputManager.PlayerInput.actions = asset;
            GameInputManager.SwitchCurrentActionMapWithBinding(maps[0], false);
        }
    }
}
