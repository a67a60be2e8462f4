/*
 * Attribute for fields or methods, naming the content table type whose keys they hold. It also
 * takes an optional asset name, which defaults to an empty string.
 */
using System;
using UnityEngine;

namespace TalviNex.Core.ContentDatabase
{
    
    [AttributeUsage(
        AttributeTargets.Field |
        AttributeTargets.Method
    )]
    public class FromContentTableKeyAttribute : PropertyAttribute
    {
        public readonly Type TableType;
        public readonly string AssetName;

        public FromContentTableKeyAttribute(Type tableType, string assetName = "")
        {
            TableType = tableType;
            AssetName = assetName;
        }
    }
}
