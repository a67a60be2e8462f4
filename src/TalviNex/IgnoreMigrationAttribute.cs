/*
 * Marker for classes that holds no data, so only its presence counts.
 */
using System;

namespace TalviNex
{
    [AttributeUsage(AttributeTargets.Class)]
    public class IgnoreMigrationAttribute : Attribute
    {
    }
}
