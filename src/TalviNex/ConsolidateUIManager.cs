using System;
using System.Collections.Generic;
using System.Linq;

namespace TalviNex
{
    /// <summary>
    /// The consolidated info screen's pages (encyclopedia, journal, notebook) by ID. Each registers itself;
    /// CurrentUI names the one the screen shows, and the HUB asks whether a page is unlocked and has news.
    /// </summary>
    public static class ConsolidateUIManager
    {
        public enum ConsolidateUIID
        {
            Encyclopedia,
            Quest,
            Note,
        }

        private static readonly Dictionary<string, IConsolidateUIController> _controllers = new Dictionary<string, IConsolidateUIController>();
        private static string _currentUI;

        public static event Action<string> OnCurrentUIChanged;

        public static string CurrentUI
        {
            get => _currentUI;
            set
            {
                _currentUI = value;
                OnCurrentUIChanged?.Invoke(value);
            }
        }

        public static void Register(string id, IConsolidateUIController controller)
        {
            if (!string.IsNullOrEmpty(id) && controller != null)
                _controllers[id] = controller;
        }

        public static void Unregister(string id, IConsolidateUIController controller)
        {
            if (id != null && _controllers.TryGetValue(id, out var registered) && registered == controller)
                _controllers.Remove(id);
        }

        /// <summary>
        /// The page registered under the ID, or null.
        /// </summary>
        public static IConsolidateUIController GetIConsolidateUIController(string id) =>
            id != null && _controllers.TryGetValue(id, out var controller) ? controller : null;

        public static bool IsAnyContentDirty() => _controllers.Values.Any(x => x.IsUnlocked && x.IsDirty);

        [UnityEngine.RuntimeInitializeOnLoadMethod(UnityEngine.RuntimeInitializeLoadType.SubsystemRegistration)]
        private static void Initialize()
        {
            _controllers.Clear();
            _currentUI = null;
        }
    }

    /// <summary>
    /// A page of the consolidated info screen: whether it can be opened and whether it has something new.
    /// </summary>
    public interface IConsolidateUIController
    {
        bool IsUnlocked { get; }
        bool IsDirty { get; }
    }
}
