// Pick a save file from the list and load it. Opening the list switches input to the UI map and makes one
// slot per save file, labelled with its file name, the first selected; moving down selects the next; submitting a slot
// closes the list (its cancel event) and loads that file; cancelling closes the list and gives input back.
using System.IO;
using System.Linq;
using GameplayIngredients;
using TalviNex.Save.Utility;
using TalviNex.Time;
using TalviNex.UI;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace TalviNex.Player
{
    public static class SaveListJob
    {
        /// <summary>
        /// Set by Setup, and Run relies on it.
        /// </summary>
        public static XboxSaveFileListUI List;

        /// <summary>
        /// Saves one session per given time and returns the paths in the same order. After that it
        /// builds the slot prefab and the list.
        /// </summary>
        public static string[] Setup(params GameDateTime[] savedTimes)
        {
            TitleScene.Assets();
            Boot.Start(null, null);
            UIJobs.InputMaps("Gameplay", "UI");
            // ToArray forces the lazy Select, so each save happens here, in order, right after its
            // clock is set.
            var paths = savedTimes.Select(time =>
            {
                TimeManager.SetCurrentTime(time);
                return SaveJob.SaveSession();
            }).ToArray();
            var slot = TalviNex.Player.Setup.Prefab("SaveSlot", go =>
            {
                var selectable = go.AddComponent<SelectableUiElement>();
                var view = UIJobs.Add<XboxSaveFileSlot>(go, "_label", UIJobs.Child(go, "Label").AddComponent<TextMeshProUGUI>(), "_selectable", selectable, "_image", go.AddComponent<Image>());
                // The listeners are persistent, so they are stored on the prefab and carried into
                // every slot the list instantiates from it.
                selectable.SubmitEvent.AddPersistentListener(view, nameof(XboxSaveFileSlot.LoadSaveFile));
                selectable.SelectEvent.AddPersistentListener(view, nameof(XboxSaveFileSlot.OnSelect));
            });
            var list = new GameObject("SaveList", typeof(RectTransform));
            // Kept inactive until all of XboxSaveFileListUI's fields are assigned, so it only
            // wakes up fully wired.
            list.SetActive(false);
            var content = UIJobs.Child(list, "Content");
            var scroll = list.AddComponent<ScrollRect>();
            scroll.content = content.AddComponent<RectTransform>();
            List = UIJobs.Add<XboxSaveFileListUI>(list, "_autoConfigure", UIJobs.Add<VerticalNavigationAutoConfigure>(list, "_verticalLayoutGroup", content.AddComponent<VerticalLayoutGroup>()),
                "_saveSlotPrefab", slot, "_content", content, "_ensure", UIJobs.Add<ScrollRectEnsureVisible>(list, "_scrollRect", scroll));
            return paths;
        }

        /// <summary>
        /// Send and the move events in Run act on whatever the current EventSystem has selected.
        /// </summary>
        static GameObject Selected => EventSystem.current.currentSelectedGameObject;

        /// <summary>
        /// Runs a UI event handler on the selected object, then advances two frames so the effects
        /// of the event take hold before they are read.
        /// </summary>
        static void Send<T>(ExecuteEvents.EventFunction<T> handler) where T : IEventSystemHandler
        {
            ExecuteEvents.Execute(Selected, new BaseEventData(EventSystem.current), handler);
            PlayerLoopRunner.RunFrames(2);
        }

        public static int Run(string[] args, TextReader input, TextWriter output)
        {
            // Two saves are made, and paths[1] is the one from 1000-4-2 15:30, which Run later
            // loads.
            var paths = Setup(new GameDateTime(1000, 3, 7, 9, 0, 0), new GameDateTime(1000, 4, 2, 15, 30, 0));
            // The clock is moved past both saves so the printed loaded time shows which save
            // restored it.
            TimeManager.SetCurrentTime(new GameDateTime(1000, 6, 1, 6, 0, 0));
            List.Open();
            PlayerLoopRunner.RunFrames(2);
            var labels = List.GetComponentsInChildren<XboxSaveFileSlot>().Select(s => s.Label.text).ToArray();
            // The save directory may hold other files, so only the last two labels are checked.
            // Each label is a file name that is combined with SaveDirectory before it is compared
            // with the full saved paths.
            output.WriteLine($"opened: {labels.Length} slots, the last two {string.Join(", ", labels.Skip(labels.Length - 2).Select(l => paths.Contains(Path.Combine(SaveFileNameCreator.SaveDirectory, l)) ? "one of ours" : l))}, action map {GameInputManager.PlayerInput.currentActionMap.name}, first selected {Selected == List.FirstSelection.gameObject}");
            Send(ExecuteEvents.cancelHandler);
            output.WriteLine($"cancel: opened {List.IsOpened}, slots left {List.GetComponentsInChildren<XboxSaveFileSlot>(true).Length}, action map {GameInputManager.PlayerInput.currentActionMap.name}");
            List.Open();
            var slots = List.GetComponentsInChildren<XboxSaveFileSlot>();
            var last = slots.Last();
            // Sends one Down move per slot after the first. With three slots, two moves go from
            // the first slot to the last.
            foreach (var _ in slots.Skip(1))
            {
                ExecuteEvents.Execute(Selected, new AxisEventData(EventSystem.current) { moveDir = MoveDirection.Down }, ExecuteEvents.moveHandler);
                PlayerLoopRunner.RunFrames(2);
            }
            output.WriteLine($"down to the last slot: selected {Selected == last.gameObject}");
            var loaded = false;
            // Subscribed before the submit, because the load may finish within the frames the
            // submit runs.
            Manager.Get<SavedGameLoader>().OnLoadingFinished += () => loaded = true;
            Send(ExecuteEvents.submitHandler);
            // Waits for the load to finish, with 3000 as the limit of the wait.
            PlayerLoopRunner.RunUntil(() => loaded, 3000);
            output.WriteLine($"submit on {Path.GetFileName(paths[1]) == last.Label.text}: opened {List.IsOpened}, action map {GameInputManager.PlayerInput.currentActionMap.name}, loaded time {TimeManager.CurrentTime}");
            return 0;
        }
    }
}
