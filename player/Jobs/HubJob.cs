// The consolidated info hub on the HUD. Its dot lights when one of the watched events (encyclopedia,
// keywords, fishing, cats, friendship, presents, quest messages...) leaves unseen content in a hub page: here a fish
// caught gives the notebook's fishing page news, then a quest message arrives. Opening the hub slides its icons in
// (the notebook's icon usable and dotted, the quest journal's locked: no such page is loaded) and switches to the
// hub's action map; closing switches back and keeps the dot while the news is unseen.
using System.Collections.Generic;
using System.IO;
using GameplayIngredients;
using PixelCrushers;
using TalviNex.UI.FishingEncyclopedia.ViewModels;
using TalviNex.UI.Note.Shared;
using TalviNex.UI.Note.ViewModels;
using UnityEngine;

namespace TalviNex.Player
{
    public static class HubJob
    {
        public static ConsolidateInfoUIHUDController Hub;
        public static GameObject Dot;
        public static Dictionary<string, ConsolidateHUBIcon> Icons = new Dictionary<string, ConsolidateHUBIcon>();

        public static void Setup()
        {
            FishingJob.Setup();
            // The fishing notebook is unlocked ($0001 true).
            if (Manager.TryGet(out GlobalVariableHandler old)) Object.DestroyImmediate(old.gameObject);
            Player.Setup.Prefab("GlobalVariableManager", go => Rows.Set(go.AddComponent<GlobalVariableHandler>(), "_metadata",
                Rows.Asset<GlobalVariableMetadataBundle>("GlobalVariables", "_bundle", new object[] { GlobalVariablesJob.Variable(GlobalVariableData.Type.Boolean, true) })));
            GlobalVariable.Reset();
            UIJobs.InputMaps("Playing", "UI.ConsolidateInformation");

            var ellie = new GameObject("Ellie") { tag = "Player" };
            // The fishing flow sits on the fishing rod's object, put away while another tool is in hand.
            var rod = UIJobs.Child(ellie, "Fishing");
            rod.SetActive(false);
            rod.AddComponent<FishingFlowController>();
            var note = new GameObject("Note");
            note.SetActive(false);
            Player.Setup.Fill(note.AddComponent<TalviNex.UI.Note.Views.NotePageUIView>(), 1);
            var fishingPage = (FishingEncyclopediaPageUIViewModel)Player.Setup.Fill(UIJobs.Add<FishingEncyclopediaPageUIViewModel>(UIJobs.Child(note, "Fishing"),
                "_featureUnlockGlobalVariableID", 1, "_page", ConsolidateNotePageUIViewModel.CategoryPage.Fishing), 1);
            var fishList = (Component)Player.Setup.Get(fishingPage, "_fishListAreaUIViewModel");
            Rows.Set(fishList, "_categoryView", Player.Setup.Add<TalviNex.UI.Core.UVMP.Components.CategoryUIView>(fishList.transform, "Categories"));
            UIJobs.Add<NotePageUIViewModel>(note, "_pages", new List<ConsolidateNotePageUIViewModel> { fishingPage });
            note.SetActive(true);

            // The HUD root makes the hub from its template, as the HUD scene holds it.
            var prefab = Player.Setup.Prefab("ConsolidateHUD", hud =>
            {
                var dot = UIJobs.Child(hud, "Dot");
                dot.SetActive(false);
                var group = UIJobs.Child(hud, "Icons");
                var icons = new List<ConsolidateHUBIcon>();
                foreach (var id in new[] { "Note", "Quest" })
                {
                    var iconObject = UIJobs.Child(group, id);
                    var icon = (ConsolidateHUBIcon)Player.Setup.Fill(iconObject.AddComponent<ConsolidateHUBIcon>(), 1);
                    Rows.Set(icon, "_id", id);
                    Rows.Set(icon, "_images", new[] { UIJobs.Child(iconObject, "Image").AddComponent<UnityEngine.UI.Image>() });
                    Rows.Set(icon, "_selectable", iconObject.AddComponent<SelectableUiElementWithMove>());
                    Setup_Get<GameObject>(icon, "_indicatorUIView").SetActive(false);
                    iconObject.SetActive(false);
                    icons.Add(icon);
                }
                var hub = (ConsolidateInfoUIHUDController)Player.Setup.Fill(hud.AddComponent<ConsolidateInfoUIHUDController>(), 1);
                Rows.Set(hub, "_indicatorUIView", dot);
                Rows.Set(hub, "_hubIconsGroupGameObject", group);
                Rows.Set(hub, "_hubIcons", icons.ToArray());
                Rows.Set(hub, "_firstSelectIcon", icons[0].GetComponent<SelectableUiElementWithMove>());
                Rows.Set(hub, "_localPosition", new Vector3(0, 40, 0));
            });
            var root = new GameObject("HUD");
            root.SetActive(false);
            UIJobs.Add<RootUI>(root, "_id", "HUD", "_uiTemplates", new[] { Rows.Make(Rows.Nested(typeof(RootUI), "UITemplate"), "Id", "ConsolidateInfoHUB", "Prefab", prefab) });
            root.SetActive(true);
            Hub = UIManager.GetRootUI("HUD").GetUIController<ConsolidateInfoUIHUDController>();
            Dot = Setup_Get<GameObject>(Hub, "_indicatorUIView");
            foreach (var icon in Setup_Get<ConsolidateHUBIcon[]>(Hub, "_hubIcons")) Icons[icon.name] = icon;
            PlayerLoopRunner.RunFrames(2);
        }

        static string Icon(string id)
        {
            var icon = Icons[id];
            return $"{id} {(!icon.gameObject.activeSelf ? "hidden" : icon.GetComponent<SelectableUiElementWithMove>().enabled ? "shown usable" : "shown locked")}" +
                $"{(Setup_Get<GameObject>(icon, "_indicatorUIView").activeSelf ? " dotted" : "")}";
        }

        static T Setup_Get<T>(object o, string field) => (T)Player.Setup.Get(o, field);

        public static string State() =>
            $"hub {(Hub.IsOpened ? "open" : "closed")} at y {Hub.transform.localPosition.y:0}, dot {(Dot.activeSelf ? "on" : "off")}, map {GameInputManager.PlayerInput.currentActionMap.name}; {Icon("Note")}, {Icon("Quest")}";

        public static int Run(string[] args, TextReader input, TextWriter output)
        {
            Setup();
            output.WriteLine("start: " + State());
            MessageSystem.SendMessage(null, "Quest State Changed", "Q1");
            output.WriteLine("quest message, nothing new: " + State());
            FishingJob.Cast(Opsive.UltimateInventorySystem.Core.DataStructures.ItemInfo.None);
            MessageSystem.SendMessage(null, "Quest State Changed", "Q1");
            output.WriteLine("fish caught, quest message: " + State());
            Hub.Open();
            PlayerLoopRunner.RunSeconds(1);
            output.WriteLine("opened: " + State());
            Hub.Close();
            PlayerLoopRunner.RunSeconds(1);
            output.WriteLine("closed: " + State());
            return 0;
        }
    }
}
