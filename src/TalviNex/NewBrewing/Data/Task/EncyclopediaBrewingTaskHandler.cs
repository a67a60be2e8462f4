using TalviNex.NewBrewing.Data.BrewingHistory;
using TalviNex.NewBrewing.Data.Task;
using UnityEngine;

namespace TalviNex.NewBrewing.Data.Task
{
    /// <summary>
    /// 도감 양조 도전 과제 핸들러입니다.
    /// </summary>
    public static class EncyclopediaBrewingTaskHandler
    {
        /// <summary>
        /// 누적 점수 도전 과제의 인덱스입니다.
        /// </summary>
        public const int TASK_INDEX_ACCUMULATED_SCORE = 0;
        
        /// <summary>
        /// 누적 완벽 양조 횟수 도전 과제의 인덱스입니다.
        /// </summary>
        public const int TASK_INDEX_ACCUMULATED_PERFECT_COUNT = 2;
        
        /// <summary>
        /// 도감의 도전 과제 데이터를 초기화할 때, 필요한 Task 객체 개수입니다. 부족할 시 추가가 필요합니다.
        /// </summary>
        public const int REQUIRED_TASK_COUNT = 3;
        
        /// <summary>
        /// 완벽한 양조를 했다고 판단하기 위한 최소 기준의 점수입니다.
        /// </summary>
        public const int  PERFECT_SCORE_CRITERIA= 70;

        
        [UnityEngine.RuntimeInitializeOnLoadMethod(UnityEngine.RuntimeInitializeLoadType.SubsystemRegistration)]
        private static void Initialize()
        {
            // Unsubscribing first keeps the handler registered once even when static state
            // survives a reload with domain reload disabled.
            BrewingFlowEvents.OnBrewingSuccess -= CheckUpdateTaskTier;
            BrewingFlowEvents.OnBrewingSuccess += CheckUpdateTaskTier;
        }
        
        /// <summary>
        /// 양조 성공 시 호출됩니다.
        /// </summary>
        private static void CheckUpdateTaskTier(string recipeID, BrewingResultReport report)
        {
            BrewingHistoryData historyData = BrewingHistoryDataHandler.GetBrewingHistoryData(recipeID);
            // A recipe with no brewing history is skipped without a log.
            if (historyData == null)
            {
                return;
            }

            TaskContainer<EncyclopediaTask> recipeTasks = Encyclopedia.GetTaskData(recipeID);
            if (recipeTasks == null)
            {
                Debug.LogWarning("[EncyclopediaBrewingTaskHandler] 도감의 레시피 데이터 '" + recipeID + "'에서 도전과제를 찾을 수 없습니다, 의도 된 것인가요?");
                return;
            }

            var tasks = recipeTasks.Tasks;
            // Both fixed indexes need at least three tasks; fewer would throw when indexing, so
            // the recipe is logged and skipped.
            if (tasks.Count < REQUIRED_TASK_COUNT)
            {
                Debug.LogError(string.Format("[{0}] 도감의 레시피 데이터 '{1}'는 필요한 도전 과제 데이터 개수({2})보다 적습니다.", nameof(EncyclopediaBrewingTaskHandler), recipeID, REQUIRED_TASK_COUNT));
                return;
            }

            EncyclopediaTask accumulatedScoreTask = tasks[TASK_INDEX_ACCUMULATED_SCORE];
            EncyclopediaTask accumulatedPerfectCountTask = tasks[TASK_INDEX_ACCUMULATED_PERFECT_COUNT];

            // Raises the task's score only up to the history total, never lowers it, so repeated
            // events don't double-count. Example: history 500, task 420, adds 80; task 600 adds 0.
            int addScore = Mathf.Max(historyData.AccumulatedScore - accumulatedScoreTask.Score, 0);
            accumulatedScoreTask.AddScore(addScore);
            if (report.Score >= PERFECT_SCORE_CRITERIA)
            {
                // The perfect-brew task counts brewed units, not brewings: a score of 70 or more
                // with quantity 3 adds 3.
                accumulatedPerfectCountTask.AddScore(report.Quantity);
            }
        }
    }
}
