/*
 * Builds a delivery quest page for one NPC, grouping its quests by level theme. On open it fetches
 * the NPC's delivery data from IndividualNpcQuestManager and groups it by theme. For each
 * non-empty group it takes the next inactive button from a fixed pool and places it after the
 * quest list items. It fills the button with the localized theme name and a new flag, then hands
 * the group and its acceptable, success and in-progress counts to the button's
 * DeliveryQuestUIContainerController. Closing clears each controller, unhooks it and deactivates
 * every button, returning them to the pool.
 */
using TalviNex.LevelTheme;
using TalviNex.UI.Core.UVMP.Components;
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.Localization.Settings;

namespace TalviNex.UI.IndividualNPCQuest.ViewModels
{
    public class IndividualDeliveryQuestPageUIViewModel : PageUIViewModel<PageUIView>
    {      
        /// <summary>
        /// Global variable IDs read as ints to get each theme's acceptable quest quantity; any
        /// other theme reads ID 0.
        /// </summary>
        [SerializeField, GlobalVariableSelector(GlobalVariableData.Type.Int, true, true)] private int _greenForestQuestAcceptableQuantityID = 0;
        [SerializeField, GlobalVariableSelector(GlobalVariableData.Type.Int, true, true)] private int _rainbowForestQuestAcceptableQuantityID = 0;
        [SerializeField, GlobalVariableSelector(GlobalVariableData.Type.Int, true, true)] private int _starSeaCaveQuestAcceptableQuantityID = 0;

        [SerializeField] private Views.IndividualNPCQuestPageUIView _individualNpcQuestPageUIView;

        private string _npcName;
        [SerializeField] private QuestListContainerUIViewModel _questListContainerUIViewModel;        
        [SerializeField] private QuestListContainerItemUIViewModel[] _themeDeliveryQuestButtons;

        /// <summary>
        /// Wrong data logs an error and stops. An empty delivery list leaves every theme button
        /// inactive.
        /// </summary>
        protected override void View_OnOpen(IUIData viewData = null)
        {
            if (viewData is not IndividualNPCQuestPageUIData questPageUIData)
            {
                Debug.LogError("[IndividualNPCQuestPageUIViewModel] 해당 뷰모델에 할당된 데이터는 IndividualNPCQuestPageUIData 형식이 아닙니다.", this);
                return;
            }
            _npcName = questPageUIData.NpcName;
            var deliveryData = GameplayIngredients.Manager.Get<IndividualNpcQuestManager>().GetDeliveryQuestDataList(questPageUIData.NpcName);

            if (deliveryData.Count > 0)
                AddDeliveryQuestData(deliveryData);
        }

        private void AddDeliveryQuestData(List<DeliveryQuestData> deliveryQuestDataList)
        {
            // Buttons hooked by an earlier open are unhooked, so only this open's first button is selected.
            foreach (var themeButton in _themeDeliveryQuestButtons)
                _individualNpcQuestPageUIView.OnShowCompletedEvent -= themeButton.Select;
            foreach (var (themeType, themeQuestDatas) in ClassifyQuestData(deliveryQuestDataList))
            {
                if (themeQuestDatas.Count > 0)
                {
                    // Inactive buttons are the free pool, and the count already active becomes the
                    // offset. For example, with 3 buttons and 1 active, units has 2 and
                    // siblingIndex is 1; with 4 quest items the new button goes to sibling 5.
                    // First() throws when every button is in use, so the number of themes must not
                    // exceed the pool size.
                    var units = System.Array.FindAll(_themeDeliveryQuestButtons, x => x.gameObject.activeSelf == false);
                    var siblingIndex = _themeDeliveryQuestButtons.Length - units.Count();
                    var button = units.First();
                    button.transform.SetSiblingIndex(_questListContainerUIViewModel.GetItemAmount() + siblingIndex);
                    button.gameObject.SetActive(true);
                    // Only a button at sibling 0 is selected when the view finishes showing; that
                    // happens when the quest list is empty and this is the first theme.
                    if (button.transform.GetSiblingIndex() == 0)
                        _individualNpcQuestPageUIView.OnShowCompletedEvent += button.Select;

                    // The theme button shows the new badge if any quest in its group is new.
                    var NewQuestFlag = themeQuestDatas.FindAll(x => x.IsNewQuest).Count > 0;

                    int acceptableQuantityID;

                    switch (themeType)
                    {
                        case LevelThemeType.GreenForest:
                            acceptableQuantityID = _greenForestQuestAcceptableQuantityID;
                            break;
                        case LevelThemeType.RainbowForest:
                            acceptableQuantityID = _rainbowForestQuestAcceptableQuantityID;
                            break;
                        case LevelThemeType.StarSeaCave:
                            acceptableQuantityID = _starSeaCaveQuestAcceptableQuantityID;
                            break;
                        default:
                            acceptableQuantityID = 0;
                            break;
                    }
                    // Success and InProgress quests are counted separately, and both go to the
                    // controller together with the acceptable quantity.
                    var currentAcceptableQuantity = GlobalVariable.Get<int>(acceptableQuantityID);
                    var successQuantity = themeQuestDatas.FindAll(x => x.QuestDataState == QuestDataState.Success).Count;
                    var inProgressQuantity = themeQuestDatas.FindAll(x => x.QuestDataState == QuestDataState.InProgress).Count;

                    if (button)
                    {
                        // Looks up the "Common" table with a key built from the enum name, so
                        // GreenForest uses "Common_Theme_GreenForest".
                        var buttonName = LocalizationSettings.StringDatabase.GetLocalizedString("Common", "Common_Theme_" + themeType.ToString());
                        // The theme name serves as the ID, and state None keeps the dim overlay
                        // off.
                        var resultData = new QuestListItemUIModel()
                        {
                            ID = themeType.ToString(),
                            Name = buttonName,
                            QuestDataState = QuestDataState.None,
                            Type = QuestType.Delivery,
                            IsNewQuest = NewQuestFlag        
                        };
                        button.SetContent(resultData);
                        button.SetLevelThemeTypeIcon(themeType);
                    }
                    else
                    {
                        Debug.LogError($"[{this}] Button {button.name}에 {nameof(QuestListContainerItemUIViewModel)}가 존재하지 않습니다.");
                    }

                    if (button.TryGetComponent(out DeliveryQuestUIContainerController _conatinerController))
                    {
                        _conatinerController.DeliveryQuestDatas = themeQuestDatas;
                        _conatinerController.SetCurrentAcceptableQuestStates(currentAcceptableQuantity, successQuantity, inProgressQuantity);
                        _conatinerController.NPCName = _npcName;
                    }
                    else
                    {
                        Debug.LogError($"[{this}] 생성된 Button {button.name}에 {nameof(DeliveryQuestUIContainerController)}가 존재하지 않습니다.");
                    }

                    // Submitting the theme button toggles its quest container open or closed.
                    button.OnSubmit += _conatinerController.OpenOrCloseContainer;
                }
            }
        }

        /// <summary>
        /// LINQ GroupBy yields themes in order of first appearance and keeps each group's original
        /// order, so buttons follow the manager's list order.
        /// </summary>
        private IEnumerable<(LevelThemeType ThemeType, List<DeliveryQuestData> questDataList)> ClassifyQuestData(List<DeliveryQuestData> questDataList)
        {
            return questDataList
                .GroupBy(x => x.LevelThemeType, x => x, (type, data) => (type, data.ToList()));
        }

        /// <summary>
        /// Every pooled button is cleared, unhooked and hidden, whether or not this open activated
        /// it.
        /// </summary>
        protected override void View_OnClose(PageUIView sender)
        {
            foreach(var button in _themeDeliveryQuestButtons)
            {
                if(button.TryGetComponent(out DeliveryQuestUIContainerController _conatinerController))
                {
                    _conatinerController.ClearContainer();
                }
                button.OnSubmit -= _conatinerController.OpenOrCloseContainer;
                button.gameObject.SetActive(false);
            }
        }
    }
}
