/*
 * Unlocks the cat-prop achievement once each of six listed Quest Machine quests is in the
 * Successful state.
 */
using System.Linq;
using PixelCrushers.QuestMachine;

namespace TalviNex.StatsAndAchievement {
    public class PlaceAllCatPropAchievementUnlocker : IAchievementsUnlocker {
        private readonly string[] CHECK_QUEST_IDS = new[] {
            "고양이에게 물고기를",
            "고양이와 놀아주는 방법",
            "고양이를 부탁해줘",
            "고양이 방석 설치하기",
            "고양이 모빌 설치하기",
            "고양이 쳇바퀴 설치하기"
        };

        public void Unlock(StatsAndAchievementManager manager) {
            // Every listed quest must be Successful. One quest in any other state, including one
            // not yet started, blocks the achievement.
            if (CHECK_QUEST_IDS.All(x => QuestMachine.GetQuestState(x, null) == QuestState.Successful)) {
                manager.UnlockAchievement("ACH_PLACE_ALL_CAT_PROP");
            }
        }
    }
}
