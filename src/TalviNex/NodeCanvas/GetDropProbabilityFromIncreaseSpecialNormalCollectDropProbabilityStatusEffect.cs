/*
 * Reads the drop probability from a status effect only when it is an
 * IncreaseSpecialNormalCollectDropProbabilityStatusEffect. In that case it writes the value to the
 * DropProbability blackboard variable and ends with success.
 */
using JetBrains.Annotations;
using NodeCanvas.Framework;
using ParadoxNotion.Design;

namespace TalviNex.NodeCanvas
{
    /// <summary>
    /// 지정된 대상 <see cref="StatusEffectHandler"/>가 <see cref="StatusEffect"/> 중 입력한 <see cref="StatusEffect"/>가 <see cref="IncreaseSpecialNormalCollectDropProbabilityStatusEffect"/>일 경우 상태 이상에 정의된 특수 일반 채집물 등장 확률을 반환합니다..
    /// </summary>
    [UsedImplicitly, Category("✫ TalviNex/StatusEffect"), Description("변수로 입력한 StatusEffect가 IncreaseSpecialNormalCollectDropProbabilityStatusEffect일 경우 상태 이상에 정의된 특수 일반 채집물 등장 확률을 반환합니다.")]
    public class GetDropProbabilityFromIncreaseSpecialNormalCollectDropProbabilityStatusEffect : ActionTask
    {
        public BBParameter<StatusEffect> Target;
        public BBParameter<float> DropProbability;
        protected override string info => "변수로 입력한 StatusEffect가 IncreaseSpecialNormalCollectDropProbabilityStatusEffect일 경우\n상태 이상에 정의된 특수 일반 채집물 등장 확률을 반환합니다.";

        protected override void OnExecute()
        {
            if (Target.value is IncreaseSpecialNormalCollectDropProbabilityStatusEffect effect)
            {
                DropProbability.value = effect.DropProbability;
                EndAction(true);   
            }
            else
            {
                // Any other type, including a null Target, writes -1 and ends with failure, so a
                // graph can branch on the task result or check for the negative value.
                DropProbability.value = -1;
                EndAction(false);
            }
        }
    }
}
