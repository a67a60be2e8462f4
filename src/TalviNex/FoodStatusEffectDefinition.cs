namespace TalviNex
{
    /// <summary>
    /// A status effect given by food, whose strength is shown to the player.
    /// </summary>
    public abstract class FoodStatusEffectDefinition : StatusEffectDefinition
    {
        /// <summary>
        /// The strength as shown, after ConvertValue.
        /// </summary>
        public float EffectValue => ConvertValue(GetEffectValue());

        protected abstract float GetEffectValue();

        /// <summary>
        /// Turns the strength into the form shown; unchanged by default.
        /// </summary>
        public virtual float ConvertValue(float value) => value;
    }
}
