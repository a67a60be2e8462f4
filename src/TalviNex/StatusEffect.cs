using System;

namespace TalviNex
{
    /// <summary>
    /// One status effect on a subject, made by its definition. It lasts Duration seconds and can
    /// be used UsageCount times; -1 is unlimited for either. Start and End let the effect act on
    /// the subject while it lasts.
    /// </summary>
    public abstract class StatusEffect
    {
        public enum GiverType
        {
            System,
            Potion,
            Food,
            Event,
            Other,
        }

        public const float INFINITE_DURATION = -1f;
        public const int INFINITE_USAGE_COUNT = -1;

        public StatusEffectDefinition Definition { get; }
        public string DefinitionName { get; }
        public GiverType TypeOfGiver { get; }
        public object ObjectOfGiver { get; }
        public float Duration { get; set; } = INFINITE_DURATION;
        public int UsageCount { get; set; } = INFINITE_USAGE_COUNT;

        protected StatusEffect()
        {
        }

        protected StatusEffect(StatusEffectDefinition definition, GiverType typeOfGiver, object objectOfGiver,
            float? duration, int? usageCount, params object[] args)
        {
            Definition = definition;
            DefinitionName = definition ? definition.Name : null;
            TypeOfGiver = typeOfGiver;
            ObjectOfGiver = objectOfGiver;
            Duration = duration ?? (definition ? definition.DefaultDuration : INFINITE_DURATION);
            UsageCount = usageCount ?? (definition ? definition.DefaultUsageCount : INFINITE_USAGE_COUNT);
        }

        /// <summary>
        /// False when the effect can't act on the subject; it is then not applied.
        /// </summary>
        public virtual bool Start(StatusEffectHandler subject) => true;

        public virtual void End(StatusEffectHandler subject)
        {
        }

        /// <summary>
        /// The argument at <paramref name="index"/> as T, or the default when it is missing or of
        /// another kind.
        /// </summary>
        protected static T CastParameter<T>(object[] args, int index, T defaultValue)
        {
            var value = args != null && index >= 0 && index < args.Length ? args[index] : null;
            switch (value)
            {
                case null:
                    return defaultValue;
                case T result:
                    return result;
            }

            try
            {
                return typeof(T).IsEnum
                    ? (T)Enum.ToObject(typeof(T), Convert.ToInt32(value))
                    : (T)Convert.ChangeType(value, typeof(T));
            }
            catch (Exception exception) when (exception is InvalidCastException || exception is FormatException || exception is OverflowException)
            {
                return defaultValue;
            }
        }

        public override string ToString() => DefinitionName ?? GetType().Name;
    }
}
