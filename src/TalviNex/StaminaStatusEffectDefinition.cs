/*
 * Configures a food status effect that changes stamina: an extra maximum added for ExtraStamina,
 * and an operation applied to each consume and recover amount of MainStamina. The definition holds
 * inspector defaults, clamps them on validation, and picks one value to report through
 * GetEffectValue and ConvertValue. Create builds a StaminaStatusEffect whose constructor copies
 * those defaults unless positional arguments override them. Its modifier hooks edit the passed
 * amounts by reference, and End only marks it disposed.
 */
using System;
using System.Linq;
using UnityEngine;
using Object = System.Object;

namespace TalviNex
{
    [CreateAssetMenu(menuName = "TalviNex/StatusEffect/StaminaStatusEffectDefinition", order = -700)]
    public class StaminaStatusEffectDefinition : FoodStatusEffectDefinition
    {
        /// <summary>
        /// OnValidate does not clamp this value, so a negative value stays and lowers the extra
        /// maximum when it is added.
        /// </summary>
        public float DefaultAdditionalMaxValue = 0;
        
        public float DefaultConsumeValue = 0;
        /// <summary>
        /// OnValidate clamps DefaultConsumeValue differently depending on this choice.
        /// </summary>
        public Operation DefaultConsumeOperation;

        public float DefaultRecoverValue = 0;
        public Operation DefaultRecoverOperation;

        public override StatusEffect Create(StatusEffect.GiverType typeOfGiver, object objectOfGiver,
            float? duration, int? usageCount, params object[] args)
        {
            // Passes itself so the effect constructor can read its defaults; args go through
            // unchanged.
            return new StaminaStatusEffect(this, typeOfGiver, objectOfGiver, duration, usageCount, args);
        }

        /// <summary>
        /// Editor-only hook that keeps inspector values in range after each change.
        /// </summary>
        private void OnValidate()
        {
            // Each value is clamped by its own paired operation, editing the serialized field in
            // place through ref.
            ClampValueByOperation(ref DefaultConsumeValue,  DefaultConsumeOperation);
            ClampValueByOperation(ref DefaultRecoverValue, DefaultRecoverOperation);
        }

        /// <summary>
        /// Priority order: consume first, then recover, then extra max. Only the first positive one
        /// is reported.
        /// </summary>
        protected override float GetEffectValue()
        {
            // Example: consume 0 and recover 2 reports 2; with both at 0 the max bonus is
            // returned, even if it is 0 or negative.
            if (DefaultConsumeValue > 0f)
            {
                return DefaultConsumeValue;
            }
            
            if (DefaultRecoverValue > 0f)
            {
                return DefaultRecoverValue;
            }
            
            return DefaultAdditionalMaxValue;
        }

        /// <summary>
        /// Applies the same priority as GetEffectValue. Multiply and Divide values become percents,
        /// so 1.5 shows as 150.
        /// </summary>
        public override float ConvertValue(float value)
        {
            if (DefaultConsumeValue > 0f)
            {
                ConvertValueByOperation(ref value, DefaultConsumeOperation);
                return value;
            }

            if (DefaultRecoverValue > 0f)
            {
                ConvertValueByOperation(ref value, DefaultRecoverOperation);
                return value;
            }
            
            // Returns the stored max bonus, not the input value.
            return DefaultAdditionalMaxValue;
        }

        private void ClampValueByOperation(ref float value,Operation operation)
        {
            if (operation is Operation.Multiply or Operation.Divide)
            {
                // Keeps values above zero for Multiply and Divide, which prevents multiplying by
                // zero or dividing by zero.
                value = Mathf.Max(value, 0.01f);
                return;
            }

            // Add and Subtract only need a non-negative value: -2 becomes 0, while 5 stays 5.
            value = Mathf.Max(value, 0);
        }        
        
        /// <summary>
        /// For Multiply or Divide, 0.8 becomes 80; for Add or Subtract it only floors at zero, so
        /// -1 becomes 0.
        /// </summary>
        internal static void ConvertValueByOperation(ref float value,Operation operation)
        {
            if (operation  is Operation.Multiply or Operation.Divide)
            {
                value = value * 100;
                return;
            }
            
            value = Mathf.Max(value, 0);
        }

        /// <summary>
        /// Unity serializes enums as their integer values, so reordering these members changes what
        /// existing assets mean.
        /// </summary>
        public enum Operation
        {
            [InspectorName("더하기")] Add,

            [InspectorName("빼기")] Subtract,

            [InspectorName("곱하기")] Multiply,

            [InspectorName("나누기")] Divide
        }
        
        /// <summary>
        /// Max bonus goes only to ExtraStamina; consume and recover changes go only to MainStamina.
        /// </summary>
        private class StaminaStatusEffect :
            StatusEffect,
            IRecoverableValueModifier,IDisposable
        {
            private bool _disposed;
            /// <summary>
            /// These public fields are set once in the constructor, and the modifier hooks read
            /// them on each call.
            /// </summary>
            public float AdditionalMaxValue;
            
            public float ConsumeValue;
            public Operation ConsumeOperation;
            
            public float RecoverValue;
            public Operation RecoverOperation;

            /// <summary>
            /// Only End and Dispose set this flag; the hooks below do not read it.
            /// </summary>
            public bool IsDisposed => _disposed;
            /// <summary>
            /// Always 0, the default for int.
            /// </summary>
            public int Priority => default;
            
            public override string ToString() => $"{nameof(StaminaStatusEffect)}(" +
                                                 $"max : {AdditionalMaxValue}, " +
                                                 $"consume : {ConsumeValue}|{ConsumeOperation}, " +
                                                 $"recover : {RecoverValue}|{RecoverOperation})";
            
            /// <summary>
            /// Leaves every field at its type default: zero values, Add operations, and not
            /// disposed.
            /// </summary>
            public StaminaStatusEffect()
            {
            }

            public StaminaStatusEffect(StaminaStatusEffectDefinition definition, GiverType typeOfGiver, object objectOfGiver, float? duration, int? usageCount, params object[] args) : base(definition, typeOfGiver, objectOfGiver, duration, usageCount, args)
            {
                // Argument slots: 0 max, 1 consume value, 2 consume operation, 3 recover value, 4
                // recover operation. Any slot left out uses the asset default.
                AdditionalMaxValue = CastParameter(args, 0, definition.DefaultAdditionalMaxValue);
                
                ConsumeValue = CastParameter(args, 1,  definition.DefaultConsumeValue);
                ConsumeOperation = CastParameter(args, 2,  definition.DefaultConsumeOperation);
                
                RecoverValue = CastParameter(args, 3, definition.DefaultRecoverValue);
                RecoverOperation = CastParameter(args, 4, definition.DefaultRecoverOperation);
            }

            public override void End(StatusEffectHandler subject) => Dispose();

            public bool PredicateApplyTarget(IStatusEffectAppliable appliable)
            {
                // Accepts both stamina kinds; each hook then filters by the owner's concrete type.
                return appliable is MainStamina || appliable is ExtraStamina;
            }

            public void ModifyAdditionalMaxValue(RecoverableValue owner, ref float additionalMaxModifierValue)
            {
                if (owner is not ExtraStamina)
                {
                    return;
                }
                
                // Adds rather than assigns, so bonuses from several modifiers build up; for
                // example, 20 already present plus 15 gives 35.
                additionalMaxModifierValue += AdditionalMaxValue;
            }

            public void ModifyConsume(RecoverableValue owner, ref float currentConsumeValue)
            {
                if (owner is not MainStamina)
                {
                    return;
                }
                
                // Example: consume 10 with Subtract 3 gives 7. Nothing here stops the result from
                // going below 0.
                EvaluateOperation(ref currentConsumeValue, ConsumeOperation, ConsumeValue);
            }

            public void ModifyRecover(RecoverableValue owner, ref float currentRecoverValue)
            {
                if (owner is not MainStamina)
                {
                    return;
                }
                
                // Example: recover 4 with Multiply 1.5 gives 6, and with Divide 2 gives 2.
                EvaluateOperation(ref currentRecoverValue, RecoverOperation, RecoverValue);
            }

            /// <summary>
            /// Takes lhs by ref, so the caller's amount is replaced with the result.
            /// </summary>
            private void EvaluateOperation(ref float lhs, Operation operation, float rhs)
            {
                // Any value outside the four named members leaves lhs unchanged.
                lhs = operation switch
                {
                    Operation.Add => lhs + rhs,
                    Operation.Subtract => lhs - rhs,
                    Operation.Multiply => lhs * rhs,
                    Operation.Divide => lhs / rhs,
                    _ => lhs
                };
            }

            /// <summary>
            /// Calling this again only sets the same flag again.
            /// </summary>
            public void Dispose() => _disposed = true;
        }
    }
}
