/*
 * Record of one save: whether it was automatic, what triggered it, an integer duration and a list
 * of type/value pairs in CurrentProperty; timestamp and game time go to the base constructor.
 */
using System.Collections.Generic;

namespace TalviNex
{
    public class Log_Save : InGameLogSchema
    {
        public bool IsAuto = false;
        public string SaveTrigger = string.Empty;
        /// <summary>
        /// The caller decides the unit of this duration, since nothing here converts it.
        /// </summary>
        public int Duration = 0;
        public List<CurrentProperty> CurrentProperties = new();
        public Log_Save(
            bool isAuto,
            string saveTrigger,
            int duration,
            List<CurrentProperty> currentProperties,
            string? timestamp = null,
            string? gameTime = null) : base(
                timestamp,
                gameTime)
        {
            IsAuto = isAuto;
            SaveTrigger = saveTrigger;
            Duration = duration;
            // The list is stored by reference.
            CurrentProperties = currentProperties;
        }

        public class CurrentProperty
        {
            public string Type = string.Empty;
            public int Value = 0;
            public CurrentProperty(
                string type,
                int value)
            {
                Type = type;
                Value = value;
            }
        }
    }
}
