/*
 * Gives a class an integer Order, zero by default; MigrationGroup runs lower values first.
 */
using System;

namespace TalviNex
{
    [AttributeUsage(AttributeTargets.Class)]
    public class MigrationOrderAttribute : Attribute
    {
        public int Order { get; }

        public MigrationOrderAttribute(int order = 0)
        {
            Order = order;
        }
    }
}
