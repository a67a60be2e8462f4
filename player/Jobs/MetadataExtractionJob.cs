// The metadata extraction (MetadataExtractionPopup, shown by SaveSystemSetup): the save browser finds
// saves without their metadata (made by an older build); the extraction popup waits for the player's confirm, then
// shows its gauge while each save's metadata is written, shows completion and closes; the list is then read with the
// metadata of every save.
using System.Collections.Generic;
using System.IO;
using System.Linq;
using TalviNex.Save;
using TalviNex.Save.Utility;
using TalviNex.UI.Core.UVMP.Components;
using TMPro;
using UnityEngine;
using UnityEngine.AddressableAssets;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.Localization;
using UnityEngine.Localization.Settings;

namespace TalviNex.Player
{
    /// <summary>
    /// Drives the extraction popup end to end: makes saves, strips their metadata, starts the slot
    /// loader, confirms the popup and records every state the popup passes through until the loader
    /// calls back.
    /// </summary>
    public static class MetadataExtractionJob
    {
        public static void Setup()
        {
            // Provides the Loader and the Save helper that Run uses.
            SaveBrowserJob.Setup();
            // Registers the text that the popup's _completeString LocalizedString resolves ("UI"
            // table, "ExtractionDone" key).
            LocalizationSettings.RegisterString("UI", "ExtractionDone", "Done!");
            var prefab = TalviNex.Player.Setup.Prefab("SystemPopup_ExtractAllSaveMetadata", go =>
            {
                var animator = go.AddComponent<Animator>();
                animator.runtimeAnimatorController = new RuntimeAnimatorController();
                // UnscaledTime keeps the popup animator advancing even when Time.timeScale is
                // zero.
                animator.updateMode = AnimatorUpdateMode.UnscaledTime;
                UIJobs.Add<MetadataExtractionPopup>(go, "_id", "MetadataExtractionPopup", "_windowAnimator", animator, "_onCloseStarted", new UnityEvent(),
                    "_onCompletelyClosed", new UnityEvent(), "_button", TalviNex.Player.Setup.Add<SelectableUiElement>(go.transform, "Confirm"),
                    "_completeString", new LocalizedString("UI", "ExtractionDone"), "_progressGroupView", UIJobs.Child(go, "Progress").AddComponent<CanvasGroup>(),
                    "_progressGaugeView", TalviNex.Player.Setup.Add<GaugeUIView>(go.transform, "Gauge"));
            });
            // Registered under the same address string as the prefab's name.
            Addressables.Register("SystemPopup_ExtractAllSaveMetadata", prefab);
            TalviNex.Player.Setup.Prefab("PopupCanvas/PopupCanvas", go => go.AddComponent<ViewportBorder>());
        }

        /// <summary>
        /// Finds the live popup, or returns "no popup" once it is gone. Otherwise it reports
        /// whether Confirm is active, whether the Progress group's alpha is above zero, and the
        /// gauge amount and overlay text.
        /// </summary>
        public static string Popup()
        {
            var popup = Object.FindObjectOfType<MetadataExtractionPopup>();
            if (popup == null) return "no popup";
            var gauge = popup.GetComponentInChildren<GaugeUIView>(true);
            return $"popup open, confirm shown {popup.transform.Find("Confirm").gameObject.activeSelf}, gauge visible {popup.transform.Find("Progress").GetComponent<CanvasGroup>().alpha > 0}" +
                $" {gauge.PrimaryAmount:0.##} '{gauge.OverlayText}'";
        }

        public static int Run(string[] args, TextReader input, TextWriter output)
        {
            Setup();
            for (int day = 1; day <= 2; day++) SaveBrowserJob.Save(day);
            // Every save's metadata file is deleted, so the count printed next matches the number
            // of saves and the loader meets saves without metadata.
            foreach (var file in SaveFileGetter.GetAllSaveFiles()) File.Delete(FileCacheSaver.GetMetadataPath(file));
            output.WriteLine($"saves without metadata: {SaveFileGetter.GetAllSaveFiles().Count(f => !File.Exists(FileCacheSaver.GetMetadataPath(f)))}");
            // Stays null until LoadSaveSlotData calls back. The wait loop below ends on the first
            // non-null value.
            bool? found = null;
            var seen = new List<string>();
            SaveBrowserJob.Loader.StartCoroutine(SaveBrowserJob.Loader.LoadSaveSlotData(ok => found = ok));
            // Gives the loader 1.5 s to raise the popup before its state is read.
            PlayerLoopRunner.RunSeconds(1.5f);
            output.WriteLine("asked: " + Popup());
            var confirm = Object.FindObjectOfType<MetadataExtractionPopup>().transform.Find("Confirm").gameObject;
            // Sends a submit event straight to the Confirm object, as a press on the selected
            // button would.
            ExecuteEvents.Execute(confirm, new BaseEventData(EventSystem.current), ExecuteEvents.submitHandler);
            PlayerLoopRunner.RunUntil(() =>
            {
                var state = Popup();
                // A state is appended only when it differs from the last one, so seen holds each
                // distinct stage once, in order, however many frames it lasted.
                if (seen.LastOrDefault() != state) seen.Add(state);
                return found != null;
            }, 600);
            output.WriteLine("after confirm: " + string.Join(" -> ", seen));
            output.WriteLine($"listed: found {found}, saves without metadata {SaveFileGetter.GetAllSaveFiles().Count(f => !File.Exists(FileCacheSaver.GetMetadataPath(f)))}");
            return 0;
        }
    }
}
