/*
 * Record of restoring durability: a type string, the target ID, the recovered amount as a float
 * and a list of item costs, each a RecoverCost ID/count pair.
 */
using System;
using System.Collections.Generic;

namespace TalviNex
{
    public class Log_RecoverDurability : InGameLogSchema
    {
        public string Type = string.Empty;
        public string TargetID = string.Empty;
        public float Value = 0f;
        public List<RecoverCost> Cost = new();
        /// <summary>
        /// The timestamp parameter is spelled timeStamp here, which matters only to callers passing
        /// it by name.
        /// </summary>
        public Log_RecoverDurability(
                string type, 
                string targetID, 
                float value, 
                List<RecoverCost> cost, 
                string? timeStamp = null, 
                string? gameTime = null) : base(
                    timeStamp,
                    gameTime)
        {
            Type = type;
            TargetID = targetID;
            Value = value;
            // The caller's list is kept by reference.
            Cost = cost;
        }

        public class RecoverCost
        {
            public string ItemID = string.Empty;
            public int Count = 0;
            public RecoverCost(
                string id,
                int count)
            {
                ItemID = id;
                Count = count;
            }
        }
    }
}
