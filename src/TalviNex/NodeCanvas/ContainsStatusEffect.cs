using JetBrains.Annotations;
using NodeCanvas.Framework;
using ParadoxNotion.Design;

namespace TalviNex.NodeCanvas
{
    /// <summary>
    /// 지정된 대상 <see cref="StatusEffectHandler"/>가 <see cref="StatusEffect"/> 중 입력한 <see cref="StatusEffect"/>과 동일한 형태의 <see cref="StatusEffect"/>를 스택하고 있는지 확인합니다.
    /// </summary>
    [UsedImplicitly, Category("✫ TalviNex/StatusEffect"), Description("주어진 상태효과가 존재하는지 확인합니다.")]
    public class ContainsStatusEffect : ActionTask
    {
        public BBParameter<StatusEffectHandler> TargetHandler;
        public BBParameter<StatusEffectDefinition> TargetStatusEffectDefinition;
        public BBParameter<bool> Output;
        protected override string info => $"{nameof(StatusEffectHandler)}에 {TargetStatusEffectDefinition}효과가 존재하는지 확인합니다.";
        protected override void OnExecute()
        {
            // TargetHandler must be set. The task always succeeds, so graphs branch on Output
            // rather than on the task status.
            var r = TargetHandler.value.Contains(TargetStatusEffectDefinition.value);
            Output.SetValue(r);
            EndAction();
        }
    }
}
