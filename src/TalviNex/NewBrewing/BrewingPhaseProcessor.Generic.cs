using TalviNex.Core.ContentDatabase.Brewing.Data.BrewingPhase;
using TalviNex.Core.ContentDatabase.Brewing.Data.GoalData;

namespace TalviNex.NewBrewing
{
    /// <summary>
    /// 양조 단계 데이터를 활용하는 양조 단계 처리기의 기반 클래스입니다.
    /// </summary>
    public abstract class BrewingPhaseProcessor<TPhaseData, TGoalData> : BrewingPhaseProcessor
        where TPhaseData : BrewingPhaseData
        where TGoalData : BrewingPhaseGoalData
    {
        /// <summary>
        /// 양조 단계 데이터입니다.
        /// </summary>
        protected TPhaseData _phaseData;

        /// <summary>
        /// 양조 목표 데이터입니다.
        /// </summary>
        protected TGoalData _goalData;

        protected BrewingPhaseProcessor(Core.ContentDatabase.Brewing.Data.BrewingRecipe.BrewingStep step, Core.ContentDatabase.Brewing.Data.BrewingRecipe recipe) : base(step, recipe)
        {
            _phaseData = (TPhaseData)step.BrewingPhase;
            _goalData = (TGoalData)step.GoalData;
        }
    }
}
