// Scene building in code: UI objects and prefabs, with the view pieces a scene or prefab file would hold (serialized values: Rows.Set).
using System;
using System.Linq;
using System.Reflection;
using UnityEngine;

namespace TalviNex.Player
{
    public static class Setup
    {
        const BindingFlags Fields = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;

        /// <summary>Reads a serialized field anywhere in the target's class chain.</summary>
        public static object Get(object target, string field)
        {
            for (var t = target.GetType(); t != null; t = t.BaseType)
                if (t.GetField(field, Fields) is FieldInfo f) return f.GetValue(target);
            throw new MissingFieldException(target.GetType().Name, field);
        }

        /// <summary>A UI object under <paramref name="parent"/> with the given components, their empty references filled.</summary>
        public static GameObject Obj(string name, Transform parent, params Type[] components)
        {
            var go = new GameObject(name, typeof(RectTransform));
            if (parent != null) go.transform.SetParent(parent, false);
            foreach (var t in components) Fill(go.AddComponent(t), 2);
            return go;
        }

        public static T Add<T>(Transform parent, string name = null) where T : Component =>
            Obj(name ?? typeof(T).Name, parent, typeof(T)).GetComponent<T>();

        /// <summary>A prefab (an inactive asset object) registered in Resources under <paramref name="path"/>.</summary>
        public static GameObject Prefab(string path, Action<GameObject> build)
        {
            GameObject go = null;
            PlayerLoopRunner.Build(() => { go = new GameObject(path.Split('/').Last(), typeof(RectTransform)); build(go); PlayerLoopRunner.MakeAsset(go); });
            Resources.Unregister(path);
            Resources.Register(path, go);
            return go;
        }

        /// <summary>The notification hub the scene holds (its channels made for it), unless one is there already.</summary>
        public static void Notifications()
        {
            if (UnityEngine.Object.FindObjectOfType<TalviNex.NotificationCenter>()) return;
            UnityEngine.Object.Instantiate(Resources.Load("Notification") ?? NotificationPrefab());
        }

        /// <summary>The notification hub's prefab as Resources holds it: its channels, the system and side channels showing a line prefab (the side ones move it).</summary>
        public static GameObject NotificationPrefab()
        {
            var line = Prefab("UI/NotificationSingleLine", go =>
            {
                Fill(go.AddComponent<TalviNex.NotificationSingleLineUI>(), 1);
                Rows.Set(go.AddComponent<TalviNex.TweenableUIElement>(), "_rectTransform", go.GetComponent<RectTransform>());
            }).GetComponent<TalviNex.NotificationSingleLineUI>();
            // The item channels' line prefab.
            var acquireLine = Prefab("Notification/AcquireLine", go => { Fill(go.AddComponent<TalviNex.AcquireSingleLineUI>(), 2); Fill(go.AddComponent<TalviNex.TweenableUIElement>(), 1); }).GetComponent<TalviNex.AcquireSingleLineUI>();
            return Prefab("Notification", go =>
            {
                foreach (var presenter in Fill(go.AddComponent<TalviNex.NotificationCenter>(), 2).GetComponentsInChildren<MonoBehaviour>(true))
                    foreach (var field in new[] { "_prefab", "_viewerPrefab" })
                        for (var t = presenter.GetType(); t != null; t = t.BaseType)
                            if (t.GetField(field, Fields)?.FieldType == typeof(TalviNex.NotificationSingleLineUI)) Rows.Set(presenter, field, line);
                foreach (var presenter in go.GetComponentsInChildren<TalviNex.AcquireNotificationPresenter>(true)) Rows.Set(presenter, "_prefab", acquireLine);
            });
        }

        /// <summary>The player as the game's prefab holds her: tagged Player, the object parent of what she carries, and the
        /// broomstick whose effector receives her teleports; <paramref name="components"/> added.</summary>
        public static GameObject Player(string name = "Ellie", params Type[] components)
        {
            var player = new GameObject(name) { tag = "Player" };
            player.SetActive(false);
            foreach (var type in components.Prepend(typeof(ObjectParent))) if (!player.GetComponent(type)) player.AddComponent(type);
            Obj("Broomstick", player.transform, typeof(BroomstickEffector));
            player.SetActive(true);
            return player;
        }

        static Type ViewOf(Type viewModel)
        {
            for (var t = viewModel; t != null; t = t.BaseType)
                if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(TalviNex.UI.Core.UVMP.UIViewModel<>)) return t.GetGenericArguments()[0];
            return null;
        }

        static Type ItemModelOf(Type viewModel)
        {
            for (var t = viewModel; t != null; t = t.BaseType)
                if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(TalviNex.UI.Core.UVMP.Components.ListContainerUIViewModel<,>)) return t.GetGenericArguments()[1];
            return null;
        }

        /// <summary>Fills each empty serialized reference to a UI component or object with a child made for it (the view
        /// pieces a prefab would hold); prefabs and templates are left to the caller.</summary>
        public static Component Fill(Component c, int depth)
        {
            // A category bar's prefab holds its layout group on the same object (the view finds it there when it enables).
            if (c is TalviNex.UI.Core.UVMP.Components.CategoryUIView && !c.GetComponent<UnityEngine.UI.LayoutGroup>()) c.gameObject.AddComponent<UnityEngine.UI.HorizontalLayoutGroup>();
            // The components the class requires (added with it, unwired) are filled as the prefab holds them.
            var required = c.GetType().GetCustomAttributes<RequireComponent>(true).SelectMany(r => new[] { r.m_Type0, r.m_Type1, r.m_Type2 })
                .Where(r => r != null && (r.Namespace ?? "").StartsWith("TalviNex")).ToArray();
            foreach (var r in required) if (c.GetComponent(r) is Component rc && rc != c) Fill(rc, depth - 1);
            for (var t = c.GetType(); t != null && t != typeof(MonoBehaviour) && t != typeof(Component); t = t.BaseType)
                foreach (var f in t.GetFields(Fields))
                {
                    if (f.IsStatic || f.IsNotSerialized || !(f.IsPublic || f.IsDefined(typeof(SerializeField)))) continue;
                    var ft = f.FieldType == typeof(TMPro.TMP_Text) ? typeof(TMPro.TextMeshProUGUI) : f.FieldType;
                    if (f.GetValue(c) is UnityEngine.Object o && o != null) continue;
                    // A view the class requires on its object, or a view model's view already on its object or under it
                    // (UIViewModel's own lookup), is that one.
                    var own = required.Any(ft.IsAssignableFrom) ? c.GetComponent(ft)
                        : f.Name == "<_view>k__BackingField" ? c.GetComponentInChildren(ft, true) : null;
                    if (own) { f.SetValue(c, own); continue; }
                    // A layout group the view names sits on the view's own object.
                    if (ft == typeof(UnityEngine.UI.LayoutGroup)) { f.SetValue(c, c.GetComponent<UnityEngine.UI.LayoutGroup>() ?? c.gameObject.AddComponent<UnityEngine.UI.HorizontalLayoutGroup>()); continue; }
                    if (f.Name.IndexOf("prefab", StringComparison.OrdinalIgnoreCase) >= 0 || f.Name.IndexOf("template", StringComparison.OrdinalIgnoreCase) >= 0) continue;
                    if (ft == typeof(GameObject)) { f.SetValue(c, Obj(f.Name.TrimStart('_'), c.transform)); continue; }
                    if (!typeof(Component).IsAssignableFrom(ft) || ft.IsAbstract || ft.IsGenericTypeDefinition || typeof(GameplayIngredients.Manager).IsAssignableFrom(ft)) continue;
                    if (depth <= 0 && (ft.Namespace ?? "").StartsWith("TalviNex")) continue;
                    var child = new GameObject(f.Name.TrimStart('_'), typeof(RectTransform));
                    child.SetActive(false);
                    child.transform.SetParent(c.transform, false);
                    // A view model's prefab holds its view on its own object, before it.
                    var viewType = ViewOf(ft);
                    if (viewType != null && !viewType.IsAbstract) Fill(child.AddComponent(viewType), depth - 1);
                    // A list container's view holds its item template: an object with the container's item view model.
                    if (child.GetComponent<TalviNex.UI.Core.UVMP.Components.ListContainerUIView>() is var container && container
                        && ItemModelOf(ft) is Type itemModel && !itemModel.IsAbstract)
                    {
                        var template = new GameObject(itemModel.Name, typeof(RectTransform));
                        PlayerLoopRunner.Build(() => { Fill(template.AddComponent(itemModel), depth - 1); PlayerLoopRunner.MakeAsset(template); });
                        typeof(TalviNex.UI.Core.UVMP.Components.ListContainerUIView).GetField("_listContainerItemTemplate", Fields).SetValue(container, template);
                    }
                    var added = child.GetComponent(ft) ?? child.AddComponent(ft);
                    if ((ft.Namespace ?? "").StartsWith("TalviNex")) Fill(added, depth - 1);
                    child.SetActive(true);
                    if (added is UnityEngine.Localization.Components.LocalizeStringEvent localized)
                        localized.OnUpdateString.AddPersistentListener(child.AddComponent<TMPro.TextMeshProUGUI>(), "text");
                    f.SetValue(c, added);
                }
            return c;
        }
    }
}
