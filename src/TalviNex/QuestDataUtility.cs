/*
 * Extension methods that fill QuestData and DeliveryQuestData from Quest Machine quests.
 * SetQuestData refuses potion delivery quests, and SetDeliveryQuestData accepts only them. Both
 * set ID, title, summary, type and state, and return false at the first step that fails. The
 * summary is the first Message content of the active node, or of node index 1 when the quest is
 * not active, using QuestInfoTable's node list when one exists. The type comes from matching the
 * quest's group text, with tags stripped, against the fields of the "base" TextTable. Both tables
 * are cached in static fields after their first load.
 */
using System.Linq;
using System.Text.RegularExpressions;
using TalviNex.Core.Delivery.Potion;
using PixelCrushers;
using PixelCrushers.QuestMachine;
using TalviNex.Core.ContentDatabase;
using UnityEngine;
using UnityEngine.AddressableAssets;

namespace TalviNex
{
    public static class QuestDataUtility
    {
        #region Fields

        /// <summary>
        /// Loaded lazily by the node helpers below and kept for as long as the static class lives.
        /// </summary>
        private static QuestInfoTable _questInfoTable;
        /// <summary>
        /// Loaded synchronously from Addressables on the first GetFieldNameByValue call.
        /// </summary>
        private static TextTable _questGroupTextTable;

        #endregion
        
        #region Methods : Setter

        /// <summary>
        /// QuestData 인스턴스를 필요한 정보를 가지고 있는 퀘스트로 세팅합니다.
        /// </summary>
        public static bool SetQuestData(this QuestData questData, PixelCrushers.QuestMachine.Quest quest)
        {
            // Potion delivery quests return false without touching questData; they go through
            // SetDeliveryQuestData instead.
            if (DeliveryQuestUtility.IsPotionDeliveryQuest(quest)) return false;
            
            return SetQuestDataByQuest(questData, quest);
        }

        public static bool SetDeliveryQuestData(this DeliveryQuestData questData, string questID)
        {
            var quest = QuestMachine.GetQuestInstance(questID);
            if (quest == null) return false;
            
            // && short-circuits, so a non-potion quest returns false with questData unchanged.
            return DeliveryQuestUtility.IsPotionDeliveryQuest(quest)
                   && SetDeliveryQuestDataByQuest(questData, quest);
        }

        /// <summary>
        /// Quest 인스턴스를 기반으로 SubQuestData 인스턴스를 세팅합니다.(데이터 셋팅만 해당하며, 추가하지는 않습니다.) 
        /// </summary>
        private static bool SetQuestDataByQuest(this QuestData questData, PixelCrushers.QuestMachine.Quest quest)
        {
            questData.ID = quest.id.text;
            questData.Title = quest.title.value;
            // Always reset here; callers apply the read state afterwards.
            questData.IsNewQuest = true;
            questData.Summary = GetQuestSummary(quest);

            // Fields set above stay filled even when the type or state lookup fails.
            if (!questData.SetQuestType(quest)) return false;

            if (!questData.SetQuestDataState(quest)) return false;

            return true;
        }

        private static bool SetDeliveryQuestDataByQuest(this DeliveryQuestData questData, PixelCrushers.QuestMachine.Quest quest)
        {
            var potionDeliveryData = DeliveryQuestUtility.GetDeliveryData(quest) as PotionDeliveryData;
            if (potionDeliveryData == null)
            {
                Debug.LogError("[QuestDataUtility] 물약 납품 퀘스트에서 PotionDeliveryData 를 찾지 못했습니다.");
                return false;
            }
            
            // The title comes from the localized delivery name, not from the quest's own title.
            var questTitle = potionDeliveryData.DeliveryName.GetLocalizedString();
            
            questData.ID = quest.id.text;
            questData.Title = questTitle;
            questData.Summary = GetQuestSummary(quest);
            questData.IsNewQuest = true;
            
            if (!questData.SetQuestType(quest)) return false;

            if (!questData.SetDeliveryQuestState(quest)) return false;

            // Copied only after both type and state succeed.
            questData.LevelThemeType = potionDeliveryData.LevelThemeType;
            questData.Difficulty = potionDeliveryData.Difficulty;
            return true;
        }

        #endregion

        #region Methods : Util

        private static string GetQuestSummary(PixelCrushers.QuestMachine.Quest quest)
        {
            // Fetches the live instance by id, so the summary follows the quest's current
            // progress.
            var questInstance = QuestMachine.GetQuestInstance(quest.id);
            // An active quest shows its active node; any other state shows node index 1.
            var nodeIndex = questInstance.GetState() == QuestState.Active 
                ? GetCurrentNodeIndex(questInstance) 
                : 1;
            
            return GetQuestNodeBodyText(questInstance, nodeIndex);
        }

        private static int GetCurrentNodeIndex(PixelCrushers.QuestMachine.Quest quest)
        {
            if (!_questInfoTable)
            {
                _questInfoTable = ContentDatabaseHandler.GetTable<QuestInfoTable>();
            }

            var questInfoModel = _questInfoTable.GetQuestInfoModel(quest);
            var questNodeList = questInfoModel == null ? quest.nodeList : questInfoModel.QuestNodes;
            // With no Active node, Find returns null and IndexOf gives -1 (unless the list holds a
            // null). GetQuestNodeBodyText turns that into an empty summary.
            var currentQuestNode = questNodeList.Find(x => x.GetState() == QuestNodeState.Active);
            return questNodeList.IndexOf(currentQuestNode);
        }
                
        private static string GetQuestNodeBodyText(PixelCrushers.QuestMachine.Quest quest, int nodeIndex)
        {
            if (!_questInfoTable)
            {
                _questInfoTable = ContentDatabaseHandler.GetTable<QuestInfoTable>();
            }

            var questInfoModel = _questInfoTable.GetQuestInfoModel(quest);
            var questNodeList = questInfoModel == null ? quest.nodeList : questInfoModel.QuestNodes;
            // Out-of-range indexes, including -1, give an empty string without logging.
            if (nodeIndex >= questNodeList.Count || nodeIndex < 0) return string.Empty;

            // Only the Message category of the node's Active state info is read.
            var infoList = questNodeList[nodeIndex].GetStateInfo(QuestNodeState.Active).GetContentList(QuestContentCategory.Message);
            if (infoList is {Count: > 0})
            {
                // Only the first content item counts. Heading and body texts use runtimeText, base
                // body text uses Text, and any other type gives an empty string.
                return infoList.First() switch
                {
                    HeadingTextQuestContent heading => heading == null ? string.Empty : heading.runtimeText,
                    BodyTextQuestContent bodyText => bodyText == null ? string.Empty : bodyText.runtimeText,
                    BaseBodyTextQuestContent baseBodyText => baseBodyText == null ? string.Empty : baseBodyText.Text,
                    _ => string.Empty
                };
            }
            
            // Reached when the Active state has no Message content.
            Debug.LogError("[QuestDataUtility] 퀘스트의 내용을 찾을 수 없습니다.");
            return string.Empty;
        }
        
        private static bool SetQuestType(this QuestData questData, PixelCrushers.QuestMachine.Quest quest)
        {
            // An empty field name from a failed lookup fails every check below, so the method
            // returns false.
            var fieldName = GetFieldNameByValue(quest.group.value);

            // Checks run in this order and the first substring hit wins; for example, a field name
            // containing both "Main" and "Side" becomes Main.
            if (fieldName.Contains("Main"))
            {
                questData.QuestType = QuestType.Main;
                return true;
            }
            
            if (fieldName.Contains("People"))
            {
                questData.QuestType = QuestType.Npc;
                return true;
            }
            
            if (fieldName.Contains("Side"))
            {
                questData.QuestType = QuestType.Side;
                return true;
            }
            
            if (fieldName.Contains("Delivery"))
            {
                questData.QuestType = QuestType.Delivery;
                return true;
            }
            
            if (fieldName.Contains("Tutorial"))
            {
                questData.QuestType = QuestType.Tutorial;
                return true;
            }
            
            return false;
        }
        
        private static string GetFieldNameByValue(string groupText)
        {
            // Finds tag-like segments such as "<b>" so they can be stripped before the table
            // lookup.
            var matches = Regex.Matches(groupText, @"<[^<>]+>");
            if (_questGroupTextTable == null)
            {
                // WaitForCompletion blocks the caller until the asset has loaded.
                _questGroupTextTable = Addressables.LoadAssetAsync<TextTable>("base").WaitForCompletion();
            }

            foreach (Match match in matches) groupText = groupText.Replace(match.Value, "");

            foreach (var field in _questGroupTextTable.fields)
            {
                foreach (var localizedString in field.Value.texts)
                {
                    // Substring search over each field's texts in every language. The first field
                    // whose text contains the stripped group text supplies the name.
                    if (localizedString.Value.Contains(groupText))
                    {
                        return field.Value.fieldName;
                    }
                }
            }
            
            Debug.LogError($"[QuestDataUtility] {groupText} 를 통한 현재 테마 찾기에 실패했습니다.");
            return string.Empty;
        }
        
        private static bool SetQuestDataState(this QuestData questData, PixelCrushers.QuestMachine.Quest quest)
        {
            // Reads the state through QuestMachine by id, unlike the delivery path below, which
            // asks the quest instance itself.
            var questState = QuestMachine.GetQuestState(quest.id);
            return SetQuestDataStateByQuestState(questData, questState);
        }

        private static bool SetDeliveryQuestState(this DeliveryQuestData questData, PixelCrushers.QuestMachine.Quest quest)
        {
            // NOTE: TakeOnly 옵션이 켜져 있을 때는 GetQuestState()로 가져온 상태가 [Unassigned] 인 상태가 되는데
            //       이때 퀘스트 UI 가 작동하지 않습니다. 따라서 이런 경우에는 GetState()를 호출해 상태값 값을 가져옵니다.
            var questState = quest.GetState();
            
            return SetQuestDataStateByQuestState(questData, questState);
        }

        /// <summary>
        /// SubQuestData의 상태(인월드 퀘스트가 끝난 하나의 과정)를 설정합니다.
        /// </summary>
        private static bool SetQuestDataStateByQuestState(this QuestData questData, QuestState questState)
        {
            // Unassigned and any other unlisted state map to None and return false, which makes
            // the calling setter report failure.
            switch (questState)
            {
                case QuestState.WaitingToStart:
                    questData.QuestDataState = QuestDataState.WaitToStart;
                    return true;
                case QuestState.Active:
                    questData.QuestDataState = QuestDataState.InProgress;
                    return true;
                case QuestState.Abandoned:
                    questData.QuestDataState = QuestDataState.Disable;
                    return true;
                case QuestState.Successful:
                    questData.QuestDataState = QuestDataState.Success;
                    return true;
                default:
                    questData.QuestDataState = QuestDataState.None;
                    return false;
            }
        }

        #endregion
    }
}
