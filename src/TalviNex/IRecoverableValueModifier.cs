namespace TalviNex
{
    // IRecoverableValueModifier and IFatigueValueModifier share this file: a status effect that changes how a
    // recoverable value (stamina, fatigue) is spent, recovered and capped.

    /// <summary>
    /// Changes the amounts a recoverable value is asked to spend or recover, and adds to its maximum.
    /// </summary>
    public interface IRecoverableValueModifier : IStatusEffectAppliableModifier
    {
        void ModifyConsume(RecoverableValue owner, ref float currentConsumeValue);
        void ModifyRecover(RecoverableValue owner, ref float currentRecoverValue);
        void ModifyAdditionalMaxValue(RecoverableValue owner, ref float additionalMaxModifierValue);
    }

    /// <summary>
    /// A modifier of fatigue, which can also raise the limit its maximum can grow to.
    /// </summary>
    public interface IFatigueValueModifier : IRecoverableValueModifier
    {
        void ModifyAdditionalLimitMaxValue(RecoverableValue owner, ref float additionalLimitMaxModifierValue);
    }
}
