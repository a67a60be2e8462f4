/*
 * Wraps a save or load coroutine with an order and a priority tier. Priority picks the
 * SaveOperationHandler bucket, and CompareTo compares by order alone, so sorting runs smaller
 * values first within a tier.
 */
using System;
using System.Collections;
using static TalviNex.SaveOperationHandler;

namespace TalviNex.Save
{
    public class OrderableOperation : IComparable<OrderableOperation>
    {
        public enum Priority
        {
            VeryHigh,
            High,
            Low
        }

        /// <summary>
        /// AbstractMonoSavable defaults Order to int.MaxValue, so savables that don't set it run
        /// after all of these.
        /// </summary>
        public static class PredefinedOrder
        {
            public const int Time = 1;
            public const int PauseController = 2;
            public const int Encyclopedia = 3;
            public const int Recipe = 4;
            public const int Keyword = 5;
            public const int Inventory = 6;
            public const int Dialogue = 7;
            public const int Fish = 8;
        }

        private int _order;
        private Operation _function;
        private Priority _priority = Priority.Low;

        public OrderableOperation(Operation function, int order, Priority priority)
        {
            _order = order;
            _function = function;
            _priority = priority;
        }

        public Priority GetPriority => _priority;

        public IEnumerator ExecuteOperation()
        {
            yield return _function();
        }

        /// <summary>
        /// Equal orders compare as 0, and List.Sort is unstable, so their relative run order is not
        /// fixed.
        /// </summary>
        public int CompareTo(OrderableOperation other)
        {
            return _order.CompareTo(other._order);
        }
    }
}
