/*
 * Builds a startup lookup from quest id to QuestInformation assets, each pairing a Quest Machine
 * quest with localized description, client and reward text and a list of integer keywords.
 * Initialize runs on load, reads every such asset from the Resources folder QuestInformations,
 * skips those with no quest and indexes the rest by the quest's id string.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Localization;
using PixelCrushers.QuestMachine;

namespace TalviNex
{
    [CreateAssetMenu(menuName = "TalviNex/Storyline/QuestInformation", order = -900)]
    public class QuestInformation : ScriptableObject
    {
        public PixelCrushers.QuestMachine.Quest Quest;

        public LocalizedString Description;
        public LocalizedString Client;
        public LocalizedString Reward;

        public List<int> Keywords = new();
    }

    public static class QuestInformations
    {
        public static readonly Dictionary<string, QuestInformation> QuestInformationDict = new();

        [RuntimeInitializeOnLoadMethod]
        static void Initialize()
        {
            // Clearing first stops entries left from an earlier run from being reported as
            // duplicates.
            QuestInformationDict.Clear();

            foreach (var questInformation in Resources.LoadAll<QuestInformation>("QuestInformations"))
            {
                if (questInformation.Quest == null)
                {
                    Debug.LogWarning($"[퀘스트] '{questInformation.name}'에 Quest 데이터가 빠져있습니다. 확인해 주세요.");
                    continue;
                }

                // 중복 체크
                if (!QuestInformationDict.ContainsKey(questInformation.Quest.id.value))
                {
                    QuestInformationDict.Add(questInformation.Quest.id.value, questInformation);
                }
                else
                {
                    // Only the first asset seen for an id is kept; any later one is logged and
                    // dropped.
                    Debug.LogWarning($"[퀘스트] 중복되는 키를 가진 QuestInformation가 있습니다. <color=red>{questInformation.name}</color> / <color=red>{QuestInformationDict[questInformation.Quest.id.value].name}</color>");
                }
            }
        }
    }
}
