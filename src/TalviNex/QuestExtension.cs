/*
 * Evaluates a Quest Machine quest's offer conditions by running their Lua condition strings
 * through the Dialogue System. It then applies the condition set's count mode to the number that
 * passed.
 */
using JetBrains.Annotations;
using PixelCrushers.DialogueSystem;
using PixelCrushers.QuestMachine;
using PixelCrushers.QuestMachine.DialogueSystemSupport;
using UnityEngine;

namespace TalviNex
{
    [PublicAPI]
    public static class QuestExtension
    {
        public static bool CheckLuaConditionSet(this PixelCrushers.QuestMachine.Quest quest)
        {
            if (quest.hasOfferConditions)
            {
                var conditionSuccessCount = 0;
                foreach (var questCondition in quest.offerConditionSet.conditionList)
                {
                    // Only LuaQuestCondition entries are evaluated; other condition types never
                    // add to the success count, yet still count toward the list total used by All,
                    // so any non-Lua entry makes All false.
                    if (questCondition is LuaQuestCondition { conditions: var condition } &&
                        Lua.IsTrue(condition))
                    {
                        conditionSuccessCount++;
                    }
                }

                // AtLeast example: minConditionCount 2 with three Lua conditions of which two are
                // true gives 2 >= 2, so true. Any other mode value yields false.
                return quest.offerConditionSet.conditionCountMode switch
                {
                    ConditionCountMode.All => conditionSuccessCount ==
                                              quest.offerConditionSet.conditionList.Count,
                    ConditionCountMode.Any => conditionSuccessCount > 0,
                    ConditionCountMode.AtLeast => conditionSuccessCount >=
                                                  quest.offerConditionSet.minConditionCount,
                    _ => false
                };
            }

            // With no offer conditions set, the warning is tied to the quest's original asset so
            // it can be selected from the console, and the quest counts as not offerable.
            Debug.LogWarning("[퀘스트 에셋] 퀘스트 에셋의 Offer Condition이 설정되어 있지 않습니다.", quest.originalAsset);
            return false;
        }
    }
}
