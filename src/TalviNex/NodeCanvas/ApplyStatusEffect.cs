/*
 * Applies a status effect definition to a target chosen either as a GameObject, through
 * StatusEffectUtility.Apply, or directly as a StatusEffectHandler, naming the system as giver in
 * both cases. Duration and usage count are each passed as null when their UseDefault flag is set
 * and otherwise as the entered value. The task ends right after the apply call, without a separate
 * result.
 */
using JetBrains.Annotations;
using NodeCanvas.Framework;
using ParadoxNotion.Design;
using UnityEngine;

namespace TalviNex.NodeCanvas
{
    /// <summary>
    /// <see cref="TargetObject"/>로부터 <see cref="StatusEffectHandler"/>컴포넌트를 찾아서 상태 효과 적용을 시도합니다.<br/>
    /// <br/>
    /// 만일 대상에 <see cref="StatusEffectHandler"/> 컴포넌트가 없다면, <see cref="StatusEffect"/>의 적용이 중단됩니다.
    /// </summary>
    [UsedImplicitly, Category("✫ TalviNex/StatusEffect")]
    public class ApplyStatusEffect : ActionTask
    {
        /// <summary>
        /// Selects which of the two target fields OnExecute reads. ShowIf compares against the
        /// enum's int value (0 GameObject, 1 StatusEffectHandler), so the inspector shows only the
        /// matching field.
        /// </summary>
        public TargetType                   TargetTypeValue;
        [ShowIf("TargetTypeValue", (int)TargetType.GameObject)]
        public BBParameter<GameObject>      TargetObject;
        [ShowIf("TargetTypeValue", (int)TargetType.StatusEffectHandler)]
        public BBParameter<StatusEffectHandler>  TargetHandler;
        public BBParameter<StatusEffectDefinition> Definition;
        public bool                         UseDefaultDuration;
        /// <summary>
        /// ShowIf with 0 shows Duration only while UseDefaultDuration is false, which is the only
        /// case where its value is passed on.
        /// </summary>
        [ShowIf("UseDefaultDuration", 0)]
        public BBParameter<float>           Duration;
        public bool                         UseDefaultUsageCount;
        [ShowIf("UseDefaultUsageCount", 0)]
        public BBParameter<int>             UsageCount;
        protected override string info => $"{TargetObject.name}에게 {(Definition.value == null ? "(null)" : Definition.value.Name)} 상태 효과 적용";
        protected override void OnExecute()
        {
            switch (TargetTypeValue)
            {
                case TargetType.GameObject:
                    StatusEffectUtility.Apply(TargetObject.value, Definition.value, StatusEffect.GiverType.System, null, 
                        UseDefaultDuration ? null : (float?)Duration.value, 
                        UseDefaultUsageCount ? null : (int?)UsageCount.value
                        );
                    break;
                case TargetType.StatusEffectHandler:
                    TargetHandler.value.Apply(Definition.value, StatusEffect.GiverType.System, null,
                        UseDefaultDuration ? null : (float?)Duration.value,
                        UseDefaultUsageCount ? null : (int?)UsageCount.value);
                    break;
            }
            EndAction();
        }
        public enum TargetType
        {
            GameObject,
            StatusEffectHandler,
        }
    }
}
